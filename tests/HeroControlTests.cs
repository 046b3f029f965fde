/*
 * Builds an offline level from code and checks the hero's moving, shooting, reloading, critical
 * hits, death, melee, dash, knockback, footprints and two-finger touch. StartLevel chains the
 * pieces: StartToMainMenu runs the start through to the menu, and RegisterAssets makes the prefabs
 * loadable. The registered Level scene then runs BuildLevel, or a mode's own builder. Other test
 * classes reuse StartLevel, StartToMainMenu, HeroPrefab and Pad. Input comes from the Rewired
 * player that Pad returns, whose axes stay set until changed, so a held aim keeps firing through
 * later waits.
 */
using System.Linq;
using GameSparks.Server;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HeroControlTests : EngineTest, System.IDisposable
{
    // An exception in the game's code fails the test instead of only being logged.
    public HeroControlTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    // A signed-in player opens an offline level: the HUD, the spawner with the hero prefab and a zombie 8 m ahead.
    // Returns the HUD once the countdown has ended and the hero has control. A mode passes its own level builder;
    // build adds a job's own objects to the level.
    internal static HudManager StartLevel(out Health zombie, int zombieHp = 100, System.Action build = null, System.Func<Health> level = null)
    {
        // A fixed seed, so random rolls such as critical hits come out the same on each run.
        Random.InitState(1);
        StartToMainMenu();

        // Registered before the level loads, because the spawner takes the Hero prefab from the
        // resources when the scene is built.
        RegisterAssets();
        Health target = null;
        // target is captured and set only when the scene loads; build runs after the level, so it
        // can change the level's objects or the registered prefabs.
        EngineLoop.RegisterScene("Level", () => { target = level != null ? level() : BuildLevel(zombieHp); build?.Invoke(); });
        SceneManager.LoadScene("Level");
        // One frame lets the load build the scene before the HUD is looked up.
        EngineLoop.Frame();
        var hud = Object.FindObjectOfType<HudManager>();
        // Waits out the countdown: only then does the HUD have its hero model and the controls
        // turn on.
        Assert.True(EngineLoop.RunUntil(() => hud.charModel != null && hud.charControler.activeChar, 600));
        zombie = target;
        return hud;
    }

    // A returning player with the terms accepted and the tutorial done: the start runs through to MainMenu.
    internal static void StartToMainMenu()
    {
        PlayerPrefs.SetInt("Terms", 1);
        // The server holds the tutorial flag as the string "true".
        GameServer.Set("players.P0001.scriptData.tutorialCompleted", "true");
        LoadingScene.Register();
        SceneManager.LoadScene(LoadingScene.Name);
        EngineLoop.Frame();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 3000));
    }

    /// <summary>addToHud adds what a level's HUD has beyond these parts before the HUD wakes.</summary>
    internal static Health BuildLevel(int zombieHp, System.Action<GameObject> addToHud = null)
    {
        BuildHud(addToHud);
        // Switched on only after its hero and position are set.
        var spawn = Scene.Object("SpawnOffline", null, false).AddComponent<SpawnOffline>();
        spawn.hero = Resources.Load<GameObject>("Hero").transform;
        spawn.position = Scene.Object("Position").transform;
        Scene.Activate(spawn.gameObject);

        // Placed 8 m along +z, where forward movement and a positive aim axis point in these
        // tests.
        var zombie = Scene.Object("Zombie", null, false).Also(z => z.tag = "Zombie");
        zombie.transform.position = new Vector3(0f, 0f, 8f);
        zombie.AddComponent<PhotonView>();
        // maxHP comes from the caller, 100 by default; each pistol hit takes 10 in these tests.
        var health = zombie.AddComponent<Health>().Also(h => h.maxHP = zombieHp);
        zombie.AddComponent<SphereCollider>().isTrigger = true;
        // A trigger collider plus BulletDetect on team 1 as a normal zombie, so the hero's bullets
        // register hits.
        zombie.AddComponent<BulletDetect>().Also(d => { d.myTeam = 1; d.zombies = new WichZombie { zombieNormal = true }; });
        Scene.Ui<DamageText>("DamageText", zombie).Set("health", health);
        // Its AI (job 21) stays off: only the health that a melee hit reaches.
        zombie.AddComponent<EnemySoundControl>();
        // Disabled, with empty states and waypoints, so the zombie stays at the spot the tests aim
        // at.
        zombie.AddComponent<StateControlEnemy>().Also(s => { s.enabled = false; s.states = new StatesEnemy[0]; s.wayPointList = new System.Collections.Generic.List<Transform>(); });
        Scene.Activate(zombie);
        return health;
    }

    /// <summary>The camera and the HUD with its countdown, weapon and special parts.</summary>
    internal static HudManager BuildHud(System.Action<GameObject> addToHud = null)
    {
        // Tagged MainCamera, with a PointView child.
        var camera = Scene.Object("Main Camera").Also(c => c.tag = "MainCamera");
        camera.AddComponent<Camera>();
        Scene.Object("PointView", camera);

        var root = Scene.Object("HUD", null, false);
        var hud = root.AddComponent<HudManager>();
        var start = root.AddComponent<StartUI>();
        var weaponUI = root.AddComponent<WeaponUI>();
        var special = root.AddComponent<SpecialUI>();
        // Empty icon lists, so icon changes have nothing to swap.
        hud.iconSpecial = Scene.Ui<IconChanger>("IconSpecial", root).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        hud.iconTurret = Scene.Ui<IconChanger>("IconTurret", root).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        special.buttonSpecial = Scene.Ui<Button>("Special", root);
        special.buttonSpecialReload = Scene.Ui<Image>("SpecialReload", root);
        special.reloadDashFeedback = Scene.Ui<Image>("DashReload", root);
        // Binds the Dash child to ButtonDash, which Taps.Tap presses in the dash test.
        Taps.Bind("Dash", root, special.ButtonDash);
        start.soundScene = root.AddComponent<SoundScene>();
        start.timeScreen = Scene.Object("TimeScreen", root, false);
        start.fakeLoading = Scene.Object("FakeLoading", root);
        start.spriteImage = Scene.Ui<Image>("Count", root);
        start.textBase = Scene.Object("TextBase", root, false);
        weaponUI.ammo = Scene.Ui<Text>("Ammo", root);
        weaponUI.ammoUI = Scene.Object("AmmoUI", root);
        weaponUI.iconReload = Scene.Object("IconReload", root, false);
        weaponUI.animatButtonReload = Scene.Ui<Animator>("ReloadButton", root);
        // Runs before Activate, so the extra parts already exist when the HUD wakes.
        if (addToHud != null) addToHud(root);
        Scene.Activate(root);
        return hud;
    }

    // The prefabs and assets the level loads: the hero, its body and skin, its pistol's model and bullet, the damage text.
    internal static void RegisterAssets()
    {
        EngineLoop.RegisterResource("Hero", HeroPrefab("Hero"));
        RegisterBodyAndWeapon();
    }

    /// <summary>The hero prefab's parts: model, health, controls, view, pistol and melee.</summary>
    internal static GameObject HeroPrefab(string name)
    {
        var hero = Scene.Object(name, null, false);
        var model = hero.AddComponent<CharModel>();
        model.photonView = hero.AddComponent<PhotonView>();
        // 100 hp; the death tests deal 150 to bring it to 0.
        model.health = hero.AddComponent<Health>().Also(h => h.maxHP = 100);
        model.moveSpeed = 5f;
        model.wormsList = new System.Collections.Generic.List<WormControl>();
        model.aSource = hero.AddComponent<AudioSource>();
        model.cursor = Scene.Object("Cursor", hero);
        model.hpBar = Scene.Object("HpBar", hero);
        model.characterHealthBar = Scene.Ui<CharacterHealthBar>("HealthBar", hero).Also(b => b.gameObject.AddComponent<Canvas>());
        model.characterHealthBar._liveBar = Scene.Ui<Image>("Live", model.characterHealthBar.gameObject);
        model.textureChange = hero.AddComponent<TextureChange>();
        model.buffController = hero.AddComponent<BuffControl>();
        hero.AddComponent<KnockbackAction>().charModel = model;
        hero.AddComponent<NavMeshAgent>();
        // The animation names the view uses for shooting and for being hit.
        var view = hero.AddComponent<CharView>().Set("weaponsNameAnimation", new[] { "Shoot" }).Set("damageNameAnimation", new[] { "Hit" });
        view.shadow = Scene.Object("Shadow", hero);
        view.uiReload = Scene.Object("UiReload", hero, false);
        view.reloadFeedback = Scene.Ui<Image>("ReloadFeedback", view.uiReload);
        hero.AddComponent<CharControler>();
        var physics = Scene.Ui<CharPhysics>("Physics", hero);
        // A trigger sphere on MeleeReach feeds CharPhysics, whose melee and knockback lists the
        // tests read.
        Scene.Ui<CharDetect>("MeleeReach", hero).Also(d => d.charPhysics = physics).gameObject.AddComponent<SphereCollider>().isTrigger = true;
        var data = hero.AddComponent<WeaponData>();
        // The weapon shares the model's audio source.
        model.weapon = hero.AddComponent<Weapon>().Also(w => { w.weaponData = data; w.shooter = model; w.aSource = model.aSource; });
        model.weapon.Muzzle = Scene.Object("Muzzle", hero).transform;
        model.melee = hero.AddComponent<MeleeWeapon>().Also(m => m.attackerModel = model);
        // attackDelay 0.5: the melee test waits that long after a swing before the gun returns.
        model.melee.weaponData = hero.AddComponent<MeleeData>().Also(m => { m.id = "5ac7af81023aeb73f8bab4b2"; m.impact = 2; m.attackDelay = 0.5f; });
        return hero;
    }

    static void RegisterBodyAndWeapon()
    {

        // The body has a right-hand pivot and a back pivot; the melee test checks the bat moving
        // between them.
        var body = Scene.Object("Ranger", null, false);
        body.AddComponent<Animator>();
        var custom = body.AddComponent<CharCustomization>();
        custom.aimIk = Scene.Ui<AimIK>("AimIK", body).Also(a => a.target = Scene.Object("AimTarget", body).transform);
        custom.rightHandPivot = Scene.Object("RightHand", body).transform;
        custom.backMeleePivot = Scene.Object("Back", body).transform;
        custom.weaponMelee = Scene.Object("Bat", custom.backMeleePivot.gameObject);
        custom.skinnedMesh = body.AddComponent<SkinnedMeshRenderer>();
        custom.meshBat = body.AddComponent<MeshRenderer>();
        custom.footSmoke = Scene.Ui<FootSmoke>("FootSmoke", body);
        custom.wormPoints = new Transform[0];
        // Seven condition effects, all built switched off.
        custom.conditionFXs = Enumerable.Range(0, 7).Select(i => Scene.Object("Condition" + i, body, false)).ToArray();
        EngineLoop.RegisterResource("Ranger", body);
        EngineLoop.RegisterResource("Ranger/Ranger_Classic_Mesh", Scene.Object("Mesh", null, false).AddComponent<MeshFilter>());

        var gun = Scene.Object("Pistol", null, false).AddComponent<WeaponVisual>();
        gun.muzzlePoint = Scene.Object("MuzzlePoint", gun.gameObject).transform;
        gun.muzzleSheelPoint = Scene.Object("ShellPoint", gun.gameObject).transform;
        gun.meshGun = gun.gameObject.AddComponent<MeshRenderer>();
        gun.materialGun = new Material();
        EngineLoop.RegisterResource("Weapon_Skins/Pistol/Gameplay/Pistol_Classic", gun.gameObject);

        var bullet = Scene.Object("Bullet", null, false);
        bullet.AddComponent<SphereCollider>().Also(c => { c.isTrigger = true; c.radius = 0.1f; });
        bullet.AddComponent<BulletManager>().flashPrefab = Scene.Object("Flash", bullet, false);
        // A small trigger sphere registered as Bullet_Pistol; the shooting test waits for its
        // BulletManager to appear.
        EngineLoop.RegisterResource("Bullet_Pistol", bullet);

        var text = Scene.Object("TextDamage", null, false);
        text.AddComponent<DamageTextManager>().damageText = text.AddComponent<TextMeshPro>();
        // The damage number is pooled rather than loaded, so it is registered with Pooly.
        Ez.Pooly.Pooly.Register("TextDamage", text);
    }

    /// <summary>
    /// Player 0's axes, once set here, stay until set again.
    /// </summary>
    internal static Player Pad() { return ReInput.players.GetPlayer(0); }

    [Fact]
    public void AfterTheCountdownTheHeroMovesFiresHitsTheZombieAndReloads()
    {
        var hud = StartLevel(out var zombie);
        var hero = hud.charModel;
        Vector3 before = hero.transform.position;

        // Half a second of full forward input, then one frame at rest, must move the hero 1.5 to 2
        // m along +z.
        Pad().SetAxis(CharControler.MoveVertical, 1f);
        EngineLoop.RunFor(0.5f);
        Pad().SetAxis(CharControler.MoveVertical, 0f);
        EngineLoop.Frame();
        Assert.InRange(hero.transform.position.z - before.z, 1.5f, 2f);

        Pad().SetAxis(CharControler.AimVertical, 1f);
        // A bullet exists while the zombie is still at 100, so the hit comes after the bullet's
        // travel.
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<BulletManager>() != null, 60));
        Assert.Equal(100, zombie.hp);
        Assert.True(EngineLoop.RunUntil(() => zombie.hp < 100, 60));
        Assert.Equal(90, zombie.hp);
        // Held fire empties the magazine; the reload starts at 0 and ends with 12 rounds and the
        // ammo text "12".
        Assert.True(EngineLoop.RunUntil(() => hero.weapon.reloading, 600));
        Assert.Equal(0, hero.weapon.bullets_in_mag);
        Assert.True(EngineLoop.RunUntil(() => !hero.weapon.reloading, 120));
        Assert.Equal(12, hero.weapon.bullets_in_mag);
        Assert.Equal("12", hud.GetComponent<WeaponUI>().ammo.text);
    }

    [Fact]
    public void ACriticalShotDealsHalfAgainAndItsNumberShowsAsCritical()
    {
        // A 100 critical chance on weapon 0 makes the first hit critical: 10 × 1.5 = 15, so 100
        // becomes 85 and the text reads "15!".
        GameServer.Set("metadata.Weapon.0.critical_chance", 100);
        StartLevel(out var zombie);

        Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => zombie.hp < 100, 120));
        Assert.Equal(85, zombie.hp);
        var text = Object.FindObjectOfType<DamageTextManager>();
        Assert.Equal("15!", text.damageText.text);
        Assert.Equal(text.criticalColor, text.damageText.color);
    }

    [Fact]
    public void AtZeroHealthTheShotZombieDiesByTheHeroAndTheKilledHeroLosesControl()
    {
        // With 10 hp, one shot kills, and onDeathHealth reports the hero as shooter with staged
        // false.
        var hud = StartLevel(out var zombie, zombieHp: 10);
        var hero = hud.charModel;
        CharModel killer = null;
        bool staged = true, failed = false;
        zombie.onDeathHealth += (health, shooter, isStaged) => { killer = shooter; staged = isStaged; };
        hud.gameFalied += () => failed = true;

        Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => killer != null, 120));
        Assert.Equal(0, zombie.hp);
        Assert.Same(hero, killer);
        Assert.False(staged);

        // Aim is still held, so the unchanged bullet count shows the dead hero stops firing; the
        // forward input shows it no longer moves.
        hero.health.Damage(150);
        Vector3 at = hero.transform.position;
        int bullets = hero.weapon.bullets_in_mag;
        Pad().SetAxis(CharControler.MoveVertical, 1f);
        EngineLoop.RunFor(1f);
        Assert.Equal(0, hero.health.hp);
        Assert.True(failed);
        Assert.False(hero.CharControler.activeChar);
        Assert.True(hero.CharView.animaChar.GetBool("Death"));
        Assert.NotEqual("Hit", hero.CharView.animaChar.currentState);
        Assert.Equal(at, hero.transform.position);
        Assert.Equal(bullets, hero.weapon.bullets_in_mag);
    }

    [Fact]
    public void AnEmptyMagazineReloadsByItselfAndHoldsFireUntilItIsFull()
    {
        var hud = StartLevel(out _);
        var weapon = hud.charModel.weapon;
        var ui = hud.GetComponent<WeaponUI>();
        int shots = 0;
        weapon.onShootFired += () => shots++;

        Pad().SetAxis(CharControler.AimVertical, 1f);
        // 12 shots empty the magazine; the UI shows 0 and the reload icon and hides the ammo
        // readout.
        Assert.True(EngineLoop.RunUntil(() => weapon.reloading, 600));
        Assert.Equal(12, shots);
        Assert.Equal("0", ui.ammo.text);
        Assert.True(ui.iconReload.activeSelf);
        Assert.False(ui.ammoUI.activeSelf);

        // After one more second it is still reloading, and no shot has been fired.
        EngineLoop.RunFor(1f);
        Assert.True(weapon.reloading);
        Assert.Equal(12, shots);
        Assert.True(EngineLoop.RunUntil(() => !weapon.reloading, 30));
        Assert.Equal(12, weapon.bullets_in_mag);
        Assert.False(ui.iconReload.activeSelf);
        Assert.True(ui.ammoUI.activeSelf);
        // Aim is still held, so the 13th shot follows once the magazine is full.
        Assert.True(EngineLoop.RunUntil(() => shots == 13, 30));
    }

    [Fact]
    public void AMeleeTapSwingsOnceHitsTheZombieInReachAndGivesTheGunBack()
    {
        var hud = StartLevel(out var zombie);
        var hero = hud.charModel;
        var view = hero.CharView;
        var ui = hud.GetComponent<WeaponUI>();
        int shots = 0;
        hero.weapon.onShootFired += () => shots++;

        Pad().SetAxis(CharControler.MoveVertical, 1f);
        // Walks forward until the zombie is in melee reach, then stops.
        Assert.True(EngineLoop.RunUntil(() => hero.CharControler.charPhysics.stateControlEnemyMelee.Count > 0, 300));
        Pad().SetAxis(CharControler.MoveVertical, 0f);
        EngineLoop.Frame();

        // Two taps 0.2 s apart make one swing: 100 to 80, the gun hidden, the bat in the right
        // hand, melee animation 1.
        ui.ButtonMelee();
        EngineLoop.RunFor(0.2f);
        ui.ButtonMelee();
        Assert.Equal(80, zombie.hp);
        Assert.False(view.weaponAppearence.activeSelf);
        Assert.Same(view.charCustomization.rightHandPivot, view.meleeAppearence.transform.parent);
        Assert.Equal(1, view.animaChar.GetInteger("WhichMelee"));

        // After the 0.5 s attack delay, the gun and bat are back, and a new tap swings animation 2
        // for another 20, down to 60.
        EngineLoop.RunFor(0.5f);
        Assert.True(view.weaponAppearence.activeSelf);
        Assert.Same(view.charCustomization.backMeleePivot, view.meleeAppearence.transform.parent);
        Assert.Equal(1f, view.animaChar.GetLayerWeight(1));
        ui.ButtonMelee();
        Assert.Equal(60, zombie.hp);
        Assert.Equal(2, view.animaChar.GetInteger("WhichMelee"));

        EngineLoop.RunFor(0.7f);
        Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => shots == 1, 60));
    }

    [Fact]
    public void ADashTapPushesTheHeroBackFromItsFacingAndASecondWaitsForTheReload()
    {
        // addForceDash is set on the registered Hero prefab in build, after the level is built.
        var hud = StartLevel(out _, build: () => Resources.Load<KnockbackAction>("Hero").addForceDash = 0.1f);
        var hero = hud.charModel.transform;
        var reload = hud.specialUI.reloadDashFeedback;
        float z = hero.position.z;

        // The hero faces +z, so the dash moves it 1.7 to 1.9 m toward -z.
        Taps.Tap(hud, "Dash");
        EngineLoop.RunFor(0.5f);
        Assert.InRange(z - hero.position.z, 1.7f, 1.9f);

        z = hero.position.z;
        // A tap during the reload moves nothing; after 0.5 s the reload fill is at 0.2 to 0.3.
        Taps.Tap(hud, "Dash");
        EngineLoop.RunFor(0.5f);
        Assert.Equal(z, hero.position.z);
        Assert.InRange(reload.fillAmount, 0.2f, 0.3f);

        // Once canDash reads false the fill is full, up to 1.03, and a third tap dashes the same
        // distance.
        Assert.True(EngineLoop.RunUntil(() => !hud.charModel.canDash, 300));
        Assert.InRange(reload.fillAmount, 1f, 1.03f);
        Taps.Tap(hud, "Dash");
        EngineLoop.RunFor(0.5f);
        Assert.InRange(z - hero.position.z, 1.7f, 1.9f);
    }

    [Fact]
    public void KnockbackHitsInARowPushTheHeroAlikeAndMeleeSetShowsTheBat()
    {
        var hud = StartLevel(out _, build: () =>
        {
            Resources.Load<KnockbackAction>("Hero").addForce = 0.2f;
            Scene.Object("MeleeSet").AddComponent<Melee_Set>();
        });
        var hero = hud.charModel.transform;
        var knock = hero.GetComponent<KnockbackAction>();
        // Three hits in a row, 0.5 s apart, each push the hero 1.6 to 1.8 m back, so repeated hits
        // neither grow nor shrink.
        for (int i = 0; i < 3; i++)
        {
            float z = hero.position.z;
            knock.KnockBackDamage();
            EngineLoop.RunFor(0.5f);
            Assert.InRange(z - hero.position.z, 1.6f, 1.8f);
        }

        var view = hud.charModel.CharView;
        Object.FindObjectOfType<Melee_Set>().SetMelee();
        Assert.False(view.weaponAppearence.activeSelf);
        Assert.True(view.meleeAppearence.activeSelf);
    }

    [Fact]
    public void APlayerThatLeavesTheMeleeReachIsNoLongerKnockedBack()
    {
        var hud = StartLevel(out _);
        var physics = hud.charModel.CharControler.charPhysics;
        // A Player-tagged object with a knockback 0.5 m ahead is in melee reach and enters the
        // physics list after one frame.
        var other = Scene.Object("OtherPlayer").Also(o => o.tag = "Player");
        other.transform.position = new Vector3(0f, 0f, 0.5f);
        other.AddComponent<SphereCollider>().radius = 0.5f;
        other.AddComponent<KnockbackAction>();
        EngineLoop.Frame();
        Assert.Contains(other.GetComponent<KnockbackAction>(), physics.knockbackAction);

        // Moved 20 m away, it leaves the list on the next frame and the melee target is cleared.
        other.transform.position = new Vector3(0f, 0f, 20f);
        EngineLoop.Frame();
        Assert.Empty(physics.knockbackAction);
        Assert.Null(physics.meleeTarget);
    }

    [Fact]
    public void AFootprintFadesOutAndStaysClear()
    {
        var print = Scene.Object("FootPrintObj", null, false).AddComponent<FadeFootPrint>();
        print.sprite = print.gameObject.AddComponent<SpriteRenderer>();
        print.startAlpha = 255;
        print.velocityAlpha = 10;
        Ez.Pooly.Pooly.Register("FootPrintObj", print.gameObject);
        // Spawned through the pool with start alpha 255 and fade rate 10.
        var sprite = Ez.Pooly.Pooly.Spawn("FootPrintObj", Vector3.zero, Quaternion.identity).GetComponent<SpriteRenderer>();
        EngineLoop.RunFor(0.5f);
        // Fully clear after half a second and still clear after another, so the fade does not wrap
        // around.
        Assert.Equal(0f, sprite.color.a);
        EngineLoop.RunFor(0.5f);
        Assert.Equal(0f, sprite.color.a);
    }

    [Fact]
    public void AFingerEndingOutsideBothTouchControlsLeavesTheHeldOneWhereItsFingerIs()
    {
        Scene.Object("Main Camera").Also(c => c.tag = "MainCamera").AddComponent<Camera>();
        // Two controls, each with backToStart on and linked to the other, with dead-zone bounds
        // set through Set.
        var left = Scene.Object("Move", null, false).AddComponent<TeleportToTouch>().Also(t => t.backToStart = true);
        var right = Scene.Object("Aim", null, false).AddComponent<TeleportToTouch>().Also(t => t.backToStart = true);
        left.Set("xMaxDeadZone", 0.5f).Set("yMaxDeadZone", 1f).teleportToTouchOther = right;
        right.Set("xMinDeadZone", 0.5f).Set("xMaxDeadZone", 1f).Set("yMaxDeadZone", 0.5f).teleportToTouchOther = left;
        Scene.Activate(left.gameObject);
        Scene.Activate(right.gameObject);
        EngineLoop.RunFor(0.6f);

        Touch Finger(int id, float x, float y, TouchPhase phase) { return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase }; }
        // Each step sets the touches, then calls OnMouseOver on both controls, left first.
        Input.touchList = new[] { Finger(0, 300f, 300f, TouchPhase.Began) };
        left.OnMouseOver();
        right.OnMouseOver();
        // Finger 0 holds on the left control while finger 1 begins and then ends.
        Input.touchList = new[] { Finger(0, 300f, 300f, TouchPhase.Stationary), Finger(1, 1000f, 600f, TouchPhase.Began) };
        left.OnMouseOver();
        right.OnMouseOver();
        Input.touchList = new[] { Finger(0, 300f, 300f, TouchPhase.Stationary), Finger(1, 1000f, 600f, TouchPhase.Ended) };
        left.OnMouseOver();
        right.OnMouseOver();
        // The left control still follows finger 0 and stays at that finger's position.
        Assert.Equal(0, left.touchIndex);
        Assert.Equal(new Vector3(300f, 300f, 0f), left.transform.position);
    }
}
