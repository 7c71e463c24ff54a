using System.Linq;
using UnityEngine;

namespace Host
{
    // The prefabs the data assets, Resources.LoadAll("Bosses/") and the play scenes hand out, made of the real classes with blank art.
    public static class Prefabs
    {
        public const int WORLDS = 3;

        public static BigEnemy_CS BigEnemy;
        public static PowerupChest_CS Chest;
        public static GameObject PlayerExplosion, ChargeParticle, PickupExplosion, MoneyParticles;

        public static void Register()
        {
            GameObject enemyExplosion = Effect("EnemyExplosion", .5f);
            PickupExplosion = Effect("PickupExplosion", .5f);
            PlayerExplosion = Effect("PlayerExplosion", 1.5f);
            PlayerExplosion.AddComponent<PlayerExplosionotation_CS>();

            Coin_CS[] coins = new[] { 1, 5, 10 }.Select(v => Coin("Coin_" + v, v)).ToArray();
            Powerup_CS[] powerups =
            {
                Powerup("PowerupBullet", PowerupTypes.PowerUpBullet),
                Powerup("PowerupMagnet", PowerupTypes.Magnet),
                Powerup("PowerupDoubleBullets", PowerupTypes.BulletDouble),
                Powerup("PowerupShield", PowerupTypes.Shield),
            };
            Enemy_1_CS[] enemies = Enumerable.Range(0, 9).Select(Enemy).ToArray();
            Meteor_CS[] meteors = Enumerable.Range(0, WORLDS * 2).Select(Meteor).ToArray();
            Bomb_CS[] bombs = Enumerable.Range(0, WORLDS).Select(Bomb).ToArray();

            EnemyBullet_CS bossBullet = Physical("BossBullet", "EnemyBullet", .15f).AddComponent<EnemyBullet_CS>();
            bossBullet.body = bossBullet.GetComponent<Rigidbody2D>();
            BossAttack0_CS attack = Engine.NewPrefab("BossAttack0").AddComponent<BossAttack0_CS>();
            Wire.Set(attack, "_bullet", bossBullet);
            GameObject bossExplosion = Effect("BossExplosion", 1.5f);

            BossHitParticle_CS hit = Engine.NewPrefab("BossHitParticle").AddComponent<BossHitParticle_CS>();
            Wire.Set(hit, "_particleSystem", hit.gameObject.AddComponent<ParticleSystem>());
            Resources.RegisterPrefab("BossHitParticle", hit.gameObject);

            BossController_CS[] bosses = new BossController_CS[WORLDS * 6];
            for (int i = 0; i < bosses.Length; i++)
            {
                GameObject go = Engine.NewPrefab("Boss_" + (i + 1));
                go.layer = LayerMask.NameToLayer("Enemy");
                BossController_CS boss = go.AddComponent<BossController_CS>();
                boss.body = Body(go);
                Box(go, new Vector2(2.4f, 1.6f));
                boss.sprite = Sprite("Sprite", go.transform);
                boss.energyBar = Sprite("EnergyBar", go.transform).transform;
                boss.energyBar.localPosition = new Vector3(0, 1.1f, 0);
                boss.explosion = bossExplosion;
                boss.enemyBullets = bossBullet;
                boss.score = 500 * (i + 1);
                Wire.Set(boss, "_world", i / 6);
                bosses[i] = boss;
                Resources.RegisterPrefab("Bosses/" + go.name, go);
            }

            GameConfig_ScriptableObject config = Resources.Load<GameConfig_ScriptableObject>("GameConfig");
            config.worlds = Enumerable.Range(0, WORLDS).Select(i => new Material(Shader.Find("World")) { name = "World_" + i }).ToArray();
            config.enemies = enemies;
            config.meteors = meteors;
            config.bombs = bombs;
            config.bosses = bosses;
            config.bossAttaks = new BossAttack_CS[] { attack };
            config.coins = coins;
            config.powerups = powerups;
            config.enemyExplosion = enemyExplosion;

            Resources_ScriptableObject resources = Resources.Load<Resources_ScriptableObject>("Resouces");
            PlayerBullet_CS bullet = Bullet("Bullet", 1);
            resources.bulletWaves = Enumerable.Range(0, 10).Select(i => BulletWave(i, bullet)).ToArray();
            resources.bullets = Enumerable.Range(0, 5).Select(i => Bullet("DragonBullet_" + i, i + 1)).ToArray();
            resources._bronzeChests = Sprites("BronzeChest");
            resources._silverChests = Sprites("SilverChest");
            resources._goldChests = Sprites("GoldChest");
            resources.moneyParticles = Particles("MoneyParticles");
            resources.moneyParticlesUnscaledTime = Particles("MoneyParticlesUnscaledTime");
            resources.magnetParticles = Particles("MagnetParticles");
            resources.griffinParticles = Particles("GriffinParticles");
            resources.shieldParticles = Particles("ShieldParticles");
            resources.manaParticles = Particles("ManaParticles");
            MoneyParticles = resources.moneyParticles.gameObject;

            Resources.Load<BossRushConfig_SriptableObject>("BossRushConfig").powerups = powerups;

            foreach (HeroResources hero in Resources.Load<Heroes_ScriptableObject>("Heroes").heroesResources)
            {
                hero.prewieImage = Art.Blank("HeroPreview_" + hero.id);
                hero.lockedImage = Art.Blank("HeroLocked_" + hero.id);
                hero.teleport = Art.Blank("HeroTeleport_" + hero.id);
                hero.playerPrefab = Engine.NewPrefab("Hero_" + hero.id);
                Sprite("HeroSprite", hero.playerPrefab.transform);
            }
            foreach (Companion_CS companion in Resources.Load<Companions_ScriptableObject_CS>("Companions").companions)
            {
                string name = "Companion_" + companion.Id;
                Wire.Set(companion, "_previewImage", Art.Blank(name + "_Preview"));
                Wire.Set(companion, "_lockedImage", Art.Blank(name + "_Locked"));
                Wire.Set(companion, "_inGameImage", Art.Blank(name + "_InGame"));
                GameObject prefab = Engine.NewPrefab(name);
                Sprite("Sprite", prefab.transform);
                Wire.Set(companion, "_prefab", prefab);
                Wire.Set(companion, "_previewPrefab", prefab);
            }

            BigEnemy = BuildBigEnemy();
            Chest = BuildChest();
            ChargeParticle = Engine.NewPrefab("GriffonParticle");
            Wire.Set(ChargeParticle.AddComponent<GriffonParticle>(), "_effectsContainer", Sprite("Effects", ChargeParticle.transform).transform);
        }

