using System.Linq;
using GameSparks.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainMenuScene;

public class ShopTests : EngineTest, System.IDisposable
{
    public ShopTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    static Button Child(GameObject parent, string name) { return parent.transform.Find(name).GetComponent<Button>(); }

    static string[] Bar() { return bar.Select(l => l.text.text).ToArray(); }

    [Fact]
    public void BalancesShowAfterTheStartAndEveryLabelFollowsGrantsAndSpends()
    {
        Start();
        Assert.Equal(new[] { "500", "20", "3", "0" }, Bar());
        var store = Find<StoreMenuHandler>();

        control.OpenMenu("LojaMenu");
        EngineLoop.Frame();
        Assert.Equal("500", store.coinLabel.text.text);
        control.OpenMenu("CharMenu");
        Child(cheats.panel, "GiveGold").Tap();
        Assert.Equal("1000", Bar()[0]);
        control.OpenMenu("LojaMenu");
        Child(cheats.panel, "GiveGold").Tap();
        Child(cheats.panel, "GiveCartridge").Tap();
        Assert.Equal(1500, Server("currencies.COIN"));
        Assert.Equal(new[] { "1500", "520", "3", "0" }, Bar());
        Assert.Equal("1500", store.coinLabel.text.text);
        Assert.Equal("520", store.tapeLabel.text.text);

        Singleton<CurrencyManager>.Instance.ConsumeCurrency(400, CurrencyType.COIN);
        EngineLoop.RunFor(0.5f);
        Assert.Equal("1100", store.coinLabel.text.text);
        Assert.Equal("1100", Bar()[0]);
        Singleton<CurrencyManager>.Instance.ConsumeCurrency(5000, CurrencyType.COIN);
        EngineLoop.RunFor(0.5f);
        Assert.Equal(1100, Server("currencies.COIN"));
        Assert.Equal("1100", store.coinLabel.text.text);
        Assert.Equal("1100", Bar()[0]);
    }
}
