/*
 * Builds the three play scenes in code. Each Build method makes a fresh Builder, whose constructor
 * creates the camera, Game, background and canvas roots, all inactive. It then adds the mode's
 * controller, HUD, player and power-up buttons, and hands objects to one another's members through
 * Wire.Set. Calls on a Builder keep a fixed order: Hud fills the objects that LevelParts,
 * PanelEnd, Player and PowerupButtons read, PowerupButtons reads the griffon manager that Player
 * makes, and Activate comes last. Since nothing is active before Activate, no Awake runs while
 * references are still unset.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Host
{
    // The play scenes "Levels", "Endless" and "BossRush" as their scene files hold them (the persistent managers come from "Map").
    public static class PlayScenes
    {
        /// <summary>
        /// Half the camera's visible height in world units, so the screen spans y = -4.4 to 4.4.
        /// The floor, roof and griffon flight path are all placed from this value.
        /// </summary>
        const float ORTHO_SIZE = 4.4f;

        public static void BuildLevels()
        {
            // Hud must come before LevelParts, PanelEnd and Player, because they read the
            // BossAlert, PausePanel, PanelStart, death effect and griffon objects it creates. Only
            // this mode passes true, which adds the best-score label.
            var s = new Builder();
            var controller = s.Controller<InGameLevelController_CS>();
            s.Hud(true);
            s.LevelParts(controller);
            s.PanelEnd(controller);
            s.Player<Player_CS>();
            s.PowerupButtons();
            s.Activate();
        }

        public static void BuildEndless()
        {
            var s = new Builder();
            var controller = s.Controller<EndlessLevelController_CS>();
            s.Hud(false);
            s.LevelParts(controller);
            // Endless never calls PanelEnd. Instead its score and best texts, clouds, greeting
            // message and its own end panel are wired straight into the controller.
            Wire.Set(controller, "_scoreText", Label("ScoreText", s.Canvas, "0"));
            Wire.Set(controller, "_bestScoreText", Label("BestText", s.Canvas, "0"));
            Clouds_CS clouds = Ui("Clouds", s.Canvas).AddComponent<Clouds_CS>();
            clouds.gameObject.AddComponent<CanvasGroup>();
            Wire.Set(controller, "_clouds", clouds);
            GreatingsMessage_CS greatings = Ui("GreatingsMessage", s.Canvas).AddComponent<GreatingsMessage_CS>();
            Img("Message", greatings.transform);
            // The sprite array and each voice array get two entries apiece.
            greatings.messageSprites = new[] { Art.Blank("LevelUp"), Art.Blank("WorldUp") };
            greatings.femaleSoundEffects = new[] { new AudioClip(), new AudioClip() };
            greatings.maleSoundEffects = new[] { new AudioClip(), new AudioClip() };
            Wire.Set(controller, "_greatingsMessage", greatings);
            // Group(..., true) hides this end panel's CanvasGroup from the start. Its retry and
            // map buttons call the panel's own methods.
            EndlessPanel_InGame_CS panel = Group(Ui("EndlessPanel", s.Canvas), true).gameObject.AddComponent<EndlessPanel_InGame_CS>();
            Wire.Set(panel, "_score", Label("EndlessScore", panel.transform));
            Wire.Set(panel, "_best", Label("EndlessBest", panel.transform));
            Btn("RetryButton", panel.transform, "RETRY", panel.Retry);
            Btn("MapButton", panel.transform, "MAP", panel.ToMap);
            Wire.Set(controller, "_endlessPanel", panel);
            // PanelStart was set by Hud two calls earlier, so this line depends on Hud having run.
            Wire.Set(controller, "_panelStart", s.PanelStart);
            s.Player<Player_Endless_CS>();
            s.PowerupButtons();
            s.Activate();
        }

        public static void BuildBossRush()
        {
            var s = new Builder();
            var controller = s.Controller<BossRushGameController_CS>();
            s.Hud(false);
            // Boss rush skips LevelParts, so the background, start panel and boss alert made by
            // the constructor and Hud are handed to this controller one at a time.
            Wire.Set(controller, "_bgParallax", s.Background);
            Wire.Set(controller, "_panelStart", s.PanelStart);
            Wire.Set(controller, "_bossAlert", s.BossAlert);
            Wire.Set(controller, "_bossDamage", Label("BossDamage", s.Canvas, "0"));
            BossRushTimer_CS timer = Ui("Timer", s.Canvas).AddComponent<BossRushTimer_CS>();
            // The countdown label starts at "60", and a second label holds the time-up text.
            Wire.Set(timer, "_timer", Label("TimerText", timer.transform, "60"));
            Wire.Set(timer, "_timeElapsed", Label("TimeElapsed", timer.transform, "TIME'S UP"));
            Wire.Set(controller, "_timer", timer);
            Wire.Set(controller, "_bossRushPanel", BossRushPanel(s.Canvas));
            s.Player<Player_BossRush_CS>();
            s.PowerupButtons();
            s.Activate();
        }

        /// <summary>
        /// Builds the boss rush result panel and the claim panel, which sits beside it on the
        /// canvas, and wires each to the other. It returns the result panel for the controller's
        /// _bossRushPanel.
        /// </summary>
        static BossRushPanel_InGame_CS BossRushPanel(Transform canvas)
        {
            GameObject go = Ui("BossRushPanel", canvas);
            go.AddComponent<CanvasGroup>();
            BossRushPanel_InGame_CS panel = go.AddComponent<BossRushPanel_InGame_CS>();
            Transform content = Ui("Content", go.transform).transform;
            Wire.Set(panel, "_content", content);
            // _manaBox receives the empty ManaBox object. The mana controller lives on a separate
            // Mana object next to it.
            Wire.Set(panel, "_manaBox", Ui("ManaBox", content));
            GameObject manaBox = Ui("Mana", content);
            ManaController_CS mana = manaBox.AddComponent<ManaController_CS>();
            // ManaIcons makes START_MANA regular icons named Mana1, Mana2 and so on. Below, it
            // makes MAX_EXTRA_MANA extra icons named ExtraMana1 onward.
            Wire.Set(mana, "_manaIcons", ManaIcons("Mana", manaBox.transform, GameController_CS.START_MANA));
            ExtraManaBox_CS extra = Ui("ExtraMana", manaBox.transform).AddComponent<ExtraManaBox_CS>();
            Wire.Set(extra, "_manaIcons", ManaIcons("ExtraMana", extra.transform, GameController_CS.MAX_EXTRA_MANA));
            Wire.Set(mana, "_extraManaBox", extra);
            // The same NextMana label is given to both the mana controller and the panel.
            Text nextMana = Label("NextMana", manaBox.transform);
            Wire.Set(mana, "_nextMana", nextMana);
            Wire.Set(panel, "_manaController", mana);
            Wire.Set(panel, "_nextMana", nextMana);
            Wire.Set(panel, "_bossImage", Img("BossImage", content));
            BossRushEnergybar_CS energy = Ui("EnergyBar", content).AddComponent<BossRushEnergybar_CS>();
            Wire.Set(energy, "_bar", Art.Filled(Img("EnergyFill", energy.transform)));
            Wire.Set(panel, "_energyBar", energy);
            Wire.Set(panel, "_bossName", Label("BossName", content));
            Wire.Set(panel, "_bossHPPercentage", Label("BossHPPercentage", content));
            Wire.Set(panel, "_bossHP", Label("BossHP", content));
            BossRushRewardsBar_CS rewards = Ui("RewardsBar", content).AddComponent<BossRushRewardsBar_CS>();
            Wire.Set(rewards, "_bar", Art.Filled(Img("RewardsFill", rewards.transform)));
            // Makes six glow images. The name adds i + 1, so they run from Glow1 to Glow6.
            Image[] glows = new Image[6];
            for (int i = 0; i < glows.Length; i++)
                glows[i] = Img("Glow" + (i + 1), rewards.transform);
            Wire.Set(rewards, "_glows", glows);
            Wire.Set(panel, "_rewardsBar", rewards);
            Coccarda_CS rank = Ui("Rank", content).AddComponent<Coccarda_CS>();
            // Adding a Canvas makes the rank object a nested canvas inside the main one.
            rank.gameObject.AddComponent<Canvas>();
            Wire.Set(rank, "_reward", rewards);
            Wire.Set(rank, "_rank", Label("RankText", rank.transform, "1"));
            GameObject particles = Ui("Particles", rank.transform);
            particles.AddComponent<ParticleSystem>();
            particles.AddComponent<ParticleSystemRenderer>();
            Wire.Set(panel, "_rank", rank);
            Wire.Set(panel, "_timeRemaining", Label("TimeRemaining", content));
            Image defeated = Img("Defeated", content);
            // The defeated image starts disabled.
            defeated.enabled = false;
            Wire.Set(panel, "_defeated", defeated);
            Wire.Set(panel, "_closeButton", Btn("CloseButton", content, "MAP", panel.ToMap));
            // Btn takes a callback only at creation, and FightButton_CS does not exist yet. So the
            // listener is added after the component is made.
            Button fight = Btn("FightButton", content, "FIGHT");
            FightButton_CS fightButton = fight.gameObject.AddComponent<FightButton_CS>();
            fight.onClick.AddListener(fightButton.OnButtonClick);
            Wire.Set(panel, "_fightButton", fightButton);

            // The claim panel is parented to the main canvas, not to the boss rush panel's
            // content. Its _content and _container both receive the same Content transform.
            GameObject claimGo = Ui("ClaimPanel", canvas);
            ClaimPanel_CS claim = claimGo.AddComponent<ClaimPanel_CS>();
            Transform claimContent = Ui("Content", claimGo.transform).transform;
            Wire.Set(claim, "_content", claimContent);
            Wire.Set(claim, "_bossRushPanel", panel);
            Wire.Set(claim, "_price", Label("Price", claimContent));
            Wire.Set(claim, "_claimButton", Btn("ClaimButton", claimContent, "CLAIM", claim.OnButtonClick));
            Wire.Set(claim, "_container", (RectTransform)claimContent);
            Wire.Set(claim, "_moneyParticles", Prefabs.MoneyParticles);
            // Glow is the lazily created asset shared with the pause and end panels.
            claim.glowAsset = Glow;
            Wire.Set(panel, "_claimPanel", claim);
            return panel;
        }

        /// <summary>
        /// Makes count icon images under parent, each with a filled child image. For name "Mana"
        /// and count 3 it creates Mana1 with ManaFill1, Mana2 with ManaFill2 and Mana3 with
        /// ManaFill3, and returns their ManaIcon_CS components in that order. A count of 0 gives an
        /// empty array, and a negative count makes the array allocation throw.
        /// </summary>
        static ManaIcon_CS[] ManaIcons(string name, Transform parent, int count)
        {
            var icons = new ManaIcon_CS[count];
            for (int i = 0; i < count; i++)
            {
                Image image = Img(name + (i + 1), parent);
                icons[i] = image.gameObject.AddComponent<ManaIcon_CS>();
                Wire.Set(icons[i], "_fill", Art.Filled(Img(name + "Fill" + (i + 1), image.transform)));
            }
            return icons;
        }

        // One scene under construction: every root is built inactive and woken in the order the scene's objects need.
        class Builder
        {
            public Camera Camera;
            public Transform Game, Canvas;
            public BgParallax_CS Background;
            public PanelStartController_CS PanelStart;
            public BossAlert_CS BossAlert;
            public PausePanel_CS PausePanel;
            /// <summary>
            /// These roots are kept so Activate can wake them. The player, griffon and teleport
            /// roots stay null until Player runs, so Activate must follow Player.
            /// </summary>
            GameObject _cameraRoot, _backgroundRoot, _playerRoot, _griffonRoot, _teleportRoot;
            GriffonInvokeButton_CS _griffonButton;
            GriffonManager_CS _griffonManager;
            GriffonIndicator_CS _griffonIndicator;
            InGameMessageManager_CS _messages;
            /// <summary>
            /// The constructor makes _endFog and Hud makes the others. Player only reads them and
            /// passes them to the player component.
            /// </summary>
            Image _deathEffect;
            GameObject _endFog;

            public Builder()
            {
                // The constructor makes the four roots every mode needs: camera, Game, background
                // and canvas. Each comes from Root, so each starts inactive.
                _cameraRoot = Root("Main Camera");
                _cameraRoot.tag = "MainCamera";
                // At z = -10 the camera sits in front of objects at z = 0, which it faces along
                // +z.
                _cameraRoot.transform.position = new Vector3(0, 0, -10);
                Camera = _cameraRoot.AddComponent<Camera>();
                Camera.orthographic = true;
                Camera.orthographicSize = ORTHO_SIZE;
                PostProcessVolume volume = _cameraRoot.AddComponent<PostProcessVolume>();
                // Bloom and ChromaticAberration settings are added to the volume's profile.
                volume.profile.AddSettings<Bloom>();
                volume.profile.AddSettings<ChromaticAberration>();
                _cameraRoot.AddComponent<GameCameraResize_PC_CS>();
                _cameraRoot.AddComponent<Camera_CS>();

                Game = Root("Game").transform;
                // The floor and roof are 30 wide and 1 tall. Their centres sit off screen: the
                // floor at -4.4 - 1.1 = -5.5 and the roof at 4.4 + 2.1 = 6.5.
                Prefabs.Box(Prefabs.Child("Floor", Game, "Floor"), new Vector2(30, 1)).transform.position = new Vector3(0, -ORTHO_SIZE - 1.1f, 0);
                Prefabs.Box(Prefabs.Child("Roof", Game, "Roof"), new Vector2(30, 1)).transform.position = new Vector3(0, ORTHO_SIZE + 2.1f, 0);
                EndLevelCoins_CS coins = Prefabs.Child("EndLevelCoins", Game).AddComponent<EndLevelCoins_CS>();
                Wire.Set(coins, "_explosion", Prefabs.Child("Explosion", coins.transform).AddComponent<ParticleSystem>());
                // The spawn template gets its own particle system plus a Burst child with another
                // one.
                coins.spawnTemplate = Prefabs.Child("SpawnTemplate", coins.transform);
                coins.spawnTemplate.AddComponent<ParticleSystem>();
                Prefabs.Child("Burst", coins.spawnTemplate.transform).AddComponent<ParticleSystem>();
                // The end fog starts inactive, 6 units below Game's origin. Player hands it to the
                // player component.
                _endFog = Prefabs.Sprite("EndFog", Game).gameObject;
                _endFog.AddComponent<EndFog_CS>();
                _endFog.transform.localPosition = new Vector3(0, -6, 0);
                _endFog.SetActive(false);

                _backgroundRoot = Root("Background");
                _backgroundRoot.transform.localScale = new Vector3(8, 10, 1);
                _backgroundRoot.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Background"));
                Background = _backgroundRoot.AddComponent<BgParallax_CS>();
                Background.speed = .1f;
                Background.sortingLayer = -10;

                GameObject canvas = Root("Canvas");
                // Adding a RectTransform replaces the plain Transform that new GameObject gives.
                // The canvas root therefore matches the RectTransform children that Ui makes.
                canvas.AddComponent<RectTransform>();
                canvas.layer = LayerMask.NameToLayer("UI");
                Canvas c = canvas.AddComponent<Canvas>();
                // ScreenSpaceCamera with worldCamera set means the canvas renders through the
                // camera made above, not as an overlay.
                c.renderMode = RenderMode.ScreenSpaceCamera;
                c.worldCamera = Camera;
                canvas.AddComponent<GraphicRaycaster>();
                Canvas = canvas.transform;
            }

            /// <summary>
            /// Adds the mode's controller to a LevelController child of Game. Every Build method
            /// calls this first and wires later parts into the component it returns.
            /// </summary>
            public T Controller<T>() where T : Component
            {
                return Prefabs.Child("LevelController", Game).AddComponent<T>();
            }

            // What every play scene shows (coins and score are the GameController's own texts): pause, start panel, boss alert, griffon, messages, tutorial.
            public void Hud(bool levelScore)
            {
                // The coins group starts hidden and is passed to the pause button further down.
                CanvasGroup coins = Group(Ui("Coins", Canvas), false);
                // The score label is created but not kept or wired here.
                Label("scoreText", Canvas);
                // Only BuildLevels passes true.
                if (levelScore)
                    Label("BestScore", Canvas).gameObject.AddComponent<BestScore_CS>();

                Image deathEffect = Img("DeathEffect", Canvas);
                // The death effect starts as fully transparent white and disabled. Player later
                // passes it to the player's _deathEffect.
                deathEffect.color = new Color(1, 1, 1, 0);
                deathEffect.enabled = false;
                _deathEffect = deathEffect;

                BossAlert = Ui("BossAlert", Canvas).AddComponent<BossAlert_CS>();
                BossAlert.gameObject.AddComponent<CanvasGroup>();
                Wire.Set(BossAlert, "_leftImage", Ui("Left", BossAlert.transform).AddComponent<RawImage>());
                Wire.Set(BossAlert, "_rightImage", Ui("Right", BossAlert.transform).AddComponent<RawImage>());

                GameObject pausePanel = Ui("PausePanel", Canvas);
                PausePanel = pausePanel.AddComponent<PausePanel_CS>();
                Transform content = Ui("Content", pausePanel.transform).transform;
                Wire.Set(PausePanel, "_content", content);
                Wire.Set(PausePanel, "_hasBlackPanel", true);
                Wire.Set(PausePanel, "_beepSound", new AudioClip());
                // The pause countdown label is a child of the canvas, outside the pause panel's
                // Content.
                Wire.Set(PausePanel, "_timer", Label("PauseTimer", Canvas));
                Wire.Set(PausePanel, "_contentResize", (RectTransform)Ui("ContentResize", content).transform);
                Wire.Set(PausePanel, "_resume", Btn("ResumeButton", content, "RESUME", PausePanel.OnReturnClick));
                Wire.Set(PausePanel, "_map", Btn("MapButton", content, "MAP", PausePanel.ToMap));
                Wire.Set(PausePanel, "_options", Btn("OptionsButton", content, "OPTIONS", PausePanel.Options));
                Wire.Set(PausePanel, "_glowAsset", Glow);

                GameObject panelStart = Ui("PanelStart", Canvas);
                panelStart.AddComponent<CanvasGroup>();
                PanelStart = panelStart.AddComponent<PanelStartController_CS>();
                // StartButton_CS must exist before its OnButtonClick can be a listener, so Btn
                // gets no callback here and the listener is added right after.
                Button startButton = Btn("StartButton", panelStart.transform, "PLAY");
                StartButton_CS start = startButton.gameObject.AddComponent<StartButton_CS>();
                startButton.onClick.AddListener(start.OnButtonClick);
                Wire.Set(start, "_panelStart", PanelStart);
                Wire.Set(start, "_particles", Ui("Particles", start.transform).AddComponent<ParticleSystem>());
                Wire.Set(start, "_explosionOnPlay", Ui("ExplosionOnPlay", start.transform).AddComponent<ParticleSystem>());
                Wire.Set(start, "_glow", Img("Glow", start.transform));
                GameObject ray = Img("Ray", start.transform).gameObject;
                // The ray image starts inactive and is wired as a Transform to the member named
                // "ray".
                ray.SetActive(false);
                Wire.Set(start, "ray", ray.transform);
                Wire.Set(PanelStart, "_startButton", start);
                PanelStartPreviews_PC_CS previews = Ui("Previews", panelStart.transform).AddComponent<PanelStartPreviews_PC_CS>();
                Wire.Set(previews, "_heroPreview", Img("HeroPreview", previews.transform));
                Wire.Set(previews, "_companion1", Label("Companion1", previews.transform));
                Wire.Set(previews, "_companion2", Label("Companion2", previews.transform));
                Wire.Set(previews, "_bullets", Label("BulletsLevel", previews.transform));

                GameObject pauseHolder = Ui("PauseButtonHolder", Canvas);
                // Passing no text means Btn makes no label child for the pause button.
                Button pauseButton = Btn("PauseButton", pauseHolder.transform);
                PauseButton_CS pause = pauseButton.gameObject.AddComponent<PauseButton_CS>();
                pauseButton.onClick.AddListener(pause.OnClick);
                // The pause button receives the hidden coins group, the pause panel and the start
                // panel.
                Wire.Set(pause, "coins", coins);
                Wire.Set(pause, "_buttonImage", pauseButton.image);
                Wire.Set(pause, "_pausePanel", PausePanel);
                Wire.Set(pause, "_panelStart", PanelStart);

                GameObject indicator = Ui("GriffonIndicator", Canvas);
                // This sets transform.position, a world position, not an anchored UI position.
                indicator.transform.position = new Vector3(-2.8f, 3.6f, 0);
                _griffonIndicator = indicator.AddComponent<GriffonIndicator_CS>();
                _griffonIndicator.fillBar = Art.Filled(Img("GriffonFill", indicator.transform));
                // The griffon charge fill starts empty.
                _griffonIndicator.fillBar.fillAmount = 0;
                Img("Glow", indicator.transform).gameObject.AddComponent<GriffonIndicatorGlow_CS>();

                Button griffonButton = Btn("GriffonButton", Canvas);
                griffonButton.gameObject.AddComponent<CanvasGroup>();
                _griffonButton = griffonButton.gameObject.AddComponent<GriffonInvokeButton_CS>();
                griffonButton.onClick.AddListener(_griffonButton.InvokeGriffon);
                Wire.Set(_griffonButton, "_grifoneKey", Img("Key", griffonButton.transform));
                Wire.Set(_griffonButton, "_ps4", Art.Blank("KeySquare"));
                Wire.Set(_griffonButton, "_x", Art.Blank("KeyX"));
                Wire.Set(_griffonButton, "_keyboard", Art.Blank("KeyAlt"));
                // The griffon button is deactivated on its own, so waking the canvas leaves it
                // inactive. Activate wakes it after the player and griffon roots.
                griffonButton.gameObject.SetActive(false);

                _messages = Ui("InGameMessage", Canvas).AddComponent<InGameMessageManager_CS>();
                GameObject box = Ui("Box", _messages.transform);
                box.AddComponent<CanvasGroup>();
                box.AddComponent<InGameBox_CS>();
                Wire.Set(_messages, "_firstRow", Label("FirstRow", box.transform));
                Wire.Set(_messages, "_secondRow", Label("SecondRow", box.transform));

                GameObject tutorialGo = Ui("Tutorial", Canvas);
                // The tutorial starts fully transparent, and its title and help texts start
                // inactive.
                tutorialGo.AddComponent<CanvasGroup>().alpha = 0f;
                Tutorial_CS tutorial = tutorialGo.AddComponent<Tutorial_CS>();
                Text title = Label("TutorialTitle", tutorialGo.transform);
                Text helps = Label("TutorialHelps", tutorialGo.transform);
                title.gameObject.SetActive(false);
                helps.gameObject.SetActive(false);
                Wire.Set(tutorial, "_title", title);
                Wire.Set(tutorial, "_helps", helps);
                // Each name drops its leading underscore for the object. For example,
                // "_leftBumperImg" makes a disabled image named leftBumperImg with sprite
                // Art.Blank("leftBumperImg"), wired to _leftBumperImg.
                foreach (string image in new[] { "_image", "_leftBumperImg", "_rightBumperImg", "_arrowsImg", "_spacebar" })
                {
                    Image i = Img(image.Substring(1), tutorialGo.transform);
                    i.enabled = false;
                    Wire.Set(tutorial, image, i);
                }
                // The sprite names drop the underscore the same way, so "_xXbox" is wired to
                // Art.Blank("xXbox").
                foreach (string sprite in new[] { "_square", "_xXbox", "_alt", "_a", "_xPsx", "_leftBumperXbox", "_leftBumperPsx", "_rightBumperXbox", "_rightBumperPsx", "_stick", "_shift" })
                    Wire.Set(tutorial, sprite, Art.Blank(sprite.Substring(1)));
            }

            // The level controller's own references and what only the level modes have.
            public void LevelParts(InGameLevelController_CS controller)
            {
                ComboManager_CS combo = Ui("Combo", Canvas).AddComponent<ComboManager_CS>();
                Wire.Set(combo, "_comboText", Label("ComboText", combo.transform));
                controller.comboManager = combo;
                controller.mainCamera = Camera;
                // BossAlert and PausePanel come from Hud, so LevelParts must run after Hud or it
                // hands over null.
                controller.chest = Prefabs.Chest;
                Wire.Set(controller, "_bossAlert", BossAlert);
                Wire.Set(controller, "_bigEnemy", Prefabs.BigEnemy);
                Wire.Set(controller, "_pausePanel", PausePanel);
            }

            // The end panel of a level and, over it, the offer to continue.
            public void PanelEnd(InGameLevelController_CS controller)
            {
                GameObject go = Ui("PanelEnd", Canvas);
                // The end panel's group starts hidden. The continue panel also receives it as
                // _panelEnd.
                CanvasGroup group = Group(go, true);
                PanelEndController_CS panel = go.AddComponent<PanelEndController_CS>();
                panel.content = Ui("Content", go.transform);
                Transform content = panel.content.transform;
                panel.panelTitle = Label("PanelTitle", content, "GAME OVER");
                panel.title = Label("Title", content, "COINS");
                panel.score = Label("Score", content, "0");
                panel.coins = Label("CoinsEarned", content, "0");
                panel.recordText = Label("Record", content);
                Wire.Set(panel, "_pointsContainer", (RectTransform)Ui("Points", content).transform);
                GameObject buttons = Ui("Buttons", content);
                Wire.Set(panel, "_buttonsLayout", buttons.AddComponent<VerticalLayoutGroup>());
                Button video = Btn("VideoButton", buttons.transform, "COINS X2", panel.VideoCoinsMultiplier);
                Button retry = Btn("RetryButton", buttons.transform, "RETRY", panel.Restart);
                Button map = Btn("MapButton", buttons.transform, "MAP", panel.ToMap);
                panel.videoButton = video;
                panel.mapButton = map;
                // GetComponentInChildren finds the RetryButtonText label that Btn made under the
                // retry button.
                panel.retryButtonText = retry.GetComponentInChildren<Text>();
                // Each of these buttons is set both as a public field and through Wire.Set, so
                // both members refer to the same Button.
                Wire.Set(panel, "_videoButton", video);
                Wire.Set(panel, "_retryButton", retry);
                Wire.Set(panel, "_mapButton", map);
                panel.glowAsset = Glow;
                GameObject cont = Ui("ContinuePanel", Canvas);
                cont.AddComponent<CanvasGroup>();
                // The component Wire.Set returns is used for the two button callbacks and handed
                // to the controller.
                ContinuePanel_CS continuePanel = Wire.Set(cont.AddComponent<ContinuePanel_CS>(), "_panelEnd", group);
                Label("ContinueText", cont.transform, "CONTINUE?");
                Btn("ContinueButton", cont.transform, "CONTINUE", continuePanel.Continue);
                Btn("NoButton", cont.transform, "NO", continuePanel.Close);
                Wire.Set(controller, "_continuePanel", continuePanel);
            }

            /// <summary>
            /// Builds the player root as type T, plus the griffon manager and teleport roots. It
            /// reads objects made by the constructor and Hud, and must precede PowerupButtons and
            /// Activate.
            /// </summary>
            public void Player<T>() where T : Player_CS
            {
                _playerRoot = Root("Player");
                _playerRoot.transform.position = new Vector3(0, -2.5f, 0);
                // The player starts 2.5 units below the centre on the Player layer.
                _playerRoot.layer = LayerMask.NameToLayer("Player");
                Prefabs.Body(_playerRoot);
                // The player's circle radius is 0.3; the shield effect below gets 0.6, twice as
                // wide.
                Prefabs.Circle(_playerRoot, .3f);
                _playerRoot.AddComponent<PowerupManager_CS>();
                T player = _playerRoot.AddComponent<T>();
                Transform p = _playerRoot.transform;
                player.gameCamera = Camera;
                player.playerExplosion = Prefabs.PlayerExplosion;
                player.panelStart = PanelStart.gameObject;
                player.endFog = _endFog;
                player.inGameMessageMenager = _messages;
                player.griffonButton = _griffonButton;
                Wire.Set(player, "_deathEffect", _deathEffect);
                Wire.Set(player, "_companion_1_SpawnPoint", Prefabs.Child("Companion1SpawnPoint", p).transform);
                Wire.Set(player, "_companion_2_SpawnPoint", Prefabs.Child("Companion2SpawnPoint", p).transform);
                // transform.Find looks up the direct children just created by name, so these names
                // must match the Child calls above. The points sit 0.8 to either side of the
                // player and 0.3 below.
                player.transform.Find("Companion1SpawnPoint").localPosition = new Vector3(-.8f, -.3f, 0);
                player.transform.Find("Companion2SpawnPoint").localPosition = new Vector3(.8f, -.3f, 0);
                player.magnetEffect = Prefabs.Child("MagnetEffect", p);
                player.magnetFieldEffect = Prefabs.Sprite("MagnetField", player.magnetEffect.transform);
                player.maghetFieldEffect_2 = Prefabs.Sprite("MagnetField2", player.magnetEffect.transform);
                // The magnet effect and both its field sprites start inactive.
                player.magnetEffect.SetActive(false);
                player.shield = Prefabs.Child("Shield", p).AddComponent<Shield_CS>();
                GameObject shieldEffect = Prefabs.Sprite("ShieldEffect", player.shield.transform).gameObject;
                // The shield effect gets the Shield layer, its own body and collider, and starts
                // inactive.
                shieldEffect.layer = LayerMask.NameToLayer("Shield");
                Prefabs.Body(shieldEffect);
                Prefabs.Circle(shieldEffect, .6f);
                shieldEffect.SetActive(false);
                Wire.Set(player.shield, "_effect", shieldEffect);

                // The griffon manager is its own root, not a child of the player.
                _griffonRoot = Root("GriffonManager");
                GriffonManager_CS griffon = _griffonManager = _griffonRoot.AddComponent<GriffonManager_CS>();
                Wire.Set(griffon, "_indicator", _griffonIndicator.transform);
                Wire.Set(griffon, "_chargeParticle", Prefabs.ChargeParticle);
                GameObject animation = Prefabs.Child("Griffon", _griffonRoot.transform);
                animation.AddComponent<Animator>();
                GriffonAnimationController_CS controller = animation.AddComponent<GriffonAnimationController_CS>();
                GameObject sprite = Prefabs.Sprite("GriffonSprite", animation.transform).gameObject;
                sprite.layer = LayerMask.NameToLayer("Griffon");
                Prefabs.Body(sprite);
                // The griffon sprite has an 8-by-2 box on the Griffon layer and starts inactive.
                Prefabs.Box(sprite, new Vector2(8, 2));
                sprite.SetActive(false);
                controller.grifoneSprite = sprite;
                Prefabs.Sprite("Shadow", animation.transform).gameObject.AddComponent<GriffonShadow_CS>();
                // GriffonClip's Awake reads the Animator and GriffonAnimationController_CS on this
                // same object, so both are added before it.
                animation.AddComponent<GriffonClip>();

                _teleportRoot = Root("TeleportEffect");
                // With worldPositionStays false, the teleport root lands at the player's origin.
                // Its own inactive flag survives parenting, so it stays inactive when the player
                // wakes until Activate's last step.
                _teleportRoot.transform.SetParent(p, false);
                _teleportRoot.AddComponent<ParticleSystem>();
                TeleportEffect_PC_CS teleport = _teleportRoot.AddComponent<TeleportEffect_PC_CS>();
                GameObject spawn = Prefabs.Child("SpawnPoint", _teleportRoot.transform);
                spawn.AddComponent<TrailRenderer>();
                Wire.Set(teleport, "_spawnPoint", spawn.AddComponent<ParticleSystem>());
                Wire.Set(teleport, "_lightBlender", Prefabs.Sprite("LightBender", _teleportRoot.transform).gameObject.AddComponent<LightBender>());
                Wire.Set(teleport, "_shadow", Prefabs.Sprite("TeleportShadow", _teleportRoot.transform));
            }

            // The start panel's power-ups for a video, each with its timer; made after the player, so they
            // start after it has loaded the saved expiries.
            public void PowerupButtons()
            {
                PowerupButton<ShieldVideoButton_CS, ShieldButtonTimer_CS>("Shield", "SHIELD");
                PowerupButton<MagnetVideoButton_CS, MagnetButtonTimer_CS>("Magnet", "MAGNET");
                _griffonManager.griffonButtonTimer = PowerupButton<GriffonVideoButton_CS, GriffonButtonTimer_CS>("Griffon", "GRIFFIN");
            }

            /// <summary>
            /// Makes a video button under the start panel with a labelled timer button as its
            /// child. For "Shield" that gives ShieldVideoButton, ShieldTimer and ShieldTimerText.
            /// It returns the timer component, which only the griffon call keeps.
            /// </summary>
            TTimer PowerupButton<TVideo, TTimer>(string name, string label) where TVideo : PowerupVideoButton_CS where TTimer : PowerupTimer_CS
            {
                Button button = Btn(name + "VideoButton", PanelStart.transform);
                Wire.Set(button.gameObject.AddComponent<TVideo>(), "_equippedSprite", Art.Blank(name + "Equipped"));
                Button timer = Btn(name + "Timer", button.transform, label);
                TTimer countdown = timer.gameObject.AddComponent<TTimer>();
                timer.onClick.AddListener(countdown.OnClick);
                return countdown;
            }

            // Wakes the roots in the order their Awakes need: the player looks for the pause button,
            // the griffon manager for the player, the griffon button and the teleport for both.
            public void Activate()
            {
                _cameraRoot.SetActive(true);
                Game.gameObject.SetActive(true);
                _backgroundRoot.SetActive(true);
                Canvas.gameObject.SetActive(true);
                _playerRoot.SetActive(true);
                _griffonRoot.SetActive(true);
                _griffonButton.gameObject.SetActive(true);
                _teleportRoot.SetActive(true);
            }
        }

        static GlowMaterialScriplatble_CS _glow;
        /// <summary>
        /// The asset is created on first use and reused by every later build. The null check uses
        /// UnityEngine.Object's equality, so a destroyed instance also counts as missing and a new
        /// one is made.
        /// </summary>
        static GlowMaterialScriplatble_CS Glow => _glow != null ? _glow : _glow = ScriptableObject.CreateInstance<GlowMaterialScriplatble_CS>();

        /// <summary>
        /// Components added to an inactive object do not Awake until it is activated. That is why
        /// every root starts inactive and waits for Activate.
        /// </summary>
        static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject Ui(string name, Transform parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // With worldPositionStays false, the child keeps its local values and starts at its
            // parent's origin.
            go.transform.SetParent(parent, false);
            go.layer = LayerMask.NameToLayer("UI");
            return go;
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static Image Img(string name, Transform parent)
        {
            Image image = Ui(name, parent).AddComponent<Image>();
            // The sprite is looked up by the object's own name.
            image.sprite = Art.Blank(name);
            return image;
        }

        static Button Btn(string name, Transform parent, string text = null, UnityAction onClick = null)
        {
            Image image = Img(name, parent);
            Button button = image.gameObject.AddComponent<Button>();
            // The button uses its own image as target graphic. A null text makes no label, while
            // an empty string still makes an empty one. The listener is added only when a callback
            // is given.
            button.targetGraphic = image;
            if (text != null)
                Label(name + "Text", button.transform, text);
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        static CanvasGroup Group(GameObject go, bool hidden)
        {
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            // DeactivateCanvas runs only when hidden is true; otherwise the group is left as
            // added.
            if (hidden)
                group.DeactivateCanvas();
            return group;
        }

        // Stands in for the griffon's Animator clip: while "Move" is set the griffon flies up across the screen, and the clip's end event calls OnAnimationComplete.
        class GriffonClip : MonoBehaviour
        {
            /// <summary>
            /// Both components are read from this object in Awake. _time counts seconds of the
            /// current flight.
            /// </summary>
            Animator _animator;
            GriffonAnimationController_CS _controller;
            float _time;

            void Awake()
            {
                _animator = GetComponent<Animator>();
                _controller = GetComponent<GriffonAnimationController_CS>();
            }

            void Update()
            {
                // While Move is false the clock resets, so each new flight starts again from t =
                // 0.
                if (!_animator.GetBool("Move"))
                {
                    _time = 0;
                    return;
                }
                _time += Time.deltaTime;
                // With animationDuration 2, one second in gives t = 0.5 and y = 0. Lerp clamps t
                // to 0..1, so from t = 1 the sprite stays at y = 5.9, and OnAnimationComplete runs
                // every frame until Move is cleared.
                float t = _time / _controller.animationDuration;
                _controller.grifoneSprite.transform.position = new Vector3(0, Mathf.Lerp(-ORTHO_SIZE - 1.5f, ORTHO_SIZE + 1.5f, t), 0);
                if (t >= 1)
                    _controller.OnAnimationComplete();
            }
        }
    }
}
