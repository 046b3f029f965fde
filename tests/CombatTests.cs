/*
 * Drives the hero level that HeroControlTests starts through combat cases: damage display,
 * specials and ultimates, buffs and buff zones, traps and drops, pooled zombies and their shared
 * state assets, enemy bots, online spawners, turrets and grenades. Level wraps StartLevel and
 * hands over a build callback that edits the loaded prefabs and the scene before play. Prefab
 * registers a component's object as a loadable resource, and DroppedTurret, Walker and EnemyBot
 * build the larger pieces that several tests share. Each test then advances time with EngineLoop
 * frames and asserts on hit points, speeds, states and pool reuse.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 18-23 in the offline level that HeroControlTests builds, with what each job adds to it.
public class CombatTests : EngineTest, System.IDisposable
{
    public CombatTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    // The level with the hero as the scene's prefab has it (tagged Player, with a body) and a shaking camera.
    internal static HudManager Level(out Health zombie, System.Action build = null)
    {
        // The 100 passed here matches the returned zombie's hit points that tests read before any
        // hit.
        return HeroControlTests.StartLevel(out zombie, 100, () =>
        {
            var hero = Resources.Load<GameObject>("Hero");
            hero.tag = "Player";
            hero.AddComponent<SphereCollider>().radius = 0.5f;
            hero.GetComponent<BuffControl>().charModel = hero.GetComponent<CharModel>();
            GameObject.Find("Main Camera").AddComponent<CamShakeSimple>();
            // The caller's build runs last, after the shared hero and camera edits, so it can add
            // to or override them.
            build?.Invoke();
        });
    }

    // A prefab the level references: built inactive, then made an asset.
    internal static T Prefab<T>(string name, System.Action<T> set = null) where T : Component
    {
        var c = Scene.Object(name, null, false).AddComponent<T>();
        // set runs before registration, so every later load of the resource sees the fields it
        // fills.
        set?.Invoke(c);
        EngineLoop.RegisterResource(name, c.gameObject);
        return c;
    }

    // The weapon's special: a buff that drops this turret at the hero (the turret's own parts added by set).
    static void DroppedTurret(System.Action<Turret> set)
    {
        // Turret health is 50, the amount the heal-turret test deals to break it.
        var turret = Prefab<Turret>("Turret", t =>
        {
            t.gameObject.AddComponent<PhotonView>();
            t.gameObject.AddComponent<Health>().maxHP = 50;
            t.gameObject.AddComponent<Ez.Pooly.PoolySpawner>();
            t.m_rigidbody = t.gameObject.AddComponent<Rigidbody>();
            t.capsuleAnimator = t.gameObject.AddComponent<Animator>();
            t.capsule = Scene.Object("Capsule", t.gameObject);
            t.openCapsuleHeight = 1f;
            set(t);
        });
        // The classic pistol's special becomes a buff with ID 2 that creates the turret. The tests
        // cast it with the ultimate button and then find a Turret, and the 30 s duration keeps the
        // buff alive through their checks.
        Resources.Load<GameObject>("Weapon_Skins/Pistol/Gameplay/Pistol_Classic").GetComponent<WeaponVisual>().special =
            Prefab<BuffCreateObject>("TurretDrop", b => { b.ID = 2; b.duration = 30f; b.heightModifier = 0f; b.objectToInstantiate = turret.gameObject; });
    }

    // The HUD's special and ultimate buttons, bound as the scene binds them.
    static SpecialUI Buttons()
    {
        // Without these listeners, clicks on the buttons would invoke nothing. The ultimate button
        // starts non-interactable, so the drone test can wait for the charge to enable it.
        var ui = Object.FindObjectOfType<SpecialUI>();
        ui.buttonSpecial.onClick.AddListener(ui.InokeSpecial);
        ui.buttonUltimate = Scene.Ui<Button>("Ultimate", ui.gameObject).Also(b => b.interactable = false);
        ui.buttonUltimate.onClick.AddListener(ui.InokeUltimate);
        ui.buttonUltimateReload = Scene.Ui<Image>("UltimateReload", ui.gameObject);
        return ui;
    }

    static CharStatsModifiers[] Plus(CharStatsModifiers.CharStatsType stat, float value)
    {
        // Builds one additive stat modifier. MOVESPEED 2, for example, takes the hero's base speed
        // of 5 to 7.
        return new[] { new CharStatsModifiers { charStat = stat, valueIncrease = value } };
    }

    [Fact]
    public void HitsShowTheirNumbersTheBarsAndBloodFollowTheHeroAndItDiesOnce()
    {
        BloodFadeUI blood = null;
        var hud = Level(out _, () =>
        {
            var hero = Resources.Load<GameObject>("Hero");
            Scene.Ui<DamageText>("HeroDamageText", hero).Set("health", hero.GetComponent<Health>());
            var bar = Scene.Ui<HealthBar>("Bar", hero).Also(b => b.showHPBarTime = 0.1f);
            bar.liveBarObj = bar.gameObject;
            bar.liveBar = Scene.Object("Live", bar.gameObject);
            var root = Object.FindObjectOfType<HudManager>();
            blood = root.bloodFadeUI = Scene.Ui<BloodFadeUI>("Blood", root.gameObject).Also(b => b.fadeVelocity = 2f);
            blood.imageLowHP = Scene.Ui<Image>("LowHP", blood.gameObject);
            blood.redFade = Scene.Object("Red", blood.gameObject, false);
            blood.greenFade = Scene.Object("Green", blood.gameObject);
        });
        var health = hud.charModel.health;
        int deaths = 0;
        health.onDeath += () => deaths++;
        // Reads the newest damage text and appends c when it has the critical colour, so "20!c" is
        // a critical 20 shown with its exclamation mark.
        string Shown() => Object.FindObjectsOfType<DamageTextManager>().Select(t => t.damageText.text + (t.damageText.color == t.criticalColor ? "c" : "")).Last();

        // 30 followed by a critical 20 leaves 50 of 100, so both bars read 0.5 and the low-health
        // overlay has begun to show.
        health.Damage(30);
        Assert.Equal("30", Shown());
        health.Damage(20, true);
        Assert.Equal("20!c", Shown());
        EngineLoop.RunFor(0.3f);
        Assert.Equal(0.5f, hud.charModel.characterHealthBar._liveBar.fillAmount);
        Assert.Equal(0.5f, hud.charModel.GetComponentInChildren<HealthBar>().liveBar.transform.localScale.x);
        Assert.True(blood.imageLowHP.color.a > 0f);

        // 60 more exceeds the remaining 50. The bars drop to 0, the low-health overlay fades out,
        // and the red fade replaces the green one.
        health.Damage(60);
        EngineLoop.RunFor(2f);
        Assert.Equal(0f, hud.charModel.GetComponentInChildren<HealthBar>().liveBar.transform.localScale.x);
        Assert.Equal(0f, blood.imageLowHP.color.a);
        Assert.True(blood.redFade.activeSelf);
        Assert.False(blood.greenFade.activeSelf);
        // A hit on the dead hero must not raise onDeath a second time.
        health.Damage(10);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void TheSpecialHealsAndShieldsOncePerCooldownAndTheDroneChargedUltimateDropsOneTurretThatShoots()
    {
        SpecialUI ui = null;
        var hud = Level(out var zombie, () =>
        {
            // This 3 s cooldown is what the 3.1 s wait below outlasts before the special button is
            // usable again.
            Resources.Load<GameObject>("Hero").GetComponent<CharModel>().ultimateCooldown = 3f;
            // The Ranger's special brings a shield with resistance -0.5 that halves incoming
            // damage, so a 20 hit costs 10.
            Resources.Load<GameObject>("Ranger").GetComponent<CharCustomization>().ultimate = Prefab<BuffCharStats>("Shield", b =>
                b.statsModifiers = Plus(CharStatsModifiers.CharStatsType.RESISTENCE, -0.5f));
            Resources.Load<GameObject>("Hero").AddComponent<UltimateHealth>();
            GameObject.Find("Zombie").GetComponent<SphereCollider>().radius = 1.5f;
            DroppedTurret(t =>
            {
                // The turret sees within 10, shoots out to 20, and deals 10 a bullet.
                var gun = t.gameObject.AddComponent<TurretControl>().Also(c => { c.targetFind = true; c.rangeFoV = 10f; c.mask = ~0; c.bulletName = "Bullet_Pistol"; });
                gun.bulletDamage = 10; gun.bulletSpeed = 1; gun.range = 20; gun.autoShootSpeed = 0.2f; gun.delayShot = 0.05f;
                gun.headView = Scene.Object("Head", t.gameObject);
                gun.muzzle = new[] { Scene.Object("Muzzle", gun.headView).transform };
            });
            ui = Buttons();

            var handler = Scene.Object("SpawnHandler").AddComponent<SpawnHandler>();
            handler.droneSpawns = new[] { Scene.Object("DroneSpawn").transform };
            handler.droneDropPoints = new[] { Scene.Object("DropPoint").transform };
            // The auto-starting drone delivers the package that fills specialCharge; the test
            // waits until the ultimate button turns interactable at a charge of 1.
            var drone = Scene.Object("CarePackage", null, false).AddComponent<CarePackageDrone>();
            drone.gameObject.AddComponent<PhotonView>();
            drone.autoStart = true; drone.timeToGo = 1f; drone.floatingHeight = 5f; drone.timeToNextPackage = 30f;
            drone.drone = Scene.Object("Drone", drone.gameObject);
            drone.drone.transform.position = new Vector3(10f, 5f, 0f);
            drone.animator = drone.drone.AddComponent<Animator>();
            drone.lightDrone = Scene.Object("Light", drone.drone);
            drone.box = Scene.Object("Box", drone.drone);
            drone.boxAnimator = drone.box.AddComponent<Animator>();
            drone.boxCollider = drone.box.AddComponent<BoxCollider>().Also(c => c.isTrigger = true);
            drone.zoneDetect = drone.box.AddComponent<ZoneDetect>().Also(z => z.isActivated = true);
            Ez.Pooly.Pooly.Register("FX_droneBox_place", Scene.Object("Place", null, false).AddComponent<DisableParticles>().gameObject);
            Scene.Activate(drone.gameObject);
        });
        var hero = hud.charModel;
        // 60 damage leaves 40. The special heals 50 to reach 90 and adds the shield, so the next
        // 20 costs only 10 and leaves 80.
        hero.health.Damage(60);

        ui.buttonSpecial.OnPointerClick(null);
        Assert.Equal(90, hero.health.hp);
        hero.health.Damage(20);
        Assert.Equal(80, hero.health.hp);
        // Pressed again inside the cooldown, the special does nothing: no heal, and health stays
        // at 80.
        ui.buttonSpecial.OnPointerClick(null);
        Assert.Equal(80, hero.health.hp);
        EngineLoop.RunFor(3.1f);
        Assert.True(ui.buttonSpecial.interactable);

        // Waits up to 300 frames for a full charge of 1. Casting spends all of it.
        Assert.True(EngineLoop.RunUntil(() => ui.buttonUltimate.interactable, 300));
        Assert.Equal(1f, hero.specialCharge);
        ui.buttonUltimate.OnPointerClick(null);
        Assert.Equal(0f, hero.specialCharge);
        // The turret's first bullet takes the 100-hp zombie to 90.
        Assert.True(EngineLoop.RunUntil(() => zombie.hp < 100, 120));
        Assert.Equal(90, zombie.hp);
        var gun = Object.FindObjectOfType<TurretControl>();
        // The zombie is moved 30 away, past the turret's 20 range, so the turret stops looking at
        // it.
        zombie.transform.position = new Vector3(0f, 0f, 30f);
        EngineLoop.RunFor(0.2f);
        Assert.False(gun.lookEnemy);

        // A second cast while the first turret stands must replace it, not add one: one Turret and
        // one buff with ID 2 remain.
        hero.specialCharge = 1f;
        ui.buttonUltimate.OnPointerClick(null);
        EngineLoop.RunFor(0.5f);
        Assert.Single(Object.FindObjectsOfType<Turret>());
        Assert.Single(hero.buffController.buffList, b => b.ID == 2);
    }

    [Fact]
    public void ABuffZoneBuffsTheHeroWhileInsideAndTheHealTurretHealsItNearby()
    {
        SpecialUI ui = null;
        var hud = Level(out _, () =>
        {
            var zone = Scene.Object("SpeedZone", null, false).AddComponent<ZoneBuff>();
            zone.transform.position = new Vector3(0f, 0f, -5f);
            zone.zoneDetect = zone.gameObject.AddComponent<ZoneDetect>();
            zone.gameObject.AddComponent<SphereCollider>().Also(c => { c.isTrigger = true; c.radius = 1f; });
            // Standing in the zone gives a 60 s +2 speed buff. Leaving drops it at once, back to 5
            // and with ID 3 gone, so the zone and not the duration ends it.
            zone.buffToApply = Prefab<BuffCharStats>("Speed", b => { b.ID = 3; b.duration = 60f; b.statsModifiers = Plus(CharStatsModifiers.CharStatsType.MOVESPEED, 2f); });
            Scene.Activate(zone.gameObject);
            DroppedTurret(t =>
            {
                // This dropped turret heals instead of shooting: a 10 s regeneration of 5 every
                // 0.5 s for players within its 3-radius range.
                t.gameObject.AddComponent<TurretBuff>().buffToApply = Prefab<BuffRegeneration>("Regen", b => { b.ID = 4; b.duration = 10f; b.amount = 5; b.timeBetweenRegen = 0.5f; });
                Scene.Ui<ZoneDetect>("Range", t.gameObject).gameObject.AddComponent<SphereCollider>().Also(c => { c.isTrigger = true; c.radius = 3f; });
            });
            ui = Buttons();
        });
        var hero = hud.charModel;

        hero.transform.position = new Vector3(0f, 0f, -5f);
        EngineLoop.Frame();
        // The zone sits at (0,0,-5) with radius 1, so this position is inside it and the origin is
        // outside.
        Assert.Equal(7f, hero.moveSpeed);
        hero.transform.position = Vector3.zero;
        EngineLoop.Frame();
        Assert.Equal(5f, hero.moveSpeed);
        Assert.DoesNotContain(hero.buffController.buffList, b => b.ID == 3);

        // 50 damage leaves 50. Regeneration adds 5 per tick, so the first reading of at least 70
        // is exactly 70.
        hero.health.Damage(50);
        hero.specialCharge = 1f;
        ui.buttonUltimate.OnPointerClick(null);
        Assert.True(EngineLoop.RunUntil(() => hero.health.hp >= 70, 180));
        Assert.Equal(70, hero.health.hp);
    }

    [Fact]
    public void SpikesHurtAShotCrateDropsACoinTheHeroPicksUpTheBlastHurtsOnlyTheHeroAndItsRewardsArrive()
    {
        GameObject blast = null;
        PlayerRewards rewards = null;
        var hud = Level(out var zombie, () =>
        {
            var root = Object.FindObjectOfType<HudManager>();
            root.gameObject.AddComponent<CoinManager>().textCoin = Scene.Ui<Text>("Coins", root.gameObject);
            var over = root.gameOverUI = root.gameObject.AddComponent<GameOverUI>();
            over.textTotalGold = Scene.Ui<Text>("TotalGold", root.gameObject);
            over.textTotalGem = Scene.Ui<Text>("TotalGem", root.gameObject);
            // On the hero's death, 2 gold and 1 gem are delivered after a 0.1 s delay.
            rewards = root.gameObject.AddComponent<PlayerRewards>().Also(r => { r.goldAward = 2; r.gemAward = 1; r.timeDelayRewards = 0.1f; });
            var info = Scene.Object("InfoStatus", Scene.Object("Touch Controller", Scene.Object("Canvas")));
            // All four arrays follow one currency order (coin, gem, energy), so each ref, text,
            // animator and prefab lines up by index.
            var kinds = new[] { CurrencyReward.COIN, CurrencyReward.GEM, CurrencyReward.ENERGY };
            rewards.rewardsRef = new[] { "RefGold", "RefGem", "RefGas" }.Select(n => Scene.Object(n, info).transform).ToArray();
            rewards.rewardsText = kinds.Select(k => Scene.Ui<Text>("Text" + k, info)).ToArray();
            rewards.rewardsAnimation = kinds.Select(k => Scene.Ui<Animator>("Anim" + k, info)).ToArray();
            rewards.rewardsPrefabs = kinds.Select(k => Prefab<RewardControl>("Reward" + k, r => r.reward = k).gameObject).ToArray();

            // Spikes at x 5 deal 15 a hit, switching on and off every 0.5 s.
            var spikes = Scene.Object("Spikes", null, false).AddComponent<TrapSpike>().Also(t => { t.damage = 15; t.delayTimeOn = 0.5f; t.delayTimeOff = 0.5f; });
            spikes.transform.position = new Vector3(5f, 0f, 0f);
            spikes.gameObject.AddComponent<Animator>();
            spikes.collider = Scene.Object("Blades", spikes.gameObject, false);
            spikes.collider.AddComponent<SphereCollider>().isTrigger = true;
            spikes.trapHit = spikes.collider.AddComponent<TrapHit>();
            Scene.Activate(spikes.gameObject);

            var crate = Scene.Object("Crate", null, false).AddComponent<InteractiveDrop>();
            crate.transform.position = new Vector3(0f, 0f, -3f);
            crate.gameObject.AddComponent<Health>().maxHP = 10;
            crate.gameObject.AddComponent<BoxCollider>();
            crate.gameObject.AddComponent<UnityEngine.AI.NavMeshObstacle>();
            crate.gameObject.AddComponent<BulletDetect>().Also(d => { d.objInteractive = true; d.myTeam = 2; });
            crate.meshRender = crate.gameObject.AddComponent<MeshRenderer>();
            crate.spawnPoint = crate.transform;
            // A drop chance of 1 makes the 10-hp crate at z -3 always leave a 5-coin pickup.
            crate.chanceCoinDrop = 1f;
            crate.coin = Prefab<PickupCoin>("Coin", c => { c.value = 5; c.gameObject.AddComponent<PhotonView>(); c.gameObject.AddComponent<SphereCollider>().isTrigger = true; }).gameObject;
            Scene.Activate(crate.gameObject);

            // The blast stays inactive until the test switches it on next to the hero: 80 damage
            // within radius 10.
            blast = Scene.Object("Blast", null, false);
            blast.AddComponent<AreaExplosion>().damage = 80;
            blast.AddComponent<SphereCollider>().Also(c => { c.isTrigger = true; c.radius = 10f; });
        });
        var hero = hud.charModel;
        var coins = Object.FindObjectOfType<CoinManager>();

        // Aiming down (-1) shoots toward the crate until it breaks and drops its coin. Walking
        // down then collects the pickup.
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, -1f);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<PickupCoin>() != null, 120));
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 0f);
        HeroControlTests.Pad().SetAxis(CharControler.MoveVertical, -1f);
        Assert.True(EngineLoop.RunUntil(() => coins.currentCoin == 5, 120));
        HeroControlTests.Pad().SetAxis(CharControler.MoveVertical, 0f);
        EngineLoop.Frame();
        Assert.Null(Object.FindObjectOfType<PickupCoin>());
        Assert.Equal("5", coins.textCoin.text);

        // Standing on the spikes for 1.1 s takes two 15-point hits, from 100 to 70.
        hero.transform.position = new Vector3(5f, 0f, 0f);
        EngineLoop.RunFor(1.1f);
        Assert.Equal(70, hero.health.hp);
        hero.transform.position = Vector3.zero;
        // The blast's 80 exceeds the 70 left and kills the hero, while the zombie keeps its 100.
        Scene.Activate(blast);
        EngineLoop.Frame();
        Assert.Equal(0, hero.health.hp);
        Assert.Equal(100, zombie.hp);

        // One second after the death, the 2 gold and 1 gem have arrived and delivery is marked
        // finished.
        EngineLoop.RunFor(1f);
        Assert.Equal("2", hud.gameOverUI.textTotalGold.text);
        Assert.Equal("1", hud.gameOverUI.textTotalGem.text);
        Assert.True(rewards.endDelivery);
    }

    // A pooled zombie as its prefab holds it: patrol until it sees a player, then chase and bite; death ends in the pool.
    static void Walker()
    {
        var stats = ScriptableObject.CreateInstance<EnemyStats>();
        // Hit points of 30 match the Damage(30) that kills the walker, a bite of 10 takes the hero
        // to 90, and the 7 look range is what the tests place the hero inside or outside of.
        stats.hp = 30; stats.minSpeed = stats.maxSpeed = 4f; stats.prioridadeMin = 1; stats.prioridadeMax = 2;
        stats.damage = 10; stats.attackRate = 1f; stats.lookRange = 7f; stats.lookEyeRange = 1.5f; stats.deathTime = 1f; stats.idleSoundTime = 5f;
        var remain = Zombies.State("Remain", new EnemyAction[0]);
        var death = Zombies.State("Death", new EnemyAction[] { ScriptableObject.CreateInstance<DeathAction>() });
        // A transition that lands on remain keeps the current state. Patrol and chase both carry
        // this death check.
        var dies = new TransitionEnemy { decision = ScriptableObject.CreateInstance<DeathDecision>(), trueState = death, falseState = remain };
        var chase = Zombies.State("Chase", new EnemyAction[] { ScriptableObject.CreateInstance<ChaseActionEnemy>(), ScriptableObject.CreateInstance<AttackActionEnemy>().Also(a => a.delayAttack = 0.2f) }, dies);
        var look = ScriptableObject.CreateInstance<LookDecisionEnemy>().Also(l => l.mask = ~0);
        // Patrol moves to chase once the look decision sees a player and otherwise stays put.
        var patrol = Zombies.State("Patrol", new EnemyAction[] { ScriptableObject.CreateInstance<PatrolActionEnemy>().Also(a => a.stayInPatrol = true) },
            new TransitionEnemy { decision = look, trueState = chase, falseState = remain }, dies);
        var walker = Prefab<StateControlEnemy>("Walker", z =>
        {
            z.enemyStats = stats; z.remainState = remain; z.startState = patrol; z.states = new[] { death, patrol, chase };
            z.stateNames = new[] { "", "Idle", "Patrol", "Investigate", "Chase", "NotFound", "Listen" };
            z.eye = z.smokeDeathPivot = z.transform;
            z.wayPointList = new System.Collections.Generic.List<Transform>();
            z.gameObject.AddComponent<PhotonView>();
            z.gameObject.AddComponent<Health>().maxHP = 30;
            z.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            z.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
            z.gameObject.AddComponent<EnemyAnimator>().Also(a => { a.animaZombie = z.gameObject.AddComponent<Animator>(); a.stateControl = z; a.animationParametersBools = new[] { "Attack", "Hit", "Death" }; a.animationParametersInt = new[] { "Base", "WhichAttack" }; });
            z.gameObject.AddComponent<EnemySoundControl>();
        });
        // Pooly reuses a despawned walker, and the patrol test's last check expects to get the
        // same transform back.
        Ez.Pooly.Pooly.Register("Walker", walker.gameObject);
        // Two waypoints at x ±20 on z -10 give the patrol a line along its spawn row, and the test
        // checks that the walker has left x 0.
        foreach (var x in new[] { -20f, 20f }) Scene.Object("WayPoint").AddComponent<WayPoints>().transform.position = new Vector3(x, 0f, -10f);
    }

    [Fact]
    public void AZombiePatrolsMissesTheStealthedHeroChasesAndBitesItWhenSeenThenDiesBackIntoThePool()
    {
        SpecialUI ui = null;
        var hud = Level(out _, () =>
        {
            Resources.Load<GameObject>("Ranger").GetComponent<CharCustomization>().Also(c => c.aimIk.chest = c.rightHandPivot).ultimate = Prefab<BuffStealth>("Stealth", b => b.duration = 2f);
            var view = Resources.Load<GameObject>("Hero").GetComponent<CharView>();
            view.bonusDamageIcon = Scene.Object("BonusIcon", view.gameObject);
            view.bonusDamageText = Scene.Ui<TMPro.TextMeshPro>("BonusText", view.gameObject);
            Walker();
            ui = Buttons();
        });
        var hero = hud.charModel;
        // The walker spawns at z -10, and the hero at the origin is 10 away, beyond the look range
        // of 7.
        var zombie = Ez.Pooly.Pooly.Spawn("Walker", new Vector3(0f, 0f, -10f), Quaternion.identity).GetComponent<StateControlEnemy>();
        EngineLoop.RunFor(1f);
        float x = zombie.transform.position.x;
        Assert.NotEqual(0f, x);
        Assert.Equal("Patrol", zombie.currentState.nameState);

        ui.buttonSpecial.OnPointerClick(null);
        Assert.True(hero.IsBuffStealth);
        // Stealthed and moved to z -6 beside the zombie, 4 away and well inside the look range,
        // the hero must go unseen while the zombie keeps moving outward along x.
        hero.transform.position = new Vector3(zombie.transform.position.x, 0f, -6f);
        EngineLoop.RunFor(1f);
        Assert.Equal("Patrol", zombie.currentState.nameState);
        Assert.True(Mathf.Abs(zombie.transform.position.x) > Mathf.Abs(x));

        // The 2 s stealth ends during this wait. Once seen, the zombie chases, and one bite leaves
        // 90.
        Assert.True(EngineLoop.RunUntil(() => hero.health.hp < 100, 300));
        Assert.False(hero.IsBuffStealth);
        Assert.Equal("Chase", zombie.currentState.nameState);
        Assert.Equal(90, hero.health.hp);

        // 30 is the walker's full health, so this kills it. Death despawns it within 120 frames,
        // and the pool hands the same one back.
        zombie.health.Damage(30, false, hero);
        EngineLoop.Frame();
        Assert.Equal("Death", zombie.currentState.nameState);
        Assert.True(EngineLoop.RunUntil(() => !zombie.gameObject.activeSelf, 120));
        Assert.Same(zombie.transform, Ez.Pooly.Pooly.Spawn("Walker", Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void ZombiesSharingBiteAndDashAssetsKeepTheirOwnStepsOneSeesPastAStealthedHeroAndOneKilledUnseenDies()
    {
        var hero = Level(out _, Walker).charModel;
        var z = Enumerable.Range(0, 3).Select(i => Ez.Pooly.Pooly.Spawn("Walker", new Vector3(0f, 0f, -10f), Quaternion.identity).GetComponent<StateControlEnemy>()).ToArray();
        // Only z[0] gets a grab object, and its death must hide it.
        z[0].objDetect = Scene.Object("Grab", z[0].gameObject);
        EngineLoop.RunFor(1f);
        z[0].health.Damage(30);
        Assert.Equal("Death", z[0].currentState.nameState);
        Assert.False(z[0].objDetect.activeSelf);
        var a = z[1]; var b = z[2];

        // One bite asset: b reaching the hero after a still bites at once, restarting its bite timer.
        var dog = ScriptableObject.CreateInstance<AttackDogAction>();
        // Both stand 2 from the hero with fresh bite timers, and each gets two Act calls on the
        // same asset.
        foreach (var c in new[] { a, b }) { c.chaseTarget = hero.transform; c.transform.position = new Vector3(0f, 0f, -2f); c.stateTimeElapsed2 = 0f; }
        dog.Act(a); dog.Act(a);
        dog.Act(b); dog.Act(b);
        Assert.Equal(0f, b.stateTimeElapsed2);

        // One dash asset: a, done analysing, dashes though b still waits.
        var analyze = ScriptableObject.CreateInstance<AnalyzeAction>().Also(x => x.dashSpeed = 8f);
        a.transform.position = b.transform.position = new Vector3(0f, 0f, -4f);
        // a has spent 1 s analysing and b none. Alternating calls on one asset must not carry b's
        // wait or a's dash between them: a dashes at 8, and b stays at speed 0.
        a.stateTimeElapsed = 1f; b.stateTimeElapsed = 0f;
        for (int i = 0; i < 2; i++) { analyze.Act(a); analyze.Act(b); }
        Assert.Equal((8f, true), (a.agent.speed, a.mystery));
        Assert.Equal(0f, b.agent.speed);

        // With the hero stealthed, b's look still returns true by finding the other Player-tagged
        // object and making it the chase target.
        hero.IsBuffStealth = true;
        var ally = Scene.Object("Ally").Also(o => o.tag = "Player");
        ally.AddComponent<SphereCollider>();
        ally.AddComponent<CharModel>();
        Assert.True(ScriptableObject.CreateInstance<LookDecisionEnemy>().Also(l => l.mask = ~0).Decide(b));
        Assert.Same(ally.transform, b.chaseTarget);
    }

    [Fact]
    public void AShotWormRespawnedLivesItsWholeTimeAndADespawnTriggerKillsTheZombiesAndGoesAfterItsDelay()
    {
        var hud = Level(out _);
        // The worm lives 2 s before it dies on its own.
        var worm = Scene.Object("Worm", null, false).AddComponent<WormControl>().Also(w => { w.delayDeath = 2f; w.minSpeed = w.maxSpeed = 1f; });
        worm.animaWorm = worm.gameObject.AddComponent<Animator>();
        worm.agent = worm.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
        worm.boxCollider = worm.gameObject.AddComponent<BoxCollider>();
        worm.shadowmSprite = Scene.Object("Shadow", worm.gameObject);
        Ez.Pooly.Pooly.Register("Worm", worm.gameObject);
        var first = Ez.Pooly.Pooly.Spawn("Worm", new Vector3(0f, 0f, -20f), Quaternion.identity);
        EngineLoop.RunFor(0.5f);
        // A Bullet-tagged trigger at the worm's position despawns it on the next frame.
        var shot = Scene.Object("Shot").Also(o => { o.tag = "Bullet"; o.transform.position = first.position; });
        shot.AddComponent<SphereCollider>().isTrigger = true;
        EngineLoop.Frame();
        Assert.False(first.gameObject.activeSelf);
        Object.Destroy(shot);
        // The pool returns the same worm, and the respawn must run its full 2 s again: it is still
        // active at 1.7 s and gone by 2.2 s.
        Assert.Same(first, Ez.Pooly.Pooly.Spawn("Worm", new Vector3(0f, 0f, -20f), Quaternion.identity));
        EngineLoop.RunFor(1.7f);
        Assert.True(first.gameObject.activeSelf);
        EngineLoop.RunFor(0.5f);
        Assert.False(first.gameObject.activeSelf);

        int kills = 0;
        hud.onKillZombies += () => kills++;
        // After its 0.5 s delay the trigger kills the zombies once and destroys itself, which
        // Unity's null comparison then reports.
        var trigger = Scene.Object("Despawn").AddComponent<DespawnTrigger>().Also(d => d.delayStart = 0.5f);
        EngineLoop.RunFor(0.6f);
        Assert.Equal(1, kills);
        Assert.True(trigger == null);
    }

    [Fact]
    public void AnEasyBotDrawingItsSecondWeaponGetsThatWeaponsSkin()
    {
        BotControl bot = null;
        Level(out _, () => bot = EnemyBot(false, body => MatchScene.Shuffle(body)));
        var shuffle = bot.GetComponent<BotShuffle>();
        // The game's pistol and shotgun, each with a skin of its own; the assault entry holds the pistol's other skin.
        var skins = new System.Collections.Generic.Dictionary<string, string> { ["5ac7af81023aeb73f8bab4b2"] = "5c20000000000000000000a1", ["5ac7af62023aeb73f8bab4a9"] = "5c20000000000000000000b2" };
        // Each weapon ID maps to one skin, and the pistol and shotgun skin lists hold only those.
        // Whichever weapon SetUp draws, its equipped skin must match the map.
        shuffle.weaponID = skins.Keys.ToArray();
        shuffle.skinPistol = Enumerable.Repeat(skins[shuffle.weaponID[0]], 3).ToArray();
        shuffle.skinShotgun = Enumerable.Repeat(skins[shuffle.weaponID[1]], 3).ToArray();
        shuffle.skinAssault = Enumerable.Repeat("5c20000000000000000000a2", 3).ToArray();
        var weapon = bot.charModel.weapon.weaponData;
        // Seed 1 fixes the 20 draws, so a failing round repeats the same way.
        Random.InitState(1);
        for (int i = 0; i < 20; i++)
        {
            shuffle.SetUp();
            Assert.Equal(skins[weapon.id], weapon.EquippedWeaponSkin);
        }
    }

    // Online spawners as a zombie match places them: a progressive one starts its group when the match clock reaches
    // the group's time, a repeated one when the match starts; in turn or at random, every enemy type comes.
    [Fact]
    public void OnlineSpawnersBringEveryEnemyTypeAndAGoneBotHandlerLeavesTheMatchStart()
    {
        // The static match events are cleared, so handlers left by earlier tests cannot react.
        MatchFSM.OnMatchStarted = null;
        MatchFSM.onGameTimeCount = null;
        PhotonNetwork.ConnectUsingSettings("1");
        PhotonNetwork.CreateRoom("Zombies");
        foreach (var n in new[] { "Slow", "Fast" }) Prefab<PhotonView>(n);
        // Counts the spawned clones of the Fast prefab.
        int Fast() => Object.FindObjectsOfType<PhotonView>().Count(v => v.name == "Fast(Clone)");
        EnemySpawner Spawner(SpawnerType type, bool random)
        {
            var s = Scene.Object("Spawner", null, false).AddComponent<EnemySpawner>().Also(e => { e.type = type; e.countZombiesToSpawn = 4; });
            s.gameObject.AddComponent<PhotonView>();
            // A single group spawns two enemies at match time 5, 0.2 s apart, picked from Slow and
            // Fast either in turn or at random.
            s.creature = new[] { new SpawnMode { timeFactor = 5, amount = 2, isRandom = random, delayToNextSpawn = 0.2f, enemies = new[] { "Slow", "Fast" } } };
            Scene.Activate(s.gameObject);
            EngineLoop.Frame();
            return s;
        }

        var progressive = Spawner(SpawnerType.PROGRESSIVE, false);
        // Time 5 reaches the group's timeFactor. In turn that gives Slow and then Fast, so one
        // Fast exists after 0.3 s.
        MatchFSM.onGameTimeCount(5);
        EngineLoop.RunFor(0.3f);
        Assert.Equal(1, Fast());
        Object.Destroy(progressive.gameObject);
        Spawner(SpawnerType.REPEATED, false);
        // A bot handler with no bots is created and destroyed. Its OnMatchStarted subscription
        // must be gone, since the call below invokes every remaining handler.
        var handler = Scene.Object("BotHandler").AddComponent<MultiplayerBotHandler>().Also(h => h.bots = new BotControl[0]);
        EngineLoop.Frame();
        Object.Destroy(handler.gameObject);
        EngineLoop.Frame();
        Assert.DoesNotContain(MatchFSM.OnMatchStarted.GetInvocationList(), d => d.Target == (object)handler);
        // The match start sets off the repeated spawner, and the Fast count rises from 1 to 3.
        MatchFSM.OnMatchStarted();
        EngineLoop.RunFor(1f);
        Assert.Equal(3, Fast());
        // Seed 1 fixes the random picks, and a random-order group must still bring the Fast count
        // past 3.
        Random.InitState(1);
        Spawner(SpawnerType.PROGRESSIVE, true);
        MatchFSM.onGameTimeCount(5);
        EngineLoop.RunFor(2f);
        Assert.True(Fast() > 3);
    }

    [Fact]
    public void ARenewedBuffReplacesTheOldOneAndAnEndingBuffLeavesTheOthersApplied()
    {
        var hero = Level(out _).charModel;
        var speed = Prefab<BuffCharStats>("Speed", b => { b.ID = 3; b.duration = 1f; b.statsModifiers = Plus(CharStatsModifiers.CharStatsType.MOVESPEED, 2f); });
        var haste = Prefab<BuffCharStats>("Haste", b => { b.ID = 5; b.duration = 0.5f; b.statsModifiers = Plus(CharStatsModifiers.CharStatsType.MOVESPEED, 1f); });

        // Speed lasts 1 s from 0, and renewing at 0.6 s moves its end to 1.6 s. Haste (+1, 0.5 s)
        // gives 8 and ends near 1.1 s, leaving 7. Speed ends before 1.7 s, giving 5 and an empty
        // buff list. Without the renewal, the reading at 1.2 s would already be 5.
        hero.buffController.GainBuff(speed);
        EngineLoop.RunFor(0.6f);
        hero.buffController.GainBuff(speed);
        EngineLoop.Frame();
        Assert.Equal(7f, hero.moveSpeed);
        Assert.Single(hero.GetComponentsInChildren<BuffCharStats>());

        hero.buffController.GainBuff(haste);
        Assert.Equal(8f, hero.moveSpeed);
        EngineLoop.RunFor(0.6f);
        Assert.Equal(7f, hero.moveSpeed);
        EngineLoop.RunFor(0.5f);
        Assert.Equal(5f, hero.moveSpeed);
        Assert.Empty(hero.buffController.buffList);
    }

    [Fact]
    public void AHealingBuffHealsOnceAnEndingWeaponBuffLeavesTheOtherAppliedAndAnInactiveHeroGainsNoStats()
    {
        var hero = Level(out _).charModel;
        var mend = Prefab<BuffCharStats>("Mend", b => { b.ID = 6; b.duration = 5f; b.statsModifiers = Plus(CharStatsModifiers.CharStatsType.HEALTH, 10f); });
        var speed = Prefab<BuffCharStats>("Speed", b => { b.ID = 3; b.duration = 0.5f; b.statsModifiers = Plus(CharStatsModifiers.CharStatsType.MOVESPEED, 2f); });
        WeaponStatsModifiers[] More(int damage) => new[] { new WeaponStatsModifiers { weaponStat = WeaponStatsModifiers.WeaponStats.DAMAGE, multiplier = 1f, valueIncrease = damage } };
        var power = Prefab<BuffChangeWeaponStats>("Power", b => { b.ID = 7; b.duration = 0.5f; b.statsModifiers = More(5); });
        var rage = Prefab<BuffChangeWeaponStats>("Rage", b => { b.ID = 8; b.duration = 5f; b.statsModifiers = More(2); });

        // 50 damage leaves 50, and the +10 health buff heals once to 60. Another buff ending after
        // 0.5 s must not apply the heal again.
        hero.health.Damage(50);
        hero.buffController.GainBuff(mend);
        Assert.Equal(60, hero.health.hp);
        hero.buffController.GainBuff(speed);
        EngineLoop.RunFor(0.6f);
        Assert.Equal(60, hero.health.hp);

        // Both damage buffs add to the weapon's base of 10: +2 and +5 give 17. When the 0.5 s
        // Power buff ends, Rage alone leaves 12.
        hero.buffController.GainBuff(rage);
        hero.buffController.GainBuff(power);
        Assert.Equal(17, hero.weapon.Damage(false));
        EngineLoop.RunFor(0.6f);
        Assert.Equal(12, hero.weapon.Damage(false));

        // With the hero's controller inactive, newly gained buffs change nothing: speed stays 5
        // and damage 12.
        hero.CharControler.activeChar = false;
        hero.buffController.GainBuff(speed);
        hero.buffController.GainBuff(power);
        Assert.Equal(5f, hero.moveSpeed);
        Assert.Equal(12, hero.weapon.Damage(false));
    }

    [Fact]
    public void ABotsStatBuffKeepsItsOwnMaxHealthAndResistanceAndAnOfflineTeamReachesBulletDetection()
    {
        BotControl bot = null;
        var hud = Level(out _, () => bot = EnemyBot(false, body => MatchScene.Shuffle(body)));
        var speed = Prefab<BuffCharStats>("Speed", b => { b.ID = 3; b.duration = 0.5f; b.statsModifiers = Plus(CharStatsModifiers.CharStatsType.MOVESPEED, 2f); });
        // As SpawnBot and the survival shop set a bot's health.
        bot.charModel.health.maxHP = 800;
        bot.charModel.health.resistence = 0.5f;
        // Applying and expiring the speed buff must keep the bot's own 800 maximum health and 0.5
        // resistance, while speed goes 7 and back to 5.
        bot.charModel.buffController.GainBuff(speed);
        Assert.Equal((7f, 800, 0.5f), (bot.charModel.moveSpeed, bot.charModel.health.maxHP, bot.charModel.health.resistence));
        EngineLoop.RunFor(0.6f);
        Assert.Equal((5f, 800, 0.5f), (bot.charModel.moveSpeed, bot.charModel.health.maxHP, bot.charModel.health.resistence));

        // Changing the model's team must reach its bullet detection.
        hud.charModel.team = 1;
        Assert.Equal(1, hud.charModel.GetComponent<BulletDetect>().myTeam);
    }

    [Fact]
    public void AnObjectWithoutAPhotonViewTellsItsDeathHandler()
    {
        var crate = Scene.Object("Crate").AddComponent<Health>().Also(h => h.maxHP = 10);
        EngineLoop.Frame();
        bool staged = false;
        // Without a PhotonView, the death is still reported to the handler, with isStaged set.
        crate.onDeathHealth += (health, shooter, isStaged) => staged = isStaged;
        crate.Damage(10);
        Assert.True(staged);
    }

    [Fact]
    public void ASurvivalZombieTargetsThePlayerWalksToItAndAttacks()
    {
        var hero = Level(out _).charModel;
        hero.name = "Hero";
        var zombie = Scene.Object("Survivor", null, false).AddComponent<ZombieManager>();
        // The zombie starts 6 east of the hero at speed 3 and attacks after a 0.5 s delay.
        zombie.transform.position = new Vector3(6f, 0f, 0f);
        zombie.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
        zombie.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        zombie.speedZombie = 3f; zombie.delayAttacking = 0.5f;
        zombie.hpObj = Scene.Object("Hp", zombie.gameObject);
        zombie.zombieObj = Scene.Object("Body", zombie.gameObject);
        zombie.zombieAttackObj = Scene.Object("Bite", zombie.gameObject, false);
        zombie._animaZombie = zombie.gameObject.AddComponent<Animator>();
        zombie.body = zombie.gameObject.AddComponent<SkinnedMeshRenderer>();
        zombie.basicZombieTextures = new Texture[1];
        zombie.idleAnimation = zombie.walkAnimation = zombie.attackAnimation = new[] { "Walk" };
        Scene.Activate(zombie.gameObject);

        EngineLoop.Frame();
        // After one frame, the zombie's player is the hero's object.
        Assert.Same(hero.gameObject, zombie.player);
        Assert.True(EngineLoop.RunUntil(() => zombie.zombieAttacking, 180));
        // It stops within 1.5 of the hero at x 0 to attack, and its bite object switches on within
        // 60 frames.
        Assert.InRange(zombie.transform.position.x, 0f, 1.5f);
        Assert.True(EngineLoop.RunUntil(() => zombie.zombieAttackObj.activeSelf, 60));
    }

    // An enemy bot as a scene places one: the hero prefab as a bot of team 1 (easy BotLVL, patrol, shot and death
    // states, two waypoints); loadout adds what dresses and arms it.
    static BotControl EnemyBot(bool survival, System.Action<GameObject> loadout)
    {
        var hero = Resources.Load<GameObject>("Hero");
        hero.layer = LayerMask.NameToLayer("Player");
        // The prefab's new bullet detection is copied into the bot body instantiated below.
        hero.AddComponent<BulletDetect>().zombies = new WichZombie();
        var holder = Scene.Object("Bots", null, false);
        var body = Object.Instantiate(hero, holder.transform);
        body.transform.position = new Vector3(-4f, 0f, -6f);
        // The bot body is the hero prefab marked as a bot on both its model and weapon data,
        // placed at (-4,0,-6) on team 1.
        body.GetComponent<CharModel>().isBot = body.GetComponent<WeaponData>().isBot = true;
        body.GetComponent<BulletDetect>().myTeam = 1;
        body.GetComponent<CharModel>().Also(m => { m.teamColors = new Color[3]; m.cursor.AddComponent<SpriteRenderer>(); });
        body.GetComponent<CharView>().botSurvival = survival;
        body.GetComponentInChildren<CharPhysics>(true).rangeFoV = 15f;
        // The easy level waits 1 to 2 s between shots.
        body.AddComponent<BotLVL>().Also(l => { l.shotAmouts = new[] { 3, 5, 10 }; l.statusEasy = new StatusBot { minDelay = 1f, maxDelay = 2f }; });
        loadout(body);
        var remain = ScriptableObject.CreateInstance<BotStates>().Also(st => { st.name = st.nameState = "Remain"; st.actions = new BotAction[0]; st.transitions = new TransitionBot[0]; });
        var patrol = ScriptableObject.CreateInstance<BotStates>().Also(st => { st.name = st.nameState = "BotPatrolState"; st.actions = new BotAction[] { ScriptableObject.CreateInstance<BotPatrolAction>() }; });
        var shot = ScriptableObject.CreateInstance<BotStates>().Also(st => { st.name = st.nameState = "BotShotState"; st.actions = new BotAction[] { ScriptableObject.CreateInstance<BotShotAction>() }; });
        var death = ScriptableObject.CreateInstance<BotStates>().Also(st => { st.name = st.nameState = "BotDeathState"; st.actions = new BotAction[0]; st.transitions = new TransitionBot[0]; });
        // Patrol switches to shooting once the bot hears a player, and shooting returns to patrol
        // after a kill. Otherwise remain keeps the current state.
        patrol.transitions = new[] { new TransitionBot { decision = ScriptableObject.CreateInstance<DecisionBotListenPlayer>(), trueState = shot, falseState = remain } };
        shot.transitions = new[] { new TransitionBot { decision = ScriptableObject.CreateInstance<DecisionBotKill>(), trueState = patrol, falseState = remain } };
        var bot = body.AddComponent<BotControl>().Also(b =>
        {
            b.states = new[] { patrol, shot, remain, death };
            b.currentState = patrol; b.remainState = remain; b.eyeRef = body.transform; b.onMove = true; b.botSurvival = survival;
            b.charControler = body.GetComponent<CharControler>();
            b.wayPointList = new System.Collections.Generic.List<Transform>();
        });
        // Waypoints at x ±12 on z -3 give the patrol a line that passes near the hero.
        foreach (var x in new[] { -12f, 12f }) Scene.Object("WayPoint").AddComponent<WayPoints>().transform.position = new Vector3(x, 0f, -3f);
        // The holder is activated last, so the bot starts with its loadout, states and waypoints
        // all in place.
        Scene.Activate(holder);
        return bot;
    }

    // The bot finds the hero, hurts it and dies once, its body gone a second later.
    static void FindsHurtsAndDies(BotControl bot, CharModel hero)
    {
        Assert.True(EngineLoop.RunUntil(() => bot.targetEnemy != null, 600));
        Assert.Same(hero.transform, bot.targetEnemy);
        // Having found the hero, the bot has moved from its (-4,0,-6) start and is in its shooting
        // state.
        Assert.NotEqual(new Vector3(-4f, 0f, -6f), bot.transform.position);
        Assert.Equal("BotShotState", bot.currentState.nameState);
        Assert.True(EngineLoop.RunUntil(() => hero.health.hp < 100, 300));

        // 1000 damage kills the bot outright and puts it in its death state. A little over 1 s
        // later its body is destroyed, which the null comparison shows.
        bot.charModel.health.Damage(1000);
        Assert.Equal("BotDeathState", bot.currentState.nameState);
        EngineLoop.RunFor(1.1f);
        Assert.True(bot == null);
    }

    [Fact]
    public void ABotPatrolsFindsTheHeroShootsAtItAndDies()
    {
        BotControl bot = null;
        var hud = Level(out _, () =>
        {
            bot = EnemyBot(true, body => body.AddComponent<BotSurvival>().Also(b => { b.enemybot = true; b.weaponID = new string[0]; }));
            var pistol = ScriptableObject.CreateInstance<SurvivalWeapons>().Also(w => { w.WeaponName = "Pistol"; w.WeaponSkinName = "Pistol_Classic"; w.poolyName = w.BulletResourceName = "Bullet_Pistol"; w.SoundName = w.AnimationName = "Pistol"; });
            // The pistol deals 10 a shot and reaches 12.
            pistol.Damage = 10; pistol.Range = 12; pistol.MagSize = 12; pistol.RateOfFire = 0.3f; pistol.ReloadSpeed = 1.2f; pistol.BulletSpeed = 1.5f; pistol.BulletsPerShot = 1;
            bot.GetComponent<BotSurvival>().SetupWhichBot("Ranger", "Ranger_Classic", pistol);
        });
        FindsHurtsAndDies(bot, hud.charModel);
    }

    [Fact]
    public void AnOfflineBotDressedAndArmedByBotShuffleFindsTheHeroHurtsItAndDies()
    {
        BotControl bot = null;
        var hud = Level(out _, () => bot = EnemyBot(false, body => MatchScene.Shuffle(body)));
        Assert.Same(Resources.Load<Material>("Ranger/Ranger_Classic_Skin"), bot.charModel.textureChange.matSkin);
        Assert.Equal(("Pistol", "5c20000000000000000000a1"), (bot.charModel.weapon.weaponData.WeaponName, bot.charModel.weapon.weaponData.EquippedWeaponSkin));
        // The game's pistol gives the bot a short reach, so the hero waits on its way.
        hud.charModel.transform.position = new Vector3(4f, 0f, -4.5f);
        FindsHurtsAndDies(bot, hud.charModel);
    }

    [Fact]
    public void ATurretHealsTheHeroItListsOnceItsDelayPassesThenBrokenByDamageGoesOnceAndItsBuffEndingLaterLeavesNothingBehind()
    {
        SpecialUI ui = null;
        var hud = Level(out _, () =>
        {
            DroppedTurret(t =>
            {
                // Breaking the turret spawns one Debris from the pool.
                t.GetComponent<Ez.Pooly.PoolySpawner>().itemNames = new[] { "Debris" };
                t.gameObject.AddComponent<TurretHealth>().Also(h => { h.healValor = 15; h.delayHeal = 1f; });
            });
            Ez.Pooly.Pooly.Register("Debris", Scene.Object("Debris", null, false).AddComponent<DisableParticles>().gameObject);
            ((BuffCreateObject)Resources.Load<GameObject>("TurretDrop").GetComponent<Buff>()).duration = 2f;
            ui = Buttons();
        });
        var hero = hud.charModel;
        hero.specialCharge = 1f;
        ui.buttonUltimate.OnPointerClick(null);
        EngineLoop.RunFor(0.5f);
        var turret = Object.FindObjectOfType<Turret>();
        turret.GetComponent<TurretHealth>().targePlayer = new System.Collections.Generic.List<Transform> { hero.transform };
        // 40 damage leaves 60, and one heal of 15 after the 1 s delay brings it to 75.
        hero.health.Damage(40);
        EngineLoop.RunFor(0.6f);
        Assert.Equal(75, hero.health.hp);

        // 50 is the turret's full health, so it breaks, leaving exactly one debris.
        turret.health.Damage(50);
        EngineLoop.RunFor(0.5f);
        Assert.True(turret == null);
        Assert.Single(Object.FindObjectsOfType<DisableParticles>());

        // The 2 s buff then ends with no buff left and no second debris.
        EngineLoop.RunFor(2f);
        Assert.Empty(hero.buffController.buffList);
        Assert.Single(Object.FindObjectsOfType<DisableParticles>());
    }

    [Fact]
    public void TheUltimatesActOnTheCastersOwnHeroAndNotOnOthers()
    {
        SpecialUI ui = null;
        BotControl bot = null;
        var hud = Level(out var zombie, () =>
        {
            var prefab = Resources.Load<GameObject>("Hero");
            prefab.AddComponent<UltimateHealth>();
            prefab.AddComponent<UltimateImmortal>().Also(u => { u.delayImmortal = 5f; u.fxImmortal = Scene.Object("FxImmortal", prefab, false); });
            prefab.AddComponent<UltimateInvisible>().delayInvisible = 5f;
            bot = EnemyBot(false, body => MatchScene.Shuffle(body));
            ui = Buttons();
        });
        var hero = hud.charModel;
        var other = bot.charModel;
        // The bot is disabled, so only the casts below change it.
        bot.enabled = false;
        // The level's zombie idles, as a zombie that an invisible hero hides from does.
        zombie.GetComponent<StateControlEnemy>().Also(z => { z.currentState = Zombies.State("Idle", new EnemyAction[0]); z.stateNames = new[] { "", "Idle", "Patrol", "Investigate", "Chase", "NotFound" }; });
        // Both lose 60. The hero's special heals only the hero (+50 to 90), makes only the hero
        // immortal and switches off only the hero's collider.
        hero.health.Damage(60);
        other.health.Damage(60);
        bool Hidden(CharModel m) { return !m.CharControler.charPhysics.colliderHero.enabled; }

        ui.buttonSpecial.OnPointerClick(null);
        Assert.Equal((90, 40), (hero.health.hp, other.health.hp));
        Assert.Equal((true, false), (hero.immortalChar, other.immortalChar));
        Assert.Equal((true, false), (Hidden(hero), Hidden(other)));

        // Another player's cast arrives through that player's own view.
        foreach (var rpc in new[] { "RPCUltimateHealth", "RPCSpecialImmortal", "RPCSpecialInvisible" })
            other.photonView.RPC(rpc, PhotonTargets.All);
        // Arriving through the other's view, the three casts heal it from 40 to 90, protect it and
        // hide it, and the hero stays at 90.
        Assert.Equal((90, 90), (hero.health.hp, other.health.hp));
        Assert.Equal((true, true), (other.immortalChar, Hidden(other)));
    }

    [Fact]
    public void AStealthedHeroThatFiresShowsForThreeSecondsThenHidesAgain()
    {
        var hero = Level(out _, () =>
        {
            var view = Resources.Load<GameObject>("Hero").GetComponent<CharView>();
            view.bonusDamageIcon = Scene.Object("BonusIcon", view.gameObject);
            view.bonusDamageText = Scene.Ui<TMPro.TextMeshPro>("BonusText", view.gameObject);
        }).charModel;
        // As a stealth cast arrives at a client.
        hero.photonView.RPC("RPCSetBuffStealth", PhotonTargets.All, true);
        Assert.True(hero.IsStealth);

        // Firing breaks stealth within 60 frames. Stealth stays off through 2.5 s without firing
        // and is back by 3.1 s.
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => !hero.IsStealth, 60));
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 0f);
        EngineLoop.RunFor(2.5f);
        Assert.False(hero.IsStealth);
        EngineLoop.RunFor(0.6f);
        Assert.True(hero.IsStealth);
    }

    [Fact]
    public void AReusedGrenadeWithoutAShooterCreditsNoShooter()
    {
        var hero = Level(out _).charModel;
        Ez.Pooly.Pooly.Register("Boom", Scene.Object("Boom", null, false).AddComponent<ExplosionManager>().Also(e => e.gameObject.AddComponent<SphereCollider>()).gameObject);
        var grenade = Prefab<StartExplode>("Grenade", g =>
        {
            g.grenadeLauncher = true;
            g.namePart = new[] { "Boom" };
            g.rigidBody = g.gameObject.AddComponent<Rigidbody>();
            g.gameObject.AddComponent<BulletManager>();
        });
        ExplosionManager Throw(CharModel shooter)
        {
            // Each throw takes the grenade from the pool and 0.2 s later its explosion is
            // despawned, so the second throw may reuse the objects that carried the hero as
            // shooter.
            var shot = Ez.Pooly.Pooly.Spawn(grenade.transform, new Vector3(0f, 0f, 30f), Quaternion.identity);
            shot.GetComponent<BulletManager>().Fire(20, false, 0f, 100f, shooter, shooter != null ? shooter.transform : null, true);
            EngineLoop.RunFor(0.2f);
            shot.GetComponent<StartExplode>().Explode();
            var boom = Object.FindObjectOfType<ExplosionManager>();
            EngineLoop.RunFor(0.2f);
            Ez.Pooly.Pooly.Despawn(boom.transform);
            return boom;
        }

        Assert.Same(hero, Throw(hero).shooterModel);
        // A null shooter must replace the hero left from the first throw, not keep it.
        Assert.Null(Throw(null).shooterModel);
    }
}