        internal static GameObject Child(string name, Transform parent, string layer = null)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            if (layer != null) go.layer = LayerMask.NameToLayer(layer);
            return go;
        }

        internal static SpriteRenderer Sprite(string name, Transform parent)
        {
            SpriteRenderer renderer = Child(name, parent).AddComponent<SpriteRenderer>();
            renderer.sprite = Art.Blank(name);
            return renderer;
        }

        internal static Rigidbody2D Body(GameObject go)
        {
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.gravityScale = 0;
            return body;
        }

        internal static CircleCollider2D Circle(GameObject go, float radius)
        {
            CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            collider.isTrigger = true;
            return collider;
        }

        internal static BoxCollider2D Box(GameObject go, Vector2 size)
        {
            BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
            collider.size = size;
            collider.isTrigger = true;
            return collider;
        }

        static GameObject Physical(string name, string layer, float radius)
        {
            GameObject go = Engine.NewPrefab(name);
            go.layer = LayerMask.NameToLayer(layer);
            Body(go);
            Circle(go, radius);
            Sprite("Sprite", go.transform);
            return go;
        }

        static GameObject Effect(string name, float life)
        {
            GameObject go = Engine.NewPrefab(name);
            go.AddComponent<SpriteRenderer>().sprite = Art.Blank(name);
            go.AddComponent<AutoDestroy_CS>().destroyTime = life;
            return go;
        }

        static ParticleSystem Particles(string name)
        {
            GameObject go = Engine.NewPrefab(name);
            go.AddComponent<ParticleSystemRenderer>();
            go.AddComponent<AutoDestroy_CS>().destroyTime = 2f;
            return go.AddComponent<ParticleSystem>();
        }

        static Sprite[] Sprites(string name)
        {
            return Enumerable.Range(0, 3).Select(i => Art.Blank(name + "_" + i)).ToArray();
        }

        static Coin_CS Coin(string name, int value)
        {
            Coin_CS coin = Physical(name, "Coin", .2f).AddComponent<Coin_CS>();
            coin.value = value;
            coin.body = coin.GetComponent<Rigidbody2D>();
            return coin;
        }

