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
        return HeroControlTests.StartLevel(out zombie, 100, () =>
        {
            var hero = Resources.Load<GameObject>("Hero");
            hero.tag = "Player";
            hero.AddComponent<SphereCollider>().radius = 0.5f;
            GameObject.Find("Main Camera").AddComponent<CamShakeSimple>();
            build?.Invoke();
        });
    }

    // A prefab the level references: built inactive, then made an asset.
    internal static T Prefab<T>(string name, System.Action<T> set = null) where T : Component
    {
        var c = Scene.Object(name, null, false).AddComponent<T>();
        set?.Invoke(c);
        EngineLoop.RegisterResource(name, c.gameObject);
        return c;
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
        string Shown() => Object.FindObjectsOfType<DamageTextManager>().Select(t => t.damageText.text + (t.damageText.color == t.criticalColor ? "c" : "")).Last();

        health.Damage(30);
        Assert.Equal("30", Shown());
        health.Damage(20, true);
        Assert.Equal("20!c", Shown());
        EngineLoop.RunFor(0.3f);
        Assert.Equal(0.5f, hud.charModel.characterHealthBar._liveBar.fillAmount);
        Assert.Equal(0.5f, hud.charModel.GetComponentInChildren<HealthBar>().liveBar.transform.localScale.x);
        Assert.True(blood.imageLowHP.color.a > 0f);

        health.Damage(60);
        EngineLoop.RunFor(2f);
        Assert.Equal(0f, hud.charModel.GetComponentInChildren<HealthBar>().liveBar.transform.localScale.x);
        Assert.Equal(0f, blood.imageLowHP.color.a);
        Assert.True(blood.redFade.activeSelf);
        Assert.False(blood.greenFade.activeSelf);
        health.Damage(10);
        Assert.Equal(1, deaths);
    }
}
