/*
 * Drives the MainMenu shop menus by tapping buttons, answering question popups and using a cheats
 * panel. After each step it checks both the labels and the player's data under players.P0001 on
 * the GameServer. A player starts with 500 coins and 20 cartridges, so each price can be read off
 * the balance after a purchase. The tests cover balances, the hero, weapon and cosmetic shops, and
 * store packs paid through UnityPurchasing, whose next purchase succeeds only when a test says so.
 */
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

    /// <summary>
    /// Returns null while the popup is hidden, so a test can assert that no question was asked at
    /// all.
    /// </summary>
    static string Asked(PopupQuestion popup) { return popup.gameObject.activeSelf ? popup.transform.Find("BodyText").GetComponent<Text>().text : null; }

    /// <summary>
    /// Yes taps PosButton and no taps NegButton. On the cosmetics buy popup, the negative answer
    /// pays with cartridges and the positive one goes through a money purchase.
    /// </summary>
    static void Answer(PopupQuestion popup, bool yes) { Child(popup.gameObject, yes ? "PosButton" : "NegButton").Tap(); }

    static PopupQuestion Question { get { return Singleton<Modals>.Instance.questionPopup; } }

    /// <summary>
    /// Reads the equipped id for a slot such as hero, hero_skin, weapon or weapon_skin from the
    /// player's data.
    /// </summary>
    static object Equipped(string slot) { return GameServer.Get("players.P0001.playerData." + slot); }

    [Fact]
    public void BalancesShowAfterTheStartAndEveryLabelFollowsGrantsAndSpends()
    {
        Start();
        // These are the four top bar labels, with coins first and cartridges second.
        Assert.Equal(new[] { "500", "20", "3", "0" }, Bar());
        var store = Find<StoreMenuHandler>();

        control.OpenMenu("LojaMenu");
        EngineLoop.Frame();
        Assert.Equal("500", store.coinLabel.text.text);
        control.OpenMenu("CharMenu");
        // Each GiveGold adds 500 coins and GiveCartridge adds 500 cartridges. Coins go 500, 1000,
        // 1500 and cartridges go 20 to 520, and the bar and store labels follow whichever menu is
        // open.
        Child(cheats.panel, "GiveGold").Tap();
        Assert.Equal("1000", Bar()[0]);
        control.OpenMenu("LojaMenu");
        Child(cheats.panel, "GiveGold").Tap();
        Child(cheats.panel, "GiveCartridge").Tap();
        Assert.Equal(1500, MenuScene.Balance("COIN"));
        Assert.Equal(new[] { "1500", "520", "3", "0" }, Bar());
        Assert.Equal("1500", store.coinLabel.text.text);
        Assert.Equal("520", store.tapeLabel.text.text);

        Singleton<CurrencyManager>.Instance.ConsumeCurrency(400, CurrencyType.COIN);
        EngineLoop.RunFor(0.5f);
        Assert.Equal("1100", store.coinLabel.text.text);
        Assert.Equal("1100", Bar()[0]);
        // 5000 exceeds the 1100 held, so the spend is refused and no label moves.
        Singleton<CurrencyManager>.Instance.ConsumeCurrency(5000, CurrencyType.COIN);
        EngineLoop.RunFor(0.5f);
        Assert.Equal(1100, MenuScene.Balance("COIN"));
        Assert.Equal("1100", store.coinLabel.text.text);
        Assert.Equal("1100", Bar()[0]);
    }

    [Fact]
    public void HeroShopPreviewsHeroesSellsASkinAndAHeroAtTheAskedPriceAndEquips()
    {
        Start();
        var shop = Find<CharMenu>();
        var skins = shop.charSkinsButtons;
        control.OpenMenu("CharMenu");
        EngineLoop.RunFor(0.25f);
        // Preview lists the models under the preview parent, so a single Ranger(Clone) means
        // exactly one hero is shown.
        Assert.Equal(new[] { "Ranger", "100", "Equipped", "Ranger(Clone)" }, new[] { shop.charName.text, shop.textHealth.text, shop.equipButtonText.text, Preview(shop) });

        skins[1].Tap();
        Assert.Equal("Buy", shop.equipButtonText.text);
        shop.equipButton.Tap();
        // Skin 1 costs 15 tapes, and 20 - 15 leaves 5. The bought skin is equipped at once.
        Assert.Equal("Do you want to buy Ranger skin \nDesert for: 15 tapes?", Asked(Question));
        Answer(Question, true);
        Assert.Equal(5, MenuScene.Balance("CARTRIDGE"));
        Assert.Equal(skins[1].id, Equipped("hero_skin"));
        Assert.Equal("Equipped", shop.equipButtonText.text);

        shop.chars[1].Tap();
        Assert.Equal(new[] { "Medic", "120", "Buy", "Medic(Clone)" }, new[] { shop.charName.text, shop.textHealth.text, shop.equipButtonText.text, Preview(shop) });
        // Medic is not owned, so its paid skin reads Blocked until the hero is bought through its
        // Classic skin.
        Assert.Equal("Blocked", Pick(skins[1], shop.equipButtonText));
        skins[0].Tap();
        shop.equipButton.Tap();
        Assert.Equal("Do you want to buy Medic skin \nClassic for: 800 coins?", Asked(Question));
        Answer(Question, true);
        // 800 coins exceed the 500 held. Answering yes to the shortage popup closes the hero menu
        // and opens LojaMenu, and no coins are spent.
        Assert.Equal("You do not have enough resources.", Asked(Question));
        Answer(Question, true);
        Assert.Equal(new[] { false, true }, new[] { "CharMenu", "LojaMenu" }.Select(m => control.menus.First(g => g.name == m).activeSelf));
        Assert.Equal(500, MenuScene.Balance("COIN"));

        // GiveGold makes 1000 coins. The 800-coin purchase leaves 200 and equips both the Medic
        // hero and its Classic skin.
        Child(cheats.panel, "GiveGold").Tap();
        control.OpenMenu("CharMenu");
        EngineLoop.RunFor(0.25f);
        shop.chars[1].Tap();
        shop.equipButton.Tap();
        Assert.Equal("Do you want to buy Medic skin \nClassic for: 800 coins?", Asked(Question));
        Answer(Question, true);
        Assert.Equal(200, MenuScene.Balance("COIN"));
        Assert.Equal(new object[] { MainMenuScene.Medic, skins[0].id }, new[] { Equipped("hero"), Equipped("hero_skin") });
        Assert.Equal("Equipped", shop.equipButtonText.text);
        Assert.Equal("Buy", Pick(skins[1], shop.equipButtonText));

        shop.chars[0].Tap();
        // Ranger's Classic skin is owned, so the button offers Equip. Equipping it switches the
        // hero back to Ranger as well.
        Assert.Equal("Equip", Pick(skins[0], shop.equipButtonText));
        shop.equipButton.Tap();
        Assert.Equal(new object[] { MainMenuScene.Ranger, skins[0].id }, new[] { Equipped("hero"), Equipped("hero_skin") });
        Assert.Equal("Equipped", shop.equipButtonText.text);
    }

    [Fact]
    public void WeaponShopShowsStatsSellsAWeaponThenItsSkinAndEquipsButNotALockedSkin()
    {
        Start();
        var shop = Find<WeaponMenu>();
        var skins = shop.weaponSkinButtons;
        control.OpenMenu("WeaponMenu");
        EngineLoop.RunFor(0.25f);
        // The starting weapon shows 10 damage and 12 bullets per magazine.
        Assert.Equal(new[] { "10", "12", "Equipped" }, new[] { shop.damageText.text, shop.bulletsInMagText.text, shop.equipButtonText.text });

        shop.weapons[1].Tap();
        Assert.Equal(new[] { "8", "6", "Buy" }, new[] { shop.damageText.text, shop.bulletsInMagText.text, shop.equipButtonText.text });
        Assert.Equal("Blocked", Pick(skins[1], shop.equipButtonText));
        // The Shotgun is not owned, so buying its 400-coin Classic skin buys and equips the weapon
        // too: 500 - 400 = 100.
        skins[0].Tap();
        shop.equipButton.Tap();
        Assert.Equal("Do you want to buy Shotgun skin \nClassic for: 400 coins?", Asked(Question));
        Answer(Question, true);
        Assert.Equal(100, MenuScene.Balance("COIN"));
        Assert.Equal(new object[] { MainMenuScene.Shotgun, skins[0].id }, new[] { Equipped("weapon"), Equipped("weapon_skin") });

        Assert.Equal("Buy", Pick(skins[1], shop.equipButtonText));
        shop.equipButton.Tap();
        Assert.Equal("Do you want to buy Shotgun skin \nCamo for: 12 tapes?", Asked(Question));
        Answer(Question, true);
        // Camo costs 12 tapes: 20 - 12 = 8. It stays equipped until Classic, now offered as Equip,
        // is equipped again.
        Assert.Equal(8, MenuScene.Balance("CARTRIDGE"));
        Assert.Equal(skins[1].id, Equipped("weapon_skin"));
        Assert.Equal("Equip", Pick(skins[0], shop.equipButtonText));
        shop.equipButton.Tap();
        Assert.Equal(skins[0].id, Equipped("weapon_skin"));
        Assert.Equal("Equipped", shop.equipButtonText.text);

        shop.weapons[0].Tap();
        // The first weapon's skin 1 needs level 4. Tapping equip opens no question, spends nothing
        // and leaves the skin out of the WEAPONSKIN inventory.
        Assert.Equal("Level required: 4", Pick(skins[1], shop.equipButtonText));
        shop.equipButton.Tap();
        Assert.Null(Asked(Question));
        Assert.Equal(8, MenuScene.Balance("CARTRIDGE"));
        Assert.DoesNotContain(skins[1].id, (System.Collections.Generic.List<object>)GameServer.Get("players.P0001.inventory.WEAPONSKIN"));
    }

    [Fact]
    public void ARefusedSkinPurchaseLeavesTheSkinUnboughtAndALockedWeaponsSkinWithoutItsOwnLevelShowsTheWeapons()
    {
        // 100 coins cannot pay the Shotgun's 400-coin Classic skin. The seeded metadata lists one
        // weapon skin id under fame level 0 before the scene starts.
        GameServer.Set("players.P0001.currencies.COIN", 100);
        GameServer.Set("metadata.FameLevel.0.weapon_skin", new System.Collections.Generic.List<object> { "5c20000000000000000000b2" });
        Start();
        var shop = Find<WeaponMenu>();
        var skins = shop.weaponSkinButtons;
        control.OpenMenu("WeaponMenu");
        EngineLoop.RunFor(0.25f);

        shop.weapons[1].Tap();
        skins[0].Tap();
        shop.equipButton.Tap();
        Answer(Question, true);
        Assert.Equal("You do not have enough resources.", Asked(Question));
        Answer(Question, false);
        // Refusing the shortage popup leaves the skin's price panel shown, so the skin stays
        // unbought.
        Assert.True(skins[0].GetComponent<SelectSkinWeapon>().pricePanel.activeSelf);

        shop.weapons[2].Tap();
        Assert.Equal("Snow", skins[1].GetComponent<SelectSkinWeapon>().buttonText.text);
        // The locked third weapon's Snow skin asks for level 2.
        Assert.Equal("Level required: 2", Pick(skins[1], shop.equipButtonText));
    }

    [Fact]
    public void EachSkinPurchaseRefreshesItsShopOnceAndLaterReloadsLeaveTheShopsAlone()
    {
        Start();
        var shop = Find<WeaponMenu>();
        control.OpenMenu("WeaponMenu");
        EngineLoop.RunFor(0.25f);
        shop.weapons[1].Tap();
        shop.weaponSkinButtons[0].Tap();
        shop.equipButton.Tap();
        Answer(Question, true);
        // The Classic Shotgun skin costs 400, leaving 100. Afterwards the third weapon's button
        // shows its level object.
        Assert.Equal(100, MenuScene.Balance("COIN"));
        shop.weapons[2].Tap();
        var rifleLevel = shop.weapons[2].GetComponent<SelectWeaponButton>().levelObj;
        Assert.True(rifleLevel.activeSelf);

        var heroes = Find<CharMenu>();
        control.OpenMenu("CharMenu");
        EngineLoop.RunFor(0.25f);
        heroes.charSkinsButtons[1].Tap();
        heroes.equipButton.Tap();
        Answer(Question, true);
        // The hero skin costs 15 tapes, and 20 - 15 = 5. The weapon shop's level object is still
        // active after this purchase.
        Assert.Equal(5, MenuScene.Balance("CARTRIDGE"));
        Assert.True(rifleLevel.activeSelf);

        heroes.charSkinsButtons[0].Tap();
        // Equipping after a 1.5-second wait must still apply the Classic skin and leave the hero
        // preview shown.
        EngineLoop.RunFor(1.5f);
        heroes.equipButton.Tap();
        Assert.Equal(heroes.charSkinsButtons[0].id, Equipped("hero_skin"));
        Assert.True(heroes.renderHERO.activeSelf);
    }

    [Fact]
    public void CosmeticsSellAndEquipAPortalAndASmokeForCartridgesAndReequipTheFirst()
    {
        Start();
        var shop = Find<CosmeticsMenu>();
        var buy = Singleton<Modals>.Instance.questionPopupBuy;
        control.OpenMenu("CosmeticsMenu");
        EngineLoop.RunFor(0.25f);
        Assert.Equal("Equipped", shop.textButtom.text);

        Assert.Equal("Buy", Pick(shop.cosmeticButtomsPortal[1], shop.textButtom));
        // With 20 cartridges the fire portal cannot be paid, so the cartridge answer leads to the
        // shortage popup and nothing is spent.
        shop.bgButtom.Tap();
        Assert.Equal("Buy the summoning portal FX_portal_fire", Asked(buy));
        Answer(buy, false);
        Assert.Equal("You do not have enough resources.", Asked(Question));
        Answer(Question, false);
        Assert.Equal(20, MenuScene.Balance("CARTRIDGE"));

        Child(cheats.panel, "GiveCartridge").Tap();
        shop.bgButtom.Tap();
        Answer(buy, false);
        // GiveCartridge makes 520. The portal costs 100, leaving 420, and it is equipped at once.
        Assert.Equal(420, MenuScene.Balance("CARTRIDGE"));
        Assert.Equal("FX_portal_fire", GameServer.Get("players.P0001.scriptData.portalEquipped"));
        Assert.Equal("Equipped", shop.textButtom.text);

        Assert.Equal("Buy", Pick(shop.cosmeticButtomsSmoke[1], shop.textButtom));
        shop.bgButtom.Tap();
        Assert.Equal("Buy the smoke Smoke_Red", Asked(buy));
        Answer(buy, false);
        // The red smoke also costs 100: 420 - 100 = 320.
        Assert.Equal(320, MenuScene.Balance("CARTRIDGE"));
        Assert.Equal("Smoke_Red", GameServer.Get("players.P0001.scriptData.smokeEquipped"));
        Assert.Equal("Equipped", shop.textButtom.text);

        Assert.Equal("Equip", Pick(shop.cosmeticButtomsPortal[0], shop.textButtom));
        shop.bgButtom.Tap();
        Assert.Equal("FX_revive_respawn", GameServer.Get("players.P0001.scriptData.portalEquipped"));
        Assert.Equal("Equipped", shop.textButtom.text);
        // The owned cosmetics list holds the two items the player started with, then the purchases
        // in the order they were bought.
        Assert.Equal(new[] { "FX_revive_respawn", "WalkSmoke", "FX_portal_fire", "Smoke_Red" }, Singleton<AccountData>.Instance.cosmeticList);
    }

    [Fact]
    public void CosmeticsKeepTheEquippedPortalBeforeAnyPickAndFollowAPurchaseAfterReopening()
    {
        GameServer.Set("players.P0001.scriptData.cosmeticList", new System.Collections.Generic.List<object> { "FX_revive_respawn", "WalkSmoke", "FX_portal_fire" });
        GameServer.Set("players.P0001.scriptData.portalEquipped", "FX_portal_fire");
        GameServer.Set("players.P0001.scriptData.smokeEquipped", "WalkSmoke");
        GameServer.Set("players.P0001.currencies.CARTRIDGE", 200);
        Start();
        var shop = Find<CosmeticsMenu>();
        var buy = Singleton<Modals>.Instance.questionPopupBuy;
        control.OpenMenu("CosmeticsMenu");
        EngineLoop.RunFor(0.25f);
        // Tapping the button before picking any cosmetic leaves the seeded FX_portal_fire
        // equipped.
        shop.bgButtom.Tap();
        Assert.Equal("Equipped", shop.textButtom.text);
        Assert.Equal("FX_portal_fire", GameServer.Get("players.P0001.scriptData.portalEquipped"));

        control.OpenMenu("LojaMenu");
        // The smoke purchase happens after leaving for the store and reopening the cosmetics menu.
        control.OpenMenu("CosmeticsMenu");
        EngineLoop.RunFor(0.25f);
        Assert.Equal("Buy", Pick(shop.cosmeticButtomsSmoke[1], shop.textButtom));
        shop.bgButtom.Tap();
        Answer(buy, false);
        Assert.Equal(100, MenuScene.Balance("CARTRIDGE"));
        Assert.Equal("Equip", Pick(shop.cosmeticButtomsSmoke[0], shop.textButtom));
        // 200 - 100 = 100. The bought smoke is now Equipped, and WalkSmoke offers Equip.
        Assert.Equal("Equipped", Pick(shop.cosmeticButtomsSmoke[1], shop.textButtom));
    }

    [Fact]
    public void StorePacksGrantNothingUnpaidTheCoinExchangeTradesAndAPaidStarterPackUnlocks()
    {
        GameServer.Set("players.P0001.currencies.CARTRIDGE", 100);
        Start();
        var store = Find<StoreMenuHandler>();
        control.OpenMenu("LojaMenu");
        EngineLoop.RunFor(0.25f);
        Assert.Equal("Free", store.transform.Find("FreeCoinText").GetComponent<Text>().text);

        // Without nextPurchaseSucceeds set, the tape pack is not paid, so neither the balance nor
        // the label changes.
        Child(store.gameObject, "TapePack0").Tap();
        Assert.Equal(100, MenuScene.Balance("CARTRIDGE"));
        Assert.Equal("100", store.tapeLabel.text.text);

        Child(store.gameObject, "CoinPack0").Tap();
        Assert.Equal("Do you want to exchange\n\n<size=60>50</size> tapes for<size=60>500</size> coins?", Asked(Question));
        Answer(Question, true);
        // 50 of the 100 tapes buy 500 coins. That gives 500 + 500 = 1000 coins and 100 - 50 = 50
        // tapes on the store labels and the bar.
        Assert.Equal(new[] { 1000L, 50L }, new[] { MenuScene.Balance("COIN"), MenuScene.Balance("CARTRIDGE") });
        Assert.Equal(new[] { "1000", "50" }, new[] { store.coinLabel.text.text, store.tapeLabel.text.text });
        Assert.Equal(new[] { "1000", "50" }, Bar().Take(2));

        UnityEngine.Purchasing.UnityPurchasing.nextPurchaseSucceeds = true;
        store.starterPack2.transform.Tap();
        // Once paid, only the second starter pack is hidden. It stores its flag as the string true
        // and adds the Medic hero and the Shotgun to the inventory.
        Assert.Equal(new[] { true, false, true }, new[] { store.starterPack1, store.starterPack2, store.starterPack3 }.Select(p => p.activeSelf));
        Assert.Equal("true", GameServer.Get("players.P0001.scriptData.starterPack2Purchased"));
        Assert.Contains(MainMenuScene.Medic, (System.Collections.Generic.List<object>)GameServer.Get("players.P0001.inventory.HERO"));
        Assert.Contains(MainMenuScene.Shotgun, (System.Collections.Generic.List<object>)GameServer.Get("players.P0001.inventory.WEAPON"));
    }

    [Fact]
    public void BillingAnswersReachTheStoreOnlyAsPaid()
    {
        Start();
        var store = Find<StoreMenuHandler>();
        control.OpenMenu("LojaMenu");
        EngineLoop.RunFor(0.25f);

        Child(store.gameObject, "CoinPack0").Tap();
        Answer(Question, true);
        // 20 tapes cannot cover the 50 the exchange asks, so both balances stay at their start
        // values.
        Assert.Equal(new[] { 500L, 20L }, new[] { MenuScene.Balance("COIN"), MenuScene.Balance("CARTRIDGE") });

        store.starterPack1.transform.Tap();
        Assert.True(store.starterPack1.activeSelf);
        Assert.Null(GameServer.Get("players.P0001.scriptData.starterPack1Purchased"));
        // An unpaid starter pack stays on sale, writes no flag and leaves the account non-premium.
        Assert.False(Singleton<AccountData>.Instance.premiumUser);

        UnityEngine.Purchasing.UnityPurchasing.nextPurchaseSucceeds = true;
        Child(store.gameObject, "TapePack0").Tap();
        Assert.Equal(120, MenuScene.Balance("CARTRIDGE"));
        Assert.Equal(new[] { "120", "120" }, new[] { store.tapeLabel.text.text, Bar()[1] });
        Assert.True(store.starterPack1.activeSelf);
        // A paid tape pack adds 100, so 20 + 100 = 120 on the store label and the bar. It also
        // marks the account premium while the first starter pack stays on sale.
        Assert.True(Singleton<AccountData>.Instance.premiumUser);
    }

    [Fact]
    public void ACosmeticBoughtWithMoneyIsOwnedAndEquippedOnlyOncePaid()
    {
        Start();
        control.OpenMenu("LojaMenu");
        EngineLoop.RunFor(0.25f);
        var shop = Find<CosmeticsMenu>();
        var buy = Singleton<Modals>.Instance.questionPopupBuy;
        control.OpenMenu("CosmeticsMenu");
        EngineLoop.RunFor(0.25f);

        shop.cosmeticButtomsPortal[1].Tap();
        shop.bgButtom.Tap();
        // Unpaid, the money purchase leaves the portal at Buy and keeps the default portal
        // equipped.
        Answer(buy, true);
        Assert.Equal("Buy", Pick(shop.cosmeticButtomsPortal[1], shop.textButtom));
        Assert.Equal("FX_revive_respawn", GameServer.Get("players.P0001.scriptData.portalEquipped"));

        UnityEngine.Purchasing.UnityPurchasing.nextPurchaseSucceeds = true;
        shop.bgButtom.Tap();
        Answer(buy, true);
        Assert.Equal("FX_portal_fire", GameServer.Get("players.P0001.scriptData.portalEquipped"));
        Assert.Equal("Equipped", shop.textButtom.text);
        Assert.True(shop.cosmeticButtomsPortal[1].hasPurchase);
        // Paid with money, the portal is owned and equipped while the 20 cartridges stay
        // untouched.
        Assert.Equal(20, MenuScene.Balance("CARTRIDGE"));
    }

    /// <summary>
    /// Joins the preview parent's child names with commas, so two models would show up as two
    /// names.
    /// </summary>
    static string Preview(CharMenu shop) { return string.Join(",", Enumerable.Range(0, shop.characterParent.childCount).Select(i => shop.characterParent.GetChild(i).name)); }

    /// <summary>
    /// Taps the skin first, since the equip text follows the selected skin.
    /// </summary>
    static string Pick(Component skin, Text equipText) { skin.Tap(); return equipText.text; }
}