        static Powerup_CS Powerup(string name, PowerupTypes type)
        {
            Powerup_CS powerup = Physical(name, name, .3f).AddComponent<Powerup_CS>();
            powerup.type = type;
            powerup.body = powerup.GetComponent<Rigidbody2D>();
            powerup.body.isKinematic = false;
            powerup.body.gravityScale = .3f;
            powerup.explosion = PickupExplosion;
            return powerup;
        }

        static Enemy_1_CS Enemy(int i)
        {
            Enemy_1_CS enemy = Physical("Enemy_" + (i + 1), "Enemy", .35f).AddComponent<Enemy_1_CS>();
            enemy.body = enemy.GetComponent<Rigidbody2D>();
            enemy.SetLife(6 + 6 * i);
            enemy.score = 10 + 10 * i;
            return enemy;
        }

        static Meteor_CS Meteor(int i)
        {
            Meteor_CS meteor = Physical("Meteor_" + (i + 1), "Meteor", .4f).AddComponent<Meteor_CS>();
            meteor.body = meteor.GetComponent<Rigidbody2D>();
            return meteor;
        }

        static Bomb_CS Bomb(int i)
        {
            GameObject explosion = Engine.NewPrefab("BombExplosion_" + (i + 1));
            explosion.layer = LayerMask.NameToLayer("BombExplosion");
            explosion.AddComponent<SpriteRenderer>().sprite = Art.Blank(explosion.name);
            Body(explosion);
            Circle(explosion, 1.5f);
            explosion.AddComponent<BombExplosion_CS>();

            Bomb_CS bomb = Physical("Bomb_" + (i + 1), "Bomb", .35f).AddComponent<Bomb_CS>();
            bomb.explosion = explosion;
            return bomb;
        }

        static PlayerBullet_CS Bullet(string name, int damage)
        {
            GameObject go = Engine.NewPrefab(name);
            go.layer = LayerMask.NameToLayer("Bullet");
            PlayerBullet_CS bullet = go.AddComponent<PlayerBullet_CS>();
            bullet.body = Body(go);
            Box(go, new Vector2(.15f, .4f));
            go.AddComponent<SpriteRenderer>().sprite = Art.Blank(name);
            go.AddComponent<BulletsManager_CS>();
            bullet.damage = damage;
            bullet.velocity_y = 10f;
            bullet.explosion = PickupExplosion;
            return bullet;
        }

        // Wave i fires 1 to 6 bullets side by side, each doing 1 to 4 damage.
        static GameObject BulletWave(int i, PlayerBullet_CS bullet)
        {
            GameObject go = Engine.NewPrefab("BulletWave_" + (i + 1));
            PlayerBullets_CS wave = go.AddComponent<PlayerBullets_CS>();
            int count = Mathf.Min(1 + (i + 1) / 2, 6), damage = 1 + i / 3;
            for (int k = 0; k < count; k++)
            {
                float offset = k - (count - 1) / 2f;
                string n = "bullet_" + (k + 1);
                typeof(PlayerBullets_CS).GetField(n).SetValue(wave, bullet);
                typeof(PlayerBullets_CS).GetField(n + "_damage").SetValue(wave, damage);
                typeof(PlayerBullets_CS).GetField(n + "_velocity_x").SetValue(wave, offset * .4f);
                typeof(PlayerBullets_CS).GetField(n + "_Pos").SetValue(wave, new Vector2(offset * .2f, 0));
            }
            return go;
        }

        static BigEnemy_CS BuildBigEnemy()
        {
            GameObject go = Physical("BigEnemy", "Enemy", .8f);
            BigEnemy_CS enemy = go.AddComponent<BigEnemy_CS>();
            enemy.body = go.GetComponent<Rigidbody2D>();
            Wire.Set(enemy, "_followVelocity", 2f);
            Wire.Set(enemy, "_smokeParticles", Child("Smoke", go.transform).AddComponent<ParticleSystem>());
            return enemy;
        }

        static PowerupChest_CS BuildChest()
        {
            GameObject go = Engine.NewPrefab("PowerupChest");
            Circle(go, .5f);
            PowerupChest_CS chest = go.AddComponent<PowerupChest_CS>();
            chest.sprite = Sprite("Sprite", go.transform);
            chest.explosion = PickupExplosion;
            Wire.Set(chest, "_leftWing", Sprite("LeftWing", go.transform).transform);
            Wire.Set(chest, "_rightWing", Sprite("RightWing", go.transform).transform);
            return chest;
        }
    }
}
