/*
 * Builds the "Map" scene out of plain objects and wires each component's fields by name. Build
 * makes one glow material and collects the roots in a fixed order: camera, persistent objects, GUI
 * manager, then map canvas. It activates them only when every root exists. Gui hands its
 * connecting screen out to MapCanvas, so the GUI must be built first. Small helpers do the object
 * work: Root, Ui, Img, Btn and Label create and parent objects, and Art.Blank supplies sprites.
 * Fields passes name and value pairs to Wire.Set. The chest prefabs are kept in static fields so
 * that later builds reuse them.
 */
using System.Collections.Generic;
using Lean.Touch;
using SpriteGlow;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Host
{
    // Builds the "Map" scene as its scene file holds it: the camera, the objects that persist across
    // scenes (each a root that keeps itself and destroys its copy when "Map" loads again), the GUI
    // manager with the splash, options, upgrade panels and connecting screen, and the map canvas
    // with the start menu, its panels, the footer and the map of levels. Roots are built inactive and
    // switched on in scene order, so Awake runs parent first, root after root.
    public static class MapScene
    {
        /// <summary>
        /// Set again on every Build. The bullet, hero and companion panels, the level buttons, the
        /// footer buttons, the home panel and the leaderboard all receive this same instance.
        /// </summary>
        static GlowMaterialScriplatble_CS _glow;
        /// <summary>
        /// Filled by Levels on the first build only; while they stay non-null, later builds of
        /// "Map" pass the same two prefabs to the new LevelsController_CS.
        /// </summary>
        static ChestMap_CS _leftChest, _rightChest;

        /// <summary>
        /// Every object is created and wired before any root is switched on, so the fields a
        /// component reads in Awake are already assigned.
        /// </summary>
        public static void Build()
        {
            _glow = ScriptableObject.CreateInstance<GlowMaterialScriplatble_CS>();
            // The list order is the activation order: camera first, then the persistent objects in
            // their yield order, then the GUI manager and the map canvas.
            var roots = new List<GameObject> { MainCamera() };
            // Persistent is an iterator, so its objects are created here, while AddRange
            // enumerates it, and before Gui runs.
            roots.AddRange(Persistent());
            // The connecting screen belongs to the GUI manager's canvas but is also referenced by
            // the start menu, so it is returned here and handed to MapCanvas.
            GameObject gui = Gui(out ConnectingScreen_CS connecting);
            roots.Add(gui);
            roots.Add(MapCanvas(connecting));
            foreach (GameObject root in roots)
                root.SetActive(true);
        }

        static GameObject MainCamera()
        {
            // Root gives the camera a RectTransform and leaves it inactive like every other root.
            GameObject go = Root("Main Camera");
            go.tag = "MainCamera";
            go.AddComponent<Camera>().orthographic = true;
            go.AddComponent<PostProcessVolume>();
            go.AddComponent<Camera_CS>();
            return go;
        }

        static IEnumerable<GameObject> Persistent()
        {
            // Single builds an inactive root that holds just the named component; this is the
            // shape used for the services that need no children.
            yield return Single<RewiredManager_CS>("RewiredManager").gameObject;

            GameObject music = Root("BGMusic");
            music.AddComponent<AudioSource>();
            BGMusicVeltenor_CS bg = music.AddComponent<BGMusicVeltenor_CS>();
            // Each music list gets a single AudioClip made by Clip, which carries only a name.
            bg.musicClip = new[] { Clip("LevelMusic") };
            bg.musicBoss = new[] { Clip("BossMusic") };
            bg._mapMusic = Clip("MapMusic");
            yield return music;

            GameObject sfxGo = Root("SFXManager");
            sfxGo.AddComponent<AudioSource>();
            SFXManagerVeltenor_CS sfx = sfxGo.AddComponent<SFXManagerVeltenor_CS>();
            sfx.bossRoar = new[] { Clip("BossRoar") };
            sfx.miniBoss = new[] { Clip("MiniBoss") };
            yield return sfxGo;

            GameObject inApp = Root("InAppManager");
            inApp.AddComponent<InAppManager_CS>();
            // Both purchase components sit on one object, so they persist and are destroyed
            // together.
            inApp.AddComponent<PurchasedManager_CS>();
            yield return inApp;

            yield return Single<Social_CS>("Social").gameObject;
            yield return Single<UnityAds_CS>("UnityAds").gameObject;
            yield return Single<GoogleAds_CS>("GoogleAds").gameObject;
            yield return Single<InterstitialBannerLauncher_CS>("InterstitialBannerLauncher").gameObject;
            yield return Single<FacebookController_CS>("FacebookController").gameObject;
            // Fields returns its target, so the analytics component is configured and its object
            // yielded in one expression; the collect address is the server URL Boot stored.
            yield return Fields(Single<GoogleAnalytics>("GoogleAnalytics"), "_collectAddress", Boot.ServerUrl).gameObject;

            GameObject gcGo = Root("GameController");
            GameController_CS gc = gcGo.AddComponent<GameController_CS>();
            // These names are private fields of GameController_CS, set through Wire.Set because
            // they cannot be assigned directly from here.
            Fields(gc, "_gameConfig", Resources.Load<GameConfig_ScriptableObject>("GameConfig"),
                "_bossRushData", Resources.Load<BossRushConfig_SriptableObject>("BossRushConfig"));
            // The managers are added to the controller's own object and linked through its public
            // fields, so they share its lifetime across scenes.
            gc.heroManager = gcGo.AddComponent<HeroesManager_CS>();
            Fields(gc.heroManager, "_herosJson", Resources.Load<TextAsset>("HerosData"),
                "_heroResourcesAsset", Resources.Load<Heroes_ScriptableObject>("Heroes"));
            gc.companionsManager = gcGo.AddComponent<CompanionsManager_CS>();
            Fields(gc.companionsManager, "_companionsAsset", Resources.Load<Companions_ScriptableObject_CS>("Companions"));
            gc.chestManager = gcGo.AddComponent<ChestManager_CS>();
            gc.serverDate = gcGo.AddComponent<GetServerDate_CS>();
            Fields(gc.serverDate, "_serverAddress", Boot.ServerUrl);
            // The coin label gets its own child canvas under the controller, so it travels with
            // the persistent object.
            GameObject texts = Ui("Canvas", gcGo);
            texts.AddComponent<Canvas>();
            Label("CoinsText", texts);
            yield return gcGo;
        }

        // The GUI manager's object: its event system, the splash and options menus, the upgrade
        // panels, the connecting screen and the banner.
        static GameObject Gui(out ConnectingScreen_CS connecting)
        {
            GameObject root = Root("GUI_Manager");
            GUI_Manager_CS gui = root.AddComponent<GUI_Manager_CS>();
            GameObject events = Ui("EventSystem", root);
            events.AddComponent<EventSystem>();
            // Ui<T> returns the component, so the LeanTouch reference is kept for the manager's
            // fields without a second lookup.
            LeanTouch lean = Ui<LeanTouch>("LeanTouch", root);
            GameObject canvas = Ui("Canvas", root);
            canvas.AddComponent<Canvas>();

            // The three upgrade panels are children of this canvas's object, not of the GUI canvas
            // directly.
            Canvas upgrades = Ui<Canvas>("CanvasUpgrades", canvas);
            Image black = Img("BlackImage", canvas);
            // The black overlay starts fully transparent and disabled.
            black.color = new Color(0, 0, 0, 0);
            black.enabled = false;
            // The panels are built before the manager's fields are set, so each close button can
            // capture the manager through its lambda.
            BulletsUpgrades_CS bullets = Bullets(upgrades.gameObject, gui);
            HeroUpgrades_CS heroes = Heroes(upgrades.gameObject, gui);
            CompanionsUpgrades_CS companions = Companions(upgrades.gameObject, gui);

            SplashMenu_CS splash = Splash(canvas);
            // The same Options builder is used again on the map canvas with
            // OptionMenu_HorizontalSlide_CS, giving both menus one control layout.
            OptionMenu_CS options = Options<OptionMenu_CS>(Ui("OptionMenu", canvas));
            // Only the options menu is deactivated here; the splash menu and connecting screen
            // keep their groups as added.
            options.GetComponent<CanvasGroup>().DeactivateCanvas();

            GameObject screen = Ui("ConnectingScreen", canvas);
            screen.AddComponent<CanvasGroup>();
            connecting = screen.AddComponent<ConnectingScreen_CS>();
            Image wifiImage = Img("WifiIcon", screen);
            // The fields are set inside out: the wifi icon gets its image first, then the
            // connecting screen gets that icon and a message label.
            Fields(connecting, "_wifiIcon", Fields(wifiImage.gameObject.AddComponent<WifiIcon_CS>(), "_wifiImage", wifiImage),
                "_message", Label("ConnectingText", screen));

            NoBannerMenuDown_CS banner = Ui<NoBannerMenuDown_CS>("Banner", canvas);
            // These heights are the same 150 and 50 that the map canvas footer uses.
            banner.bannerHeight = 150;
            banner.noBannerHeight = 50;

            // Each name must match a field of GUI_Manager_CS exactly; the values are the objects
            // built above.
            Fields(gui, "_splashMenu", splash, "_optionMenu", options, "_canvasUpgrades", upgrades, "_bullets", bullets,
                "_heroes", heroes, "_companions", companions, "_connectingScreen", connecting, "_leanTouch", lean,
                "_blackImage", black, "_banner", banner);
            return root;
        }

        static SplashMenu_CS Splash(GameObject parent)
        {
            GameObject go = Ui("SplashMenu", parent);
            go.AddComponent<CanvasGroup>();
            SplashMenu_CS splash = go.AddComponent<SplashMenu_CS>();
            // Each button's click goes to the matching splash handler, and the same button is
            // stored under the matching field.
            Fields(splash, "_playButton", SplashButton("Play", go, splash, splash.OnPlayButtonClick),
                "_optionsButton", SplashButton("Options", go, splash, splash.OnOptionButtonClick),
                "_exitButton", SplashButton("Exit", go, splash, splash.OnExitButtonClick));
            return splash;
        }

        static Button SplashButton(string name, GameObject parent, SplashMenu_CS splash, UnityAction onClick)
        {
            Button button = Btn(name + "Button", parent, onClick);
            // A button carries two glow components: one on a child glow image and one on the
            // button object itself.
            Img(name + "Glow", button.gameObject).gameObject.AddComponent<SpriteImageGlow>();
            button.gameObject.AddComponent<SpriteImageGlow>();
            Label(name + "Text", button.gameObject, name.ToUpper());
            // Selection and deselection on every splash button both report to the splash menu.
            button.gameObject.AddEventTrigger(splash.OnSelection, splash.OnDeselection);
            return button;
        }

        /// <summary>
        /// T must derive from OptionMenu_CS, so its toggle, slider and back handlers exist
        /// whichever menu type is added.
        /// </summary>
        static T Options<T>(GameObject go) where T : OptionMenu_CS
        {
            go.AddComponent<CanvasGroup>();
            T menu = go.AddComponent<T>();
            GameObject panel = Ui("Panel", go);
            Image controls = Img("ControlsImage", panel);
            // The music toggle is both a control and the menu's default button.
            Toggle music = Toggle("MusicToggle", panel, menu.OnMusicToggle);
            Fields(menu, "_panel", panel.transform, "_musicToggle", music, "_defaultButton", music,
                "_effectsToggle", Toggle("EffectsToggle", panel, menu.OnEffectsToggle),
                "_musicSlider", Slider("MusicSlider", panel, menu.OnMusicSliderValueChanged),
                "_effectsSlider", Slider("EffectsSlider", panel, menu.OnEffectsSliderValueChanged),
                "_backButton", Btn("OptionsBackButton", panel, menu.OnBackButtonClick),
                "_controlsImage", controls, "_controllerSprite", Art.Blank("Controller"), "_keyboardSprite", Art.Blank("Keyboard"));
            return menu;
        }

        // An upgrade panel starts below the screen; its content is a vertical layout in a scroll view.
        static UpgradesPanel_CS UpgradePanel(string name, GameObject parent, GUI_Manager_CS gui, out GameObject content)
        {
            // The panel is created under the upgrades canvas's object, and its close button is
            // created last, after the scroll view.
            GameObject go = Ui(name, parent);
            go.transform.localPosition = new Vector3(0, -700, 0);
            UpgradesPanel_CS panel = go.AddComponent<UpgradesPanel_CS>();
            GameObject scroll = Ui("ScrollView", go);
            // The content object is handed back through the out parameter so each caller can fill
            // the scroll view's vertical layout.
            content = Ui("Content", scroll);
            content.AddComponent<VerticalLayoutGroup>();
            Fields(panel, "_adaptableContent", content.transform, "_scrollView", scroll.transform);
            // Every upgrade panel's close button calls the same manager method with false.
            Btn(name + "CloseButton", go, () => gui.CloseUpgradePanels(false));
            return panel;
        }

        static BulletsUpgrades_CS Bullets(GameObject parent, GUI_Manager_CS gui)
        {
            UpgradesPanel_CS panel = UpgradePanel("BulletsUpgrades", parent, gui, out GameObject content);
            // The upgrade component goes on the panel's own object, beside UpgradesPanel_CS.
            BulletsUpgrades_CS bullets = panel.gameObject.AddComponent<BulletsUpgrades_CS>();
            bullets.glowAsset = _glow;
            BulletsDescription_CS description = Ui<BulletsDescription_CS>("BulletsDescription", content);
            GameObject d = description.gameObject;
            // The two skill bars come from Skill, which adds both filled bars and the label for
            // each one.
            Fields(description, "_level", Label("BulletsLevel", d), "_powerBar", Skill("BulletsPowerBar", d, "POWER"),
                "_levelBar", Skill("BulletsLevelBar", d, "LEVEL"), "_powerValue", Label("BulletsPower", d));
            // The shooting preview is a child of the panel, not of the scrolling content, and it
            // has a camera of its own.
            ShootBullets_CS shoot = Ui<ShootBullets_CS>("ShootBullets", panel.gameObject);
            Fields(shoot, "_camera", Ui<Camera>("BulletsCamera", shoot.gameObject));
            Button upgrade = Btn("BulletsUpgradeButton", content, bullets.OnUpgradeButtonClick);
            // The upgrade button is created inside the content, and the panel takes it as the
            // default button.
            panel.defaultButton = upgrade;
            Fields(bullets, "_bulletsDescription", description, "_verticalLayout", content.GetComponent<VerticalLayoutGroup>(),
                "_price", Label("BulletsPrice", content), "_upgradeButton", upgrade, "_shootBullets", shoot);
            return bullets;
        }

        static HeroUpgrades_CS Heroes(GameObject parent, GUI_Manager_CS gui)
        {
            UpgradesPanel_CS panel = UpgradePanel("HeroesUpgrades", parent, gui, out GameObject content);
            HeroUpgrades_CS heroes = panel.gameObject.AddComponent<HeroUpgrades_CS>();
            // Both glow fields of the hero panel get the same material.
            heroes.greenGlowAsset = heroes.redGlowAsset = _glow;
            HeroDescription_CS description = Ui<HeroDescription_CS>("HeroDescription", content);
            GameObject d = description.gameObject;
            d.AddComponent<CanvasGroup>();
            // The description object gets a CanvasGroup first; its name, level, preview and four
            // skill bars are all its children.
            Fields(description, "_name", Label("HeroName", d), "_level", Label("HeroLevel", d), "_heroPreview", Img("HeroPreview", d),
                "_coinBar", Skill("HeroCoinBar", d, "COINS"), "_powerBar", Skill("HeroPowerBar", d, "POWER"),
                "_dragonsBar", Skill("HeroDragonsBar", d, "DRAGONS"), "_griffiBar", Skill("HeroGriffinBar", d, "GRIFFIN"));

            GameObject grid = Ui("HeroesGrid", content);
            // The grid size comes from parsing the HerosData text, the same asset the hero manager
            // receives. For example, five entries give buttons Hero0 to Hero4.
            int count = JsonUtility.FromJson<HerosData>(Resources.Load<TextAsset>("HerosData").text).heroes.Length;
            var buttons = new HeroSelectionButton_CS[count];
            for (int i = 0; i < count; i++)
            {
                // Btn gets no handler here because the selection component that handles the click
                // is only added on the next line.
                Button button = Btn("Hero" + i, grid);
                buttons[i] = button.gameObject.AddComponent<HeroSelectionButton_CS>();
                button.onClick.AddListener(buttons[i].OnButtonClick);
                // Each button holds its preview, its border and its check mark as child images;
                // the check is stored as a GameObject.
                Fields(buttons[i], "_preview", Img("HeroPreview" + i, button.gameObject),
                    "_selectedBorder", Img("HeroBorder" + i, button.gameObject), "_check", Img("HeroCheck" + i, button.gameObject).gameObject);
            }

            Button upgrade = Btn("HeroUpgradeButton", content, heroes.OnUpgradeButtonClick);
            Label("HeroUpgradeText", upgrade.gameObject);
            Button select = Btn("HeroSelectButton", content, heroes.OnSelectButtonClick);
            // The upgrade label starts empty, while the select label is fixed text.
            Label("HeroSelectText", select.gameObject, "SELECT");
            panel.defaultButton = upgrade;
            // The buttons array is stored in grid order, so index i matches hero entry i.
            Fields(heroes, "_heroDescriptionPlaceHolder", description, "_selectionButtons", buttons,
                "_verticalLayout", content.GetComponent<VerticalLayoutGroup>(), "_price", Label("HeroPrice", content),
                "_upgradeButton", upgrade, "_selectButton", select);
            return heroes;
        }

        static CompanionsUpgrades_CS Companions(GameObject parent, GUI_Manager_CS gui)
        {
            UpgradesPanel_CS panel = UpgradePanel("CompanionsUpgrades", parent, gui, out GameObject content);
            CompanionsUpgrades_CS companions = panel.gameObject.AddComponent<CompanionsUpgrades_CS>();
            // As with heroes, the green and red glow fields share one material.
            companions.greenGlowAsset = companions.redGlowAsset = _glow;
            CompanionDescription_CS description = Ui<CompanionDescription_CS>("CompanionDescription", content);
            GameObject d = description.gameObject;
            d.AddComponent<CanvasGroup>();
            Fields(description, "_name", Label("CompanionName", d), "_level", Label("CompanionLevel", d),
                "_positionText", Label("CompanionPosition", d), "_companionPreview", Img("CompanionPreview", d),
                "_powerBar", Skill("CompanionPowerBar", d, "POWER"), "_levelBar", Skill("CompanionLevelBar", d, "LEVEL"));

            GameObject grid = Ui("CompanionsGrid", content);
            // The grid size is the length of the companions array in the Companions asset. If the
            // array is empty, the grid has no buttons.
            int count = Resources.Load<Companions_ScriptableObject_CS>("Companions").companions.Length;
            var buttons = new CompanionSelectionButton_CS[count];
            for (int i = 0; i < count; i++)
            {
                Button button = Btn("Companion" + i, grid);
                buttons[i] = button.gameObject.AddComponent<CompanionSelectionButton_CS>();
                button.onClick.AddListener(buttons[i].OnButtonClick);
                Fields(buttons[i], "_preview", Img("CompanionPreview" + i, button.gameObject),
                    "_selectedBorder", Img("CompanionBorder" + i, button.gameObject),
                    "_check", Img("CompanionCheck" + i, button.gameObject).gameObject,
                    "_leftCheck", Art.Blank("LeftCheck"), "_rightCheck", Art.Blank("RightCheck"));
            }

            Button upgrade = Btn("CompanionUpgradeButton", content, companions.OnUpgradeButtonClick);
            Label("CompanionUpgradeText", upgrade.gameObject);
            Button select = Btn("CompanionSelectButton", content, companions.OnSelectButtonClick);
            Label("CompanionSelectText", select.gameObject, "SELECT");
            panel.defaultButton = upgrade;
            // As with heroes, the buttons array is stored in grid order, so index i matches
            // companion entry i.
            Fields(companions, "_companionDescriptionPlaceHolder", description, "_selectionButtons", buttons,
                "_verticalLayout", content.GetComponent<VerticalLayoutGroup>(), "_price", Label("CompanionPrice", content),
                "_upgradeButton", upgrade, "_selectButton", select);
            return companions;
        }

        // The map canvas: the start menu with its top bar, the map of levels, the panels, the fades,
        // the footer, the treasure popup and the debug time panel.
        static GameObject MapCanvas(ConnectingScreen_CS connecting)
        {
            GameObject root = Root("Canvas");
            root.AddComponent<Canvas>();
            // The start menu manager and the PC controls sit on the map canvas root itself.
            StartMenuManager_CS menu = root.AddComponent<StartMenuManager_CS>();
            root.AddComponent<StartMenuControl_PC_CS>();

            GameObject topBar = Ui("TopBar", root);
            Button back = Btn("BackButton", topBar);
            // The back button is made without a handler, then gets its ToSplashMenuButton_CS
            // click, its glow and its selection triggers.
            ToSplashMenuButton_CS toSplash = back.gameObject.AddComponent<ToSplashMenuButton_CS>();
            back.gameObject.AddComponent<SpriteImageGlow>();
            back.onClick.AddListener(toSplash.OnButtonClick);
            // The lambdas ignore the event argument, since the button's select and deselect
            // handlers take none.
            back.gameObject.AddEventTrigger(g => toSplash.OnSelection(), g => toSplash.OnDeselection());

            GameObject map = Ui("Map", root);
            MapController_CS mapController = map.AddComponent<MapController_CS>();
            // The map object holds both the scroll rect and the controller that receives it. The
            // levels are built inside MapContent, which is also stored separately for resizing.
            ScrollRect scroll = map.AddComponent<ScrollRect>();
            GameObject mapContent = Ui("MapContent", map);
            LevelsController_CS levels = Levels(mapContent);
            Fields(mapController, "_levelsController", levels, "_scrollRect", scroll);

            // Fade comes before Panels and BlackFade after it, so in sibling order the panels sit
            // between the two fades.
            CanvasGroup fade = Img("Fade", root).gameObject.AddComponent<CanvasGroup>();
            GameObject panels = Ui("Panels", root);
            CanvasGroup blackFade = Img("BlackFade", root).gameObject.AddComponent<CanvasGroup>();

            GameObject footerGo = Ui("Footer", root);
            NoBannerMenuDown_CS footer = footerGo.AddComponent<NoBannerMenuDown_CS>();
            footer.bannerHeight = 150;
            footer.noBannerHeight = 50;
            // The footer buttons are created in this order, and each calls its show method on the
            // start menu; Boss Rush passes false.
            FooterButton_CS mapButton = Footer("Map", footerGo, menu.ShowMap);
            FooterButton_CS homeButton = Footer("Home", footerGo, menu.ShowHome);
            FooterButton_CS endlessButton = Footer("Endless", footerGo, menu.ShowEndless);
            FooterButton_CS bossButton = Footer("BossRush", footerGo, () => menu.ShowBossRush(false));
            bossButton.gameObject.AddComponent<BossRushFooterButton_CS>();
            FooterButton_CS leaderboardButton = Footer("Leaderboard", footerGo, menu.ShowSteamLeaderboard);
            LeaderboardButton_CS leaderboard = leaderboardButton.gameObject.AddComponent<LeaderboardButton_CS>();
            FooterButton_CS optionsButton = Footer("Options", footerGo, menu.ShowOptions);

            // The panels are built after the footer because each main panel stores its footer
            // button.
            MainPanel_CS home = Home(panels, homeButton);
            MainPanel_CS endless = Panel("EndlessPanel", panels, endlessButton);
            Button play = Btn("EndlessButton", endless.gameObject);
            // The click is added after EndlessButton_CS exists, because the handler belongs to
            // that component.
            play.onClick.AddListener(play.gameObject.AddComponent<EndlessButton_CS>().OnButtonClick);
            Label("EndlessText", play.gameObject, "PLAY");
            // Each panel's default selected button is the first control a player lands on; here it
            // is the play button.
            endless.defaultSelectedButton = play;
            MainPanel_CS boss = BossRush(panels, bossButton);
            MainPanel_CS steam = Leaderboard(panels, leaderboardButton);
            MainPanel_CS options = Panel("OptionsPanel", panels, optionsButton);
            // The options panel holds both the MainPanel_CS and a horizontal-slide options menu on
            // the same object.
            Options<OptionMenu_HorizontalSlide_CS>(options.gameObject);
            Button clear = Btn("ClearAllButton", options.gameObject);
            // The Clear All button calls Delete on its own ClearAll_CS component.
            clear.onClick.AddListener(clear.gameObject.AddComponent<ClearAll_CS>().Delete);

            // These three panels have no footer button (null) and get indices -10, -20 and -30,
            // while the panels above all get 0.
            MainPanel_CS dailyRewards = Panel<DailyReward.DR_GUIController_CS>("DailyRewardsPanel", panels, null, -10);
            MainPanel_CS chest = Panel<ChestSlots.ChestPanel_CS>("ChestPanel", panels, null, -20);
            MainPanel_CS requests = Panel<FB_RequestsPanel_CS>("FB_RequestsPanel", panels, null, -30);
            DailyReward.DailyRewardController_CS drController = Ui<DailyReward.DailyRewardController_CS>("DailyRewardController", root);

            GameObject treasure = Ui("TreasurePopup", root);
            TreasureVideoController_CS treasurePanel = treasure.AddComponent<TreasureVideoController_CS>();
            GameObject treasureContent = Ui("TreasureContent", treasure);
            Btn("TreasureOpenButton", treasureContent, treasurePanel.OnOpenButtonClick);
            // The close button calls into the levels controller, and the treasure panel is then
            // stored in that same controller, so each refers to the other.
            Btn("TreasureCloseButton", treasureContent, levels.CloseTrasurePanel);
            Fields(treasurePanel, "_content", treasureContent.transform, "_hasBlackPanel", true,
                "_coins", Label("TreasureCoins", treasureContent));
            // The treasure panel is stored in the levels controller only after the popup is built.
            Fields(levels, "_treasurePanel", treasurePanel);

            GameObject debug = Ui("DebugTimePanel", root);
            debug.AddComponent<CanvasGroup>();
            // The debug panel's today label is wired as "todayText", with no underscore. Its six
            // buttons call the panel's time methods.
            DebugTimePanel debugPanel = Fields(debug.AddComponent<DebugTimePanel>(), "todayText", Label("TodayText", debug));
            Btn("AddDay", debug, debugPanel.AddDay);
            Btn("AddHours", debug, debugPanel.AddHours);
            Btn("AddMinutes", debug, debugPanel.AddMinutes);
            Btn("Add18Minutes", debug, debugPanel.Add18Minutes);
            Btn("Clear", debug, debugPanel.Clear);
            Btn("Close", debug, debugPanel.HideDebug);

            // The names must match StartMenuManager_CS fields as spelled, including
            // "_leaderbordButton" and "__mapToResizeTo18_9".
            Fields(menu, "_topBar", topBar.transform, "_bossPanel", boss, "_homePanel", home, "_endlessPanel", endless,
                "_steamLeaderboardPanel", steam, "_optionsPanel", options, "_dailyRewardsPanel", dailyRewards,
                "_drController", drController, "_chestPanel", chest, "_fbRequestsPanel", requests,
                "_leaderbordButton", leaderboard, "_fade", fade, "_blackFade", blackFade, "_mapButton", mapButton,
                "_connectingScreen", connecting, "_footer", footer, "_contentMap", map.transform,
                "__mapToResizeTo18_9", mapContent.transform, "_backButton", toSplash);
            return root;
        }

        // One level button per level, each in its own holder, where LevelsController_CS puts its chest.
        static LevelsController_CS Levels(GameObject parent)
        {
            LevelsController_CS levels = Ui<LevelsController_CS>("Levels", parent);
            levels.buttonsGlowAsset = _glow;
            // The chest prefabs are built only on the first call; later builds reuse the cached
            // pair.
            if (_leftChest == null)
            {
                _leftChest = ChestPrefab("ChestMapLeft");
                _rightChest = ChestPrefab("ChestMapRight");
            }
            Fields(levels, "_leftChestMapPrefab", _leftChest, "_rightChestMapPrefab", _rightChest);

            // There are six levels per world, so a config with 3 worlds gives 18 buttons, Level1
            // to Level18.
            int count = Resources.Load<GameConfig_ScriptableObject>("GameConfig").worlds.Length * 6;
            for (int level = 1; level <= count; level++)
            {
                // The level number starts at 1, so names and the stored _level value run from 1 to
                // count.
                Button button = Btn("LevelButton" + level, Ui("Level" + level, levels.gameObject));
                LevelButton_CS levelButton = button.gameObject.AddComponent<LevelButton_CS>();
                button.onClick.AddListener(levelButton.OnButtonClick);
                // Each button keeps its own number and label, so a click handler can tell its
                // level without a lookup.
                Fields(levelButton, "_level", level, "_levelText", Label("LevelText" + level, button.gameObject));
            }
            return levels;
        }

        static ChestMap_CS ChestPrefab(string name)
        {
            // The chest is built on an object from Engine.NewPrefab rather than on a scene root,
            // and gets a RectTransform of its own.
            GameObject go = Engine.NewPrefab(name);
            go.AddComponent<RectTransform>();
            ChestMap_CS chest = go.AddComponent<ChestMap_CS>();
            // The chest's button is wired to the chest component's click handler before the fields
            // are set.
            return Fields(chest, "_parts", Label("ChestParts", go), "_button", Btn("ChestButton", go, chest.OnButtonClick));
        }

        static MainPanel_CS Home(GameObject parent, FooterButton_CS footer)
        {
            MainPanel_CS panel = Panel("HomePanel", parent, footer);
            HomePanel_CS home = panel.gameObject.AddComponent<HomePanel_CS>();
            home.glowAsset = _glow;
            Button bullets = Btn("BulletsButton", panel.gameObject, home.OpenBulletsPopup);
            Button heroes = Btn("HeroesButton", panel.gameObject, home.OpenHeroPopup);
            // Both companion buttons open the same popup; true stands for the left slot and false
            // for the right.
            Button left = Btn("LeftCompanionButton", panel.gameObject, () => home.OpenCompanionsPopup(true));
            Button right = Btn("RightCompanionButton", panel.gameObject, () => home.OpenCompanionsPopup(false));
            // Bullets is the panel's default selected button.
            panel.defaultSelectedButton = bullets;
            Fields(home, "_heroesButton", heroes, "_bulletsButton", bullets, "_leftCompanionButon", left, "_rightCompanionButon", right,
                "_heroImage", Img("HeroImage", heroes.gameObject), "_leftCompanionPreview", Img("LeftCompanionPreview", left.gameObject),
                "_rightCompanionPreview", Img("RightCompanionPreview", right.gameObject),
                "_notSelectedColor", Color.grey, "_notSelectedSprite", Art.Blank("NoCompanion"));
            return panel;
        }

        static MainPanel_CS BossRush(GameObject parent, FooterButton_CS footer)
        {
            MainPanel_CS panel = Panel("BossRushPanel", parent, footer);
            GameObject p = panel.gameObject;
            BossRushPanel_CS boss = p.AddComponent<BossRushPanel_CS>();

            // ExtraMana is a child of Mana, so the extra box and its icons sit inside the mana
            // group.
            GameObject manaGo = Ui("Mana", p);
            ManaController_CS mana = manaGo.AddComponent<ManaController_CS>();
            GameObject extraGo = Ui("ExtraMana", manaGo);
            ExtraManaBox_CS extra = extraGo.AddComponent<ExtraManaBox_CS>();
            // The icon counts are the controller's constants: MAX_EXTRA_MANA extra icons and
            // START_MANA regular ones.
            Fields(extra, "_manaIcons", ManaIcons("ExtraMana", extraGo, GameController_CS.MAX_EXTRA_MANA));
            Text nextMana = Label("NextMana", manaGo);
            // The "next mana" label is shared: the mana controller and the boss panel both store
            // it.
            Fields(mana, "_manaIcons", ManaIcons("Mana", manaGo, GameController_CS.START_MANA), "_extraManaBox", extra, "_nextMana", nextMana);

            GameObject energyGo = Ui("EnergyBar", p);
            // The energy bar's fill is a filled image; the bar component is fetched again with
            // GetComponent when the boss panel is wired.
            Fields(energyGo.AddComponent<BossRushEnergybar_CS>(), "_bar", Art.Filled(Img("EnergyFill", energyGo)));
            GameObject rewardsGo = Ui("RewardsBar", p);
            BossRushRewardsBar_CS rewards = rewardsGo.AddComponent<BossRushRewardsBar_CS>();
            // The rewards bar gets six glow images, RewardGlow0 to RewardGlow5, plus its own
            // filled bar.
            var glows = new Image[6];
            for (int i = 0; i < glows.Length; i++)
                glows[i] = Img("RewardGlow" + i, rewardsGo);
            Fields(rewards, "_bar", Art.Filled(Img("RewardsFill", rewardsGo)), "_glows", glows);
            GameObject rankGo = Ui("Rank", p);
            rankGo.AddComponent<Canvas>();
            // The rank badge has its own canvas and a particle child with its renderer.
            Ui<ParticleSystem>("RankParticles", rankGo).gameObject.AddComponent<ParticleSystemRenderer>();
            Coccarda_CS rank = rankGo.AddComponent<Coccarda_CS>();
            // The rank reads from the rewards bar, which the boss panel also stores.
            Fields(rank, "_reward", rewards, "_rank", Label("RankText", rankGo));

            Button fight = Btn("FightButton", p);
            // Each of the three buttons adds its handler component before hooking up the click.
            fight.onClick.AddListener(fight.gameObject.AddComponent<FightButton_CS>().OnButtonClick);
            Label("FightText", fight.gameObject, "FIGHT");
            Button add2 = Btn("Add2ManaButton", p);
            add2.onClick.AddListener(add2.gameObject.AddComponent<Add2ManaButton_CS>().OnButtonClicked);
            Button refill = Btn("FacebookRefillManaButton", p);
            refill.onClick.AddListener(refill.gameObject.AddComponent<FacebookRefillManaButton_CS>().OnButtonClicked);
            panel.defaultSelectedButton = fight;

            // The "defeated" image starts hidden.
            Image defeated = Img("Defeated", p);
            defeated.enabled = false;
            // ManaBox is a separate empty object, distinct from the Mana group built above.
            Fields(boss, "_manaBox", Ui("ManaBox", p), "_bossImage", Img("BossImage", p), "_manaController", mana,
                "_nextMana", nextMana, "_energyBar", energyGo.GetComponent<BossRushEnergybar_CS>(),
                "_bossName", Label("BossName", p), "_bossHPPercentage", Label("BossHPPercentage", p), "_bossHP", Label("BossHP", p),
                "_rank", rank, "_rewardsBar", rewards, "_timeRemaining", Label("TimeRemaining", p), "_defeated", defeated);
            return panel;
        }

        /// <summary>
        /// Icon i is named name+i and holds a filled child named name+"Fill"+i; a count of 0
        /// returns an empty array.
        /// </summary>
        static ManaIcon_CS[] ManaIcons(string name, GameObject parent, int count)
        {
            var icons = new ManaIcon_CS[count];
            for (int i = 0; i < count; i++)
            {
                Image icon = Img(name + i, parent);
                icons[i] = Fields(icon.gameObject.AddComponent<ManaIcon_CS>(), "_fill", Art.Filled(Img(name + "Fill" + i, icon.gameObject)));
            }
            return icons;
        }

        static MainPanel_CS Leaderboard(GameObject parent, FooterButton_CS footer)
        {
            MainPanel_CS panel = Panel("LeaderboardPanel", parent, footer);
            GameObject p = panel.gameObject;
            SteamLeaderboard_CS steam = p.AddComponent<SteamLeaderboard_CS>();

            // The row template is built once as a child of the panel and stored as _templateRow.
            GameObject template = Ui("LeaderboardRow", p);
            SteamLeaderboardTemplate_CS row = template.AddComponent<SteamLeaderboardTemplate_CS>();
            Fields(row, "_rank", Label("RowRank", template), "_image", Img("RowAvatar", template),
                "_name", Label("RowName", template), "_score", Label("RowScore", template));

            Button total = Btn("TotalButton", p, steam.OnTotalButtonClick);
            Button endless = Btn("EndlessScoreButton", p, steam.OnEndlessButtonClick);
            GameObject scrollGo = Ui("LeaderboardScroll", p);
            ScrollRect scroll = scrollGo.AddComponent<ScrollRect>();
            // The scroll object carries its own Button, which reports to the leaderboard.
            Button scrollButton = scrollGo.AddComponent<Button>();
            scrollButton.onClick.AddListener(steam.OnButtonCLick);
            CanvasGroup totalRows = Ui<CanvasGroup>("TotalRows", scrollGo);
            totalRows.gameObject.AddComponent<LayoutElement>();
            CanvasGroup endlessRows = Ui<CanvasGroup>("EndlessRows", scrollGo);
            endlessRows.gameObject.AddComponent<LayoutElement>();
            // Only the endless rows start deactivated, so the total rows show first; Total is also
            // the default selected button.
            endlessRows.DeactivateCanvas();
            Image glow = Img("LeaderboardGlow", p);
            // The leaderboard glow image starts disabled.
            glow.enabled = false;
            panel.defaultSelectedButton = total;

            // Every on, off and glow state of the two tab buttons gets its own blank sprite.
            Fields(steam, "_templateRow", row, "_totalButton", total, "_endlessButton", endless,
                "_totSpriteOn", Art.Blank("TotalOn"), "_totSpriteOff", Art.Blank("TotalOff"),
                "_totSpriteOnGlow", Art.Blank("TotalOnGlow"), "_totSpriteOffGlow", Art.Blank("TotalOffGlow"),
                "_endSpriteOn", Art.Blank("EndlessOn"), "_endSpriteOff", Art.Blank("EndlessOff"),
                "_endSpriteOOnGlow", Art.Blank("EndlessOnGlow"), "_endSpriteOffGlow", Art.Blank("EndlessOffGlow"),
                "_endlessCanvasGroup", endlessRows, "_totalCanvasGroup", totalRows, "_selectionBar", Img("SelectionBar", p),
                "_selectionBarSprite1", Art.Blank("SelectionBar1"), "_scrollRectLeaderboard", scroll, "glowAsset", _glow,
                "_leaderBoardGlow", glow, "_noConnection", Label("NoConnection", p, "NO CONNECTION"),
                "_scrollBar", Ui<Scrollbar>("LeaderboardScrollbar", p));
            return panel;
        }

        /// <summary>
        /// The footer component is turned into its Button, a null footer stays null, and the panel
        /// index is 0.
        /// </summary>
        static MainPanel_CS Panel(string name, GameObject parent, FooterButton_CS footer) =>
            Panel<MainPanel_CS>(name, parent, footer == null ? null : footer.GetComponent<Button>(), 0);

        /// <summary>
        /// A CanvasGroup is added before the panel component T, and the panel stores its footer
        /// button and index.
        /// </summary>
        static MainPanel_CS Panel<T>(string name, GameObject parent, Button footer, int index) where T : MainPanel_CS
        {
            GameObject go = Ui(name, parent);
            go.AddComponent<CanvasGroup>();
            return Fields(go.AddComponent<T>(), "_button", footer, "_index", index);
        }

        static FooterButton_CS Footer(string name, GameObject parent, UnityAction onClick)
        {
            // The click comes from Btn, so it is attached before FooterButton_CS exists.
            Button button = Btn(name + "FooterButton", parent, onClick);
            FooterButton_CS footer = button.gameObject.AddComponent<FooterButton_CS>();
            footer._materialAsset = _glow;
            // The icon shows white when enabled and grey when disabled, and has both a normal and
            // a glow image.
            Fields(footer, "_normalImage", Img(name + "Icon", button.gameObject), "_glowImage", Img(name + "GlowIcon", button.gameObject),
                "_enabledColor", Color.white, "_disabledColor", Color.grey);
            // Selecting the button calls the footer's own select and deselect handlers.
            button.gameObject.AddEventTrigger(g => footer.OnSelect(), g => footer.OnDeselect());
            return footer;
        }

        static SkillBar_CS Skill(string name, GameObject parent, string skill)
        {
            SkillBar_CS bar = Ui<SkillBar_CS>(name, parent);
            GameObject b = bar.gameObject;
            // Each bar has three images, a background plus two filled bars, along with a text
            // label and the fixed skill name.
            return Fields(bar, "_bg_bar", Img(name + "Bg", b), "_upgrade_bar", Art.Filled(Img(name + "Upgrade", b)), "_skill_bar", Art.Filled(Img(name + "Fill", b)),
                "_skillText", Label(name + "Text", b), "_skillName", skill);
        }

        static Toggle Toggle(string name, GameObject parent, UnityAction<bool> onChange)
        {
            Toggle toggle = Ui<Toggle>(name, parent);
            // The start value is set before the listener is added, so the handler does not fire
            // for it.
            toggle.isOn = true;
            toggle.onValueChanged.AddListener(onChange);
            return toggle;
        }

        static Slider Slider(string name, GameObject parent, UnityAction<float> onChange)
        {
            Slider slider = Ui<Slider>(name, parent);
            // As with Toggle, the slider starts at 1 before the handler is attached, so setting it
            // does not call the handler.
            slider.value = 1f;
            slider.onValueChanged.AddListener(onChange);
            return slider;
        }

        static GameObject Root(string name)
        {
            // Roots are created inactive, so nothing built under them runs Awake until Build
            // switches them on.
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            return go;
        }

        static T Single<T>(string name) where T : Component => Root(name).AddComponent<T>();

        static AudioClip Clip(string name) => new AudioClip { name = name };

        static GameObject Ui(string name, GameObject parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the new object's local position, rotation and scale as they are
            // rather than keeping its world placement.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static T Ui<T>(string name, GameObject parent) where T : Component => Ui(name, parent).AddComponent<T>();

        /// <summary>
        /// The label text defaults to an empty string unless a caller passes one.
        /// </summary>
        static Text Label(string name, GameObject parent, string text = "")
        {
            Text label = Ui<Text>(name, parent);
            label.text = text;
            return label;
        }

        static Image Img(string name, GameObject parent)
        {
            Image image = Ui<Image>(name, parent);
            // Each image gets its own blank sprite named after the object.
            image.sprite = Art.Blank(name);
            return image;
        }

        static Button Btn(string name, GameObject parent, UnityAction onClick = null)
        {
            // The button is on the same object as its image, which is also its target graphic.
            Image image = Img(name, parent);
            Button button = image.gameObject.AddComponent<Button>();
            button.targetGraphic = image;
            // The handler is optional: callers whose handler lives on a component they add later
            // pass nothing and add the listener themselves.
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// The arguments alternate field name and value. An odd count makes namesAndValues[i + 1]
        /// run past the end, and a non-string name fails the cast. The target is returned, so the
        /// calls can be chained.
        /// </summary>
        static T Fields<T>(T target, params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
                Wire.Set(target, (string)namesAndValues[i], namesAndValues[i + 1]);
            return target;
        }
    }
}
