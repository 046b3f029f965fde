/*
 * Checks the daily reward popup and the daily crate in the menu. The popup opens only once the
 * player has a display name, pays one day per round, and opens again when the saved claim day on
 * the server is old. Tapping Next on the crate asks the server for its loot, then steps through
 * the currency amounts. The chest can pay its coins and cartridges once more after a rewarded
 * video is ready. A separate check shows that an inventory slot follows only the last weapon given
 * to it.
 */
using System.Linq;
using GameSparks.Server;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyRewardTests : EngineTest, System.IDisposable
{
    public DailyRewardTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    /// <summary>
    /// Static so BuildMenu can hand its objects to the tests; every BuildMenu call replaces them.
    /// </summary>
    static DailyRewardPopup popup;
    static CratePanel crate;

    // The menu's daily reward popup (seven days, each day's button claiming) and the daily crate with its ad chest.
    static void BuildMenu()
    {
        var root = Scene.Object("DailyReward", null, false);
        popup = root.AddComponent<DailyRewardPopup>();
        var panel = Scene.Object("Panel", root, false);
        var feedback = Scene.Ui<ResourcesFeedback>("Feedback", root).Set("coinIcon", Scene.Object("CoinIcon", root, false)).Set("tapeIcon", Scene.Object("TapeIcon", root, false));
        popup.Set("popupParent", Scene.Object("PopupParent", root, false)).Set("panel", panel).Set("resourcesFeedback", feedback);
        // Seven day items, each with three hidden icons, a day label, a value label and a button.
        popup.items = Enumerable.Range(0, 7).Select(i =>
        {
            var item = Scene.Ui<RewardItem>("Day" + i, panel);
            item.icons = Enumerable.Range(0, 3).Select(k => Scene.Ui<Image>("Icon" + k, item.gameObject).gameObject.Also(o => o.SetActive(false))).ToArray();
            var button = Scene.Ui<Button>("Button", item.gameObject);
            // Every day's button calls the same GetReward, so the day that gets paid is decided by
            // the popup, not by which button is tapped.
            button.onClick.AddListener(popup.GetReward);
            return item.Set("dayText", Scene.Ui<Text>("DayText", item.gameObject)).Set("valueText", Scene.Ui<Text>("Value", item.gameObject)).Set("button", button);
        }).ToArray();
        Scene.Activate(root);

        root = Scene.Object("Crate", null, false);
        crate = root.AddComponent<CratePanel>();
        crate.closedChest = Scene.Object("ClosedChest", root);
        crate.openedChest = Scene.Object("OpenedChest", root, false);
        // The opened chest shows the coin and cartridge amounts, and its Duplicate button asks to
        // pay them again.
        var chest = crate.openedChest.AddComponent<GameChest>().Set("coinText", Scene.Ui<Text>("Coins", crate.openedChest)).Set("cartridgeText", Scene.Ui<Text>("Cartridges", crate.openedChest));
        Scene.Ui<Button>("Duplicate", crate.openedChest).onClick.AddListener(chest.OnClickDuplicateReward);
        // The first Next opens the crate through the server; the next taps step through the
        // currency rewards.
        Scene.Ui<Button>("Next", root).onClick.AddListener(crate.ShowLoot);
        crate.currencyRewardGO = Scene.Object("CurrencyReward", root, false);
        crate.currencyRewardGO.AddComponent<Animator>();
        var item = crate.currencyRewardGO.AddComponent<ChestItem>();
        item.amountText = Scene.Ui<Text>("Amount", item.gameObject);
        item.names = new[] { Scene.Ui<Text>("Name", item.gameObject) };
        item.images = new Image[0];
        var label = Scene.Object("Label", item.gameObject, false);
        // The label uses its own Text and its own transform as the icon.
        item.currencyLabel = label.AddComponent<CurrencyLabel>().Also(l => { l.text = label.AddComponent<Text>(); l.icon = label.transform; });
        Scene.Activate(label);
        crate.weaponRewardGO = Scene.Object("WeaponReward", root, false);
        Scene.Activate(root);
    }

    static bool Open(Component c, string name) { return c.transform.Find(name).gameObject.activeSelf; }
    static void Tap(Component c, string name) { c.transform.Find(name).GetComponent<Button>().OnPointerClick(null); }

    static WeaponData Weapon(string id)
    {
        // The weapon data loads by script from its id once its object is woken.
        var data = Scene.Object("Weapon" + id, null, false).AddComponent<WeaponData>().Also(d => d.loadType = WeaponLoadType.SCRIPT);
        Scene.Activate(data.gameObject);
        data.LoadData(id);
        return data;
    }

    [Fact]
    public void ACrateTheServerRefusesClosesItsLoadingAndAWeaponSlotFollowsOnlyTheWeaponLastGiven()
    {
        MenuScene.Start(BuildMenu);
        GameServer.Online = false;
        // With the server offline the crate's loading popup opens and then closes within half a
        // second.
        Tap(crate, "Next");
        Assert.True(Modals.Instance.loadingPopup.gameObject.activeSelf);
        EngineLoop.RunFor(0.5f);
        Assert.False(Modals.Instance.loadingPopup.gameObject.activeSelf);
        GameServer.Online = true;

        var go = Scene.Object("Slot", null, false);
        var slot = go.AddComponent<InventoryItem>().Also(i => { i.plus = new GameObject[0]; i.rarityColors = new[] { Color.white }; });
        slot.Also(i => { i.weaponName = Scene.Ui<Text>("Name", go); i.weaponPower = Scene.Ui<Text>("Power", go); i.rarityImage = Scene.Ui<Image>("Rarity", go); i.weaponImage = Scene.Ui<Image>("Icon", go); });
        // The slot holds the pistol first and is then given the shotgun; reloading the pistol
        // afterwards must not bring the pistol back onto the slot.
        var pistol = slot.data = Weapon(MainMenuScene.Pistol);
        Scene.Activate(go);
        slot.SetupWeapon(Weapon(MainMenuScene.Shotgun));
        pistol.LoadData(MainMenuScene.Pistol, true);
        EngineLoop.RunFor(0.1f);
        Assert.Equal("Shotgun", slot.weaponName.text);
    }

    [Fact]
    public void TheDailyRewardWaitsForANameAndPaysEachDayOnceTheCratePaysItsLootAndItsChestDoublesForAVideo()
    {
        MenuScene.Start(BuildMenu);
        // With no display name on the server the popup stays closed, and after a name is set a
        // restart opens it.
        Assert.False(Open(popup, "PopupParent"));

        GameServer.Set("players.P0001.displayName", "Ana");
        MenuScene.Restart();
        Assert.True(Open(popup, "PopupParent"));
        Assert.Equal(new[] { "Day 01", "100" }, new[] { popup.items[0].transform.Find("DayText").GetComponent<Text>().text, popup.items[0].transform.Find("Value").GetComponent<Text>().text });
        // Tapping day 2 and then day 1 pays only day 1's 100 coins, giving 600, and closes the
        // panel; a restart the same day does not reopen it.
        Tap(popup.items[1], "Button");
        Tap(popup.items[0], "Button");
        EngineLoop.RunFor(1.5f);
        Assert.Equal(600, MenuScene.Balance("COIN"));
        Assert.Equal(20, MenuScene.Balance("CARTRIDGE"));
        Assert.False(Open(popup, "Panel"));
        MenuScene.Restart();
        Assert.False(Open(popup, "PopupParent"));

        // An old claim date makes the next day claimable; day 1 now reads "Collected" and the taps
        // pay day 2's 2 cartridges, giving 22.
        GameServer.Set("players.P0001.dailyReward.claimedDay", "2000-01-01");
        MenuScene.Restart();
        Assert.Equal("Collected", popup.items[0].transform.Find("Value").GetComponent<Text>().text);
        Tap(popup.items[0], "Button");
        Tap(popup.items[1], "Button");
        EngineLoop.RunFor(1.5f);
        Assert.Equal(600, MenuScene.Balance("COIN"));
        Assert.Equal(22, MenuScene.Balance("CARTRIDGE"));

        Tap(crate, "Next");
        Assert.True(Modals.Instance.loadingPopup.gameObject.activeSelf);
        Assert.True(EngineLoop.RunUntil(() => crate.openedChest.activeSelf, 60));
        EngineLoop.Frame();
        Assert.False(Modals.Instance.loadingPopup.gameObject.activeSelf);
        // The loot is measured as the change from 600 coins, 22 cartridges and the starting 3
        // soda.
        long gold = MenuScene.Balance("COIN") - 600, diamonds = MenuScene.Balance("CARTRIDGE") - 22, fuel = MenuScene.Balance("SODA") - 3;
        var shown = new[] { crate.currencyRewardGO.GetComponent<ChestItem>().amountText.text, null, null };
        // Two more Next taps show the other two amounts. The amounts are compared sorted, so the
        // order they are shown in does not matter.
        for (int i = 1; i < 3; i++) { Tap(crate, "Next"); shown[i] = crate.currencyRewardGO.GetComponent<ChestItem>().amountText.text; }
        Assert.Equal(new[] { gold, diamonds, fuel }.Select(n => n.ToString()).OrderBy(s => s), shown.OrderBy(s => s));
        Assert.Equal(new[] { gold.ToString(), diamonds.ToString() }, new[] { crate.openedChest.transform.Find("Coins").GetComponent<Text>().text, crate.openedChest.transform.Find("Cartridges").GetComponent<Text>().text });

        // Without a ready video, Duplicate pays nothing. With one, coins and cartridges rise by
        // the loot a second time and the chest closes.
        EngineLoop.RunFor(6.5f);
        Tap(crate.openedChest.transform, "Duplicate");
        EngineLoop.RunFor(0.5f);
        Assert.Equal(600 + gold, MenuScene.Balance("COIN"));
        RewardBasedVideoAd.Instance.MakeReady();
        Tap(crate.openedChest.transform, "Duplicate");
        EngineLoop.RunFor(0.5f);
        Assert.Equal(600 + 2 * gold, MenuScene.Balance("COIN"));
        Assert.Equal(22 + 2 * diamonds, MenuScene.Balance("CARTRIDGE"));
        Assert.False(crate.openedChest.activeSelf);
    }
}
