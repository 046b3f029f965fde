/*
 * Builds a survival level on top of the campaign hero level and drives it through play. The
 * survival components are added to the HUD object, and the reflective Fill gives their unset
 * fields placeholder children. The test then hand-sets the arrays, prices and buttons that Fill
 * leaves null. ToTheShop starts that level and holds the aim forward until the first wave's zombie
 * dies and the shop panel opens. One test then covers a purchase, an ad-gated revive and the final
 * payout. The other re-seeds Random so the same event is drawn twice, then checks that the pooled
 * boss is reused and pays once per kill.
 */
using System.Linq;
using System.Reflection;
using GameSparks.Server;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SurvivalTests : EngineTest, System.IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so the flag is on for
    /// exactly one test and off again before the next.
    /// </summary>
    public SurvivalTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    // Gives each unset GameObject, Text, Image and Button field of a part its own child object (inactive), as the scene does.
    static T Fill<T>(T part) where T : Component
    {
        // Only fields that are still null are filled, so references the prefab already holds are
        // kept; arrays, sprites and other field types stay null for the caller to set.
        foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.GetValue(part) == null))
        {
            if (f.FieldType == typeof(GameObject)) f.SetValue(part, Scene.Object(f.Name, part.gameObject, false));
            else if (f.FieldType == typeof(Text) || f.FieldType == typeof(Image) || f.FieldType == typeof(Button))
                f.SetValue(part, Scene.Object(f.Name, part.gameObject).AddComponent(f.FieldType));
        }
        return part;
    }

    static SurvivalWeapons Gun(string name, int price)
    {
        // Every gun gets the same stats, so the two guns differ only in name-derived strings and
        // price; "Shotgun" gives the skin "Shotgun_Classic", the name that the resource registered
        // below is stored under.
        return ScriptableObject.CreateInstance<SurvivalWeapons>().Also(w =>
        {
            w.WeaponName = name; w.WeaponSkinName = name + "_Classic"; w.poolyName = "Bullet_Pistol"; w.SoundName = "Sounds/" + name; w.AnimationName = name; w.HardPrice = price;
            w.Damage = 10; w.MagSize = 12; w.RateOfFire = 0.3f; w.ReloadSpeed = 1.2f; w.BulletSpeed = 1.5f; w.Range = 12; w.BulletsPerShot = 1;
            w.Stability = 80f; w.Handling = 70f; w.DelayBetweenShots = 0.25f;
        });
    }

    // The survival level: the campaign level's HUD and hero with the survival parts on the HUD, a one-wave spawner
    // with its spawn point 8 m ahead, and the basic zombie in the pool. The shop opens after every wave.
    internal static Health BuildSurvival()
    {
        var hero = Resources.Load<GameObject>("Hero").GetComponent<CharModel>();
        hero.teamColors = new Color[3];
        hero.cursor.AddComponent<SpriteRenderer>();
        // The order of this array is the order the hero's view sees the animation names in.
        hero.GetComponent<CharView>().Set("weaponsNameAnimation", new[] { "Shoot", "Pistol", "LightGun", "Shotgun", "Rifle", "SubMachine", "MachineGun", "Bazooka" });
        // The name "Zombie" is the one the wave below spawns, and its 10 hp is what the hero's
        // pistol has to take away.
        Zombies.Register("Zombie", 10);
        var pistol = Resources.Load<GameObject>("Weapon_Skins/Pistol/Gameplay/Pistol_Classic");
        // The shotgun skin resource is a copy of the pistol skin, so the Shotgun_Classic path
        // loads a real prefab.
        EngineLoop.RegisterResource("Weapon_Skins/Shotgun/Gameplay/Shotgun_Classic", Object.Instantiate(pistol));
        // Only the object BuildLevel returns is destroyed; the HUD it built stays in the scene and
        // is found next.
        Object.Destroy(HeroControlTests.BuildLevel(100).gameObject);

        var root = Object.FindObjectOfType<HudManager>().gameObject;
        Fill(root.GetComponent<HudManager>());
        Scene.Object("BOTStartPoint");
        Fill(root.AddComponent<CoinManager>());
        // The 2 s delay is shorter than the 3 s the first test runs after the final death, so the
        // game-over work has finished before the balance is checked.
        var timer = Fill(root.AddComponent<SurvivalTimer>()).Also(t => t.delayPopUpGameOver = 2f);
        var events = Fill(root.AddComponent<SurvivalEvent>());
        // The first test expects three stars times multiplyReward, 3 × 50 = 150 coins, added to
        // the balance after the final game over.
        var mode = root.AddComponent<SurvivalMode>().Also(m => { m.tickNextShop = 1; m.tickNextEvent = 99; m.multiplyReward = 50; });
        var shop = Fill(root.AddComponent<SurvivalShop>());
        // Five price texts, one for each shop slot; the first test expects index 4 to read "coins
        // 50".
        shop.priceText = Enumerable.Range(0, 5).Select(i => Scene.Ui<Text>("Price" + i, root)).ToArray();
        // Taps.Tap looks these buttons up by name under root, so the names here are the ones the
        // tests tap.
        shop.buttomsShop = new[] { Taps.Bind("BuyWeapon", root, shop.ButtonShopWeapon), Taps.Bind("BuyBot", root, shop.ButtonShopBot),
            Taps.Bind("BuyUltimate", root, shop.ButtonShopUltimate), Taps.Bind("BuyHealth", root, shop.ButtonShopHealth), Taps.Bind("Video", root, shop.ButtonVideo) };
        shop.imageReference = new[] { Scene.Ui<Image>("WeaponImage", root), Scene.Ui<Image>("BotImage", root) };
        shop.imageWeapons = new Sprite[2];
        shop.imageHeroes = new Sprite[1];
        shop.spritesUltimate = new Sprite[4];
        // Pistol costs 0 and Shotgun 30: the 50 coins from the video buy the shotgun and leave 20,
        // as the first test asserts.
        shop.weaponsStats = new[] { Gun("Pistol", 0), Gun("Shotgun", 30) };
        shop.weaponsNames = new[] { "Pistol", "Shotgun" };
        shop.weaponOrder = new[] { new WeaponOrder { weaponChange = WEAPONCHANGE.ONEWEAPON, whichWeapon = new[] { 1, 1 }, chanceWeapon = new[] { 100 } } };
        shop.heroesNames = new[] { "Mike_Classic" };
        shop.coinReward = 50;
        shop.valorBuyUltimate = shop.valorBuyHealth = 100;
        var waves = Fill(root.AddComponent<WaveUI>());
        waves.survivalShop = shop; waves.survivorTimer = timer; waves.survivalEvent = events; waves.survivalMode = mode;
        waves.starsImageHud1 = Enumerable.Range(0, 3).Select(i => Scene.Ui<Image>("Star" + i, root)).ToArray();
        waves.starsImageHud2 = Enumerable.Range(0, 3).Select(i => Scene.Ui<Image>("Star2" + i, root)).ToArray();
        waves.colorStars = new[] { Color.gray, Color.yellow };
        Taps.Bind("Revive", root, mode.ButtonRestartGame);

        Scene.Object("Spawn").AddComponent<DetectSpawn>().transform.position = new Vector3(0f, 0f, 8f);
        var spawner = Scene.Object("WaveSpawner", null, false).AddComponent<WaveSpawner>();
        spawner.spawnsPoints = new System.Collections.Generic.List<Transform>();
        // One wave holding one zombie, which is why the HUD counter starts at "1/1".
        spawner.waves = new[] { new Wave { enemies = new[] { "Zombie" }, xxxStars = 30f, xxStars = 60f } };
        spawner.enemyStats = new EnemyStats[0];
        spawner.trapPrefab = Scene.Object("Trap", null, false);
        Scene.Activate(spawner.gameObject);
        return null;
    }

    // Survival started: the hero shoots the first wave's zombie and the shop opens.
    internal static HudManager ToTheShop()
    {
        var hud = HeroControlTests.StartLevel(out _, level: BuildSurvival);
        var waves = hud.GetComponent<WaveUI>();
        Assert.Equal("1/1", waves.zombieNumberText.text);
        // The hero aims and shoots forward toward the spawn point at z 8 until the shop panel
        // shows, or the 900 limit runs out.
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => waves.panelNextWaveShop.activeSelf, 900));
        // Letting go of the stick stops the shooting, so the later steps of each test start from a
        // hero that isn't firing.
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 0f);
        return hud;
    }

    [Fact]
    public void AWaveClearedTheShopSellsAWeaponForCoinsAReviveNeedsAnAdAndTheSecondDeathPaysTheStars()
    {
        // These stored bests are expected to be shown unchanged after this run.
        PlayerPrefs.SetInt("BestStar", 5);
        PlayerPrefs.SetInt("BestWave", 9);
        var hud = ToTheShop();
        var waves = hud.GetComponent<WaveUI>();
        var shop = hud.GetComponent<SurvivalShop>();
        Assert.Equal("0/1", waves.zombieNumberText.text);
        Assert.Equal("3", waves.rankingText1.text);
        Assert.Equal("Shotgun", shop.textNameWeapon.text);
        Assert.Equal("coins 50", shop.priceText[4].text);

        // With 0 coins the first purchase leaves the pistol equipped.
        Taps.Tap(hud, "BuyWeapon");
        Assert.Equal("Pistol", hud.charModel.weapon.weaponData.WeaponName);
        // The video pays 50 coins only while an ad is ready.
        RewardBasedVideoAd.Instance.MakeReady();
        Taps.Tap(hud, "Video");
        Assert.Equal("50", shop.textCoinShop.text);
        Taps.Tap(hud, "BuyWeapon");
        EngineLoop.RunFor(0.5f);
        Assert.Equal("Shotgun", hud.charModel.weapon.weaponData.WeaponName);
        Assert.Equal("20", shop.textCoinShop.text);

        long before = MenuScene.Balance("COIN");
        // 150 damage is more than the 100 hp, so the hero dies and the revive screen opens.
        hud.charModel.health.Damage(150);
        Assert.True(hud.faliedScreen.activeSelf);
        // With no ad ready the revive does nothing and hp stays 0; once an ad is ready, the same
        // tap restores the full 100.
        Taps.Tap(hud, "Revive");
        EngineLoop.RunFor(1f);
        Assert.Equal(0, hud.charModel.health.hp);
        RewardBasedVideoAd.Instance.MakeReady();
        Taps.Tap(hud, "Revive");
        Assert.Equal(100, hud.charModel.health.hp);
        Assert.False(hud.faliedScreen.activeSelf);
        Assert.True(hud.charControler.activeChar);

        // The second death opens the final game-over panel instead of the revive screen.
        hud.charModel.health.Damage(150);
        Assert.True(hud.panelFinalGameOver.activeSelf);
        EngineLoop.RunFor(3f);
        Assert.Equal(before + 3 * 50, MenuScene.Balance("COIN"));
        Assert.Equal("5", waves.textBestStar.text);
        Assert.Equal("9", waves.textBestWave.text);
    }

    // The boss event drawn twice gets the same pooled boss back; each kill pays the event's reward once.
    [Fact]
    public void ABossEventDrawnAgainPaysOncePerKillOfTheReusedBoss()
    {
        var hud = HeroControlTests.StartLevel(out _, build: () => Zombies.Register("FatZombieBoss", 10), level: BuildSurvival);
        var events = hud.GetComponent<SurvivalEvent>().Also(e => { e.rewardEvent = 40; e.rouletteAnimator = e.gameObject.AddComponent<Animator>(); e.rouletteAnimations = new string[6]; });
        var coins = hud.GetComponent<CoinManager>();
        // Searches seeds 0 to 98 for the first one whose first Random.Range(0, 6) draw is 1;
        // seeding with it before each SetEvent makes both rounds draw that same index.
        int bossSeed = Enumerable.Range(0, 99).First(s => { Random.InitState(s); return Random.Range(0, 6) == 1; });
        Transform first = null;
        for (int round = 1; round <= 2; round++)
        {
            int before = coins.currentCoin;
            Random.InitState(bossSeed);
            events.SetEvent();
            EngineLoop.RunFor(4.5f);
            var boss = Object.FindObjectsOfType<StateControlEnemy>().Single(z => z.zombieName == "FatZombieBoss").transform;
            // In the first round, first is null and the boss is compared with itself; in the
            // second round, the spawned boss must be the same pooled Transform.
            Assert.Same(first ?? boss, boss);
            first = boss;
            // 10 damage equals the boss's registered 10 hp, so one hit kills it.
            boss.GetComponent<Health>().Damage(10);
            EngineLoop.RunFor(3f);
            Assert.Equal(before + 40, coins.currentCoin);
            // Despawning returns the boss to the pool so that the second round's event can reuse
            // it.
            Ez.Pooly.Pooly.Despawn(boss);
        }
    }
}
