using System;
using System.Linq;
using GameSparks.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The menu after the start: its top bar's currency labels and the screens a test builds into it.</summary>
internal static class MenuScene
{
    /// <summary>Starts the game through to MainMenu, whose scene holds the top bar and what build adds.</summary>
    internal static void Start(Action build)
    {
        EngineLoop.RegisterScene("MainMenu", () => { Labels(); build(); });
        HeroControlTests.StartToMainMenu();
        EngineLoop.Frame();
    }

    /// <summary>Back to the Loading scene, as the game returns there, and on through its chain to MainMenu.</summary>
    internal static void Restart()
    {
        SceneManager.LoadScene(LoadingScene.Name);
        EngineLoop.Frame();
        Xunit.Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 3000));
        EngineLoop.Frame();
    }

    /// <summary>Coin and cartridge labels; their icons, where the flying currency lands, stand apart.</summary>
    internal static void Labels()
    {
        foreach (var currency in new[] { CurrencyType.COIN, CurrencyType.CARTRIDGE })
        {
            var go = Scene.Object(currency + "Label", null, false);
            var label = go.AddComponent<CurrencyLabel>().Also(l => { l.currency = currency; l.text = go.AddComponent<Text>(); });
            label.icon = Scene.Object("Icon", go).transform;
            label.icon.position = new Vector3(currency == CurrencyType.COIN ? 300 : 400, 500, 0);
            Scene.Activate(go);
        }
    }

    internal static CurrencyLabel Label(CurrencyType currency)
    {
        return UnityEngine.Object.FindObjectsOfType<CurrencyLabel>().First(l => l.currency == currency && l.icon != null);
    }

    /// <summary>True while a flying icon of the effect sits on the label's icon.</summary>
    internal static bool Landed(ResourcesFeedback feedback, CurrencyType currency)
    {
        return feedback.GetComponentsInChildren<Transform>().Any(t => t != feedback.transform && Vector3.Distance(t.position, Label(currency).icon.position) < 0.01f);
    }

    internal static long Balance(string currency) { return Convert.ToInt64(GameServer.Get("players.P0001.currencies." + currency)); }
}
