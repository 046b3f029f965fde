/*
 * Builds the MainMenu scene by hand for the shop tests. Start registers Build as the scene's
 * builder and the hero model resources, runs the game to the main menu, and waits until the
 * account has an equipped portal and the first currency label shows a balance. Build assembles
 * every object inactive, wires each button's onClick to its menu's method, then activates the root
 * once. The static control, bar and cheats fields keep what the last Build made, so Find and the
 * tests read them after Start.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene as the shop jobs need it: an EventSystem, the currency bar, the cheat panel and the menu panels
/// (Home, CharMenu, WeaponMenu, CosmeticsMenu, LojaMenu), each with the fields its scene sets. Shared by the shop tests.
/// </summary>
internal static class MainMenuScene
{
    /// <summary>
    /// Item ids carried by the hero and weapon buttons; the pistol id is also the weapon MatchScene
    /// gives bots.
    /// </summary>
    internal const string Ranger = "5ac7ad267f45b87c8afedde2", Medic = "5ac7ad597f45b87c8afeddf1", Brute = "5ac7ad707f45b87c8afeddf9";
    internal const string Pistol = "5ac7af81023aeb73f8bab4b2", Shotgun = "5ac7af62023aeb73f8bab4a9", Rifle = "5ac7af9a023aeb73f8bab4b6";

    /// <summary>
    /// Set by each Build; null until the MainMenu scene has been loaded once.
    /// </summary>
    internal static MainMenuControl control;
    /// <summary>
    /// One label per CurrencyType in the enum's order; Start treats bar[0] leaving "0" as the sign
    /// that balances have arrived.
    /// </summary>
    internal static CurrencyLabel[] bar;
    internal static CheatCodes cheats;

    /// <summary>The start through to this scene, with the hero models the hero shop previews.</summary>
    internal static MainMenuControl Start()
    {
        // Registered before the run, so reaching MainMenu builds this scene rather than an empty
        // one.
        EngineLoop.RegisterScene("MainMenu", Build);
        foreach (var hero in new[] { "Ranger", "Medic", "Brute" })
        {
            // One inactive body is registered as the hero model and as all four skin resources, so
            // any skin the shop loads gets the same Animator, CharCustomization and
            // SkinnedMeshRenderer.
            var body = Scene.Object(hero, null, false);
            body.AddComponent<Animator>();
            body.AddComponent<CharCustomization>().skinnedMesh = body.AddComponent<SkinnedMeshRenderer>();
            EngineLoop.RegisterResource(hero, body);
            // Skin resource paths take the form hero/hero_skin, e.g. Ranger/Ranger_Classic.
            foreach (var skin in new[] { "Classic", "Desert", "Night", "Rust" }) EngineLoop.RegisterResource(hero + "/" + hero + "_" + skin, body);
        }
        HeroControlTests.StartToMainMenu();
        // Fails the test unless, within RunUntil's limit of 600, the portal is set and the first
        // bar label shows something other than 0.
        Xunit.Assert.True(EngineLoop.RunUntil(() => Singleton<AccountData>.Instance.portalEquipped != null && bar[0].text.text != "0", 600));
        return control;
    }

    /// <summary>A tap as the EventSystem gives it: the press selects the button, the click runs it.</summary>
    internal static void Tap(this Component target)
    {
        // target must carry a Button. Both events use the current EventSystem, which only exists
        // once Build has run.
        var button = target.GetComponent<Button>();
        button.OnPointerDown(new PointerEventData(EventSystem.current));
        button.OnPointerClick(new PointerEventData(EventSystem.current));
        // A quarter second of frames lets work started by the click settle before the test checks.
        EngineLoop.RunFor(0.25f);
    }

    /// <summary>
    /// Searches the panels in control.menus order and returns the first T found; First throws when
    /// no panel has one.
    /// </summary>
    internal static T Find<T>() where T : Component { return control.menus.Select(m => m.GetComponent<T>()).First(c => c != null); }

    internal static Button Btn(string name, GameObject parent, UnityAction onClick) { return On(Scene.Object(name, parent), onClick); }

    static Button On(GameObject target, UnityAction onClick)
    {
        var button = target.AddComponent<Button>();
        // A null onClick leaves the button bare, for callers that add their own listener later
        // with the component they just built.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static Text Txt(string name, GameObject parent) { return Scene.Ui<Text>(name, parent); }

    static Image Img(string name, GameObject parent) { return Scene.Ui<Image>(name, parent); }

    /// <summary>
    /// An empty iconStructs array rather than none, so IconChanger has a table to look through.
    /// </summary>
    static IconChanger Icon(GameObject on) { return on.AddComponent<IconChanger>().Also(i => i.iconStructs = new InterfaceIconStruct[0]); }

    static CurrencyLabel Label(string name, GameObject parent, CurrencyType currency)
    {
        var label = Txt(name, parent).gameObject.AddComponent<CurrencyLabel>();
        label.currency = currency;
        // The label's own transform is used as its icon.
        label.icon = label.transform;
        return label;
    }

    static void Build()
    {
        Scene.Object("EventSystem").AddComponent<EventSystem>();
        // Root built inactive so no component wakes before its fields are set; Scene.Activate at
        // the end wakes the whole tree at once.
        var root = Scene.Object("MainMenu", null, false);
        control = root.AddComponent<MainMenuControl>();
        control.heroAlert = Scene.Object("HeroAlert", root);
        control.weaponAlert = Scene.Object("WeaponAlert", root);
        // Enum order decides the bar's order, so bar[0] is the first CurrencyType.
        bar = Enum.GetValues(typeof(CurrencyType)).Cast<CurrencyType>().Select(c => Label("Bar" + c, root, c)).ToArray();
        cheats = root.AddComponent<CheatCodes>();
        cheats.panel = Scene.Object("CheatPanel", root, false);
        Btn("GiveGold", cheats.panel, cheats.GiveGold);
        Btn("GiveCartridge", cheats.panel, cheats.GiveCartridge);
        // Home is a bare object. The four shop panels come from the builders below, in this order,
        // and Find picks the first match in this order.
        control.menus = new[] { Scene.Object("Home"), CharShop(), WeaponShop(), Cosmetics(), Store() };
        // SetParent with false keeps each panel's local transform instead of re-expressing its
        // world position.
        foreach (var menu in control.menus) menu.transform.SetParent(root.transform, false);
        Scene.Activate(root);
    }

    static GameObject CharShop()
    {
        var panel = Scene.Object("CharMenu", null, false);
        var menu = panel.AddComponent<CharMenu>();
        menu.textHealth = Txt("Health", panel);
        menu.textSpeed = Txt("Speed", panel);
        menu.charName = Txt("Name", panel);
        menu.equipButton = Img("Equip", panel);
        // The equip Image's object also carries the Button that runs Equip.
        On(menu.equipButton.gameObject, menu.Equip);
        menu.equipButtonText = Txt("EquipText", panel);
        menu.renderHERO = Scene.Object("Render", panel);
        menu.characterParent = Scene.Object("CharacterParent", panel).transform;
        menu.iconManager = Icon(panel);
        // One hero button per id. CharData holds the id, and the click hands that CharData to
        // SelectChar.
        menu.chars = new[] { Ranger, Medic, Brute }.Select(id =>
        {
            var data = Btn("Hero" + id, panel, null).gameObject.AddComponent<CharData>().Also(d => d.id = id);
            // The lambda captures this button's own data, so each click selects its own hero.
            data.GetComponent<Button>().onClick.AddListener(() => menu.SelectChar(data));
            var select = data.gameObject.AddComponent<SelectCharacterButtom>();
            select.buttonBG = Img("BG", data.gameObject);
            select.buttonIcon = Img("Icon", data.gameObject);
            return data;
        }).ToArray();
        // Two skin buttons; only index 0 is flagged firstSkin.
        menu.charSkinsButtons = Enumerable.Range(0, 2).Select(i =>
        {
            var data = Scene.Object("Skin" + i, panel).AddComponent<CharSkinData>();
            var select = data.gameObject.AddComponent<SelectSkinCharacter>();
            Icon(data.gameObject);
            On(data.gameObject, select.ChangeSkin);
            select.charMenu = menu;
            select.firstSkin = i == 0;
            select.buttonBG = Img("BG", data.gameObject);
            select.charBG = Img("CharBG", data.gameObject);
            select.buttonText = Txt("Name", data.gameObject);
            select.priceText = Txt("Price", data.gameObject);
            select.textLvl = Txt("Level", data.gameObject);
            select.pricePanel = Scene.Object("PricePanel", data.gameObject);
            select.coinSprite = Scene.Object("Coin", data.gameObject);
            select.cartridgeSprite = Scene.Object("Cartridge", data.gameObject);
            return data;
        }).ToArray();
        return panel;
    }

    static GameObject WeaponShop()
    {
        var panel = Scene.Object("WeaponMenu", null, false);
        var menu = panel.AddComponent<WeaponMenu>();
        menu.damageText = Txt("Damage", panel);
        menu.bulletsInMagText = Txt("Mag", panel);
        menu.rateOfFireText = Txt("RateOfFire", panel);
        menu.reloadSpeed = Txt("Reload", panel);
        menu.criticalChance = Txt("Critical", panel);
        menu.stability = Txt("Stability", panel);
        menu.handling = Txt("Handling", panel);
        menu.range = Txt("Range", panel);
        menu.weaponName = Txt("Name", panel);
        menu.equipButton = Img("Equip", panel);
        On(menu.equipButton.gameObject, menu.Equip);
        menu.equipButtonText = Txt("EquipText", panel);
        menu.meshFilter = panel.AddComponent<MeshFilter>();
        menu.meshRenderer = panel.AddComponent<MeshRenderer>();
        menu.iconManager = Icon(panel);
        menu.renderWEAPON = Scene.Object("Render", panel);
        menu.pivotEffect = Scene.Object("Pivot", panel).transform;
        menu.weapons = new[] { Pistol, Shotgun, Rifle }.Select(id =>
        {
            // Weapons are marked to load as METADATA, and the click passes this WeaponData to
            // SelectWeapon.
            var data = Btn("Weapon" + id, panel, null).gameObject.AddComponent<WeaponData>().Also(d => { d.id = id; d.loadType = WeaponLoadType.METADATA; });
            data.GetComponent<Button>().onClick.AddListener(() => menu.SelectWeapon(data));
            var select = data.gameObject.AddComponent<SelectWeaponButton>();
            select.ID = id;
            select.buttonBG = Img("BG", data.gameObject);
            select.buttonSelectBG = Img("SelectBG", data.gameObject);
            select.levelObj = Scene.Object("Level", data.gameObject);
            select.textLvl = Txt("LevelText", select.levelObj);
            return data;
        }).ToArray();
        menu.weaponSkinButtons = Enumerable.Range(0, 2).Select(i =>
        {
            // Two weapon skins; index 0 is flagged first on both its WeaponSkinData and its
            // SelectSkinWeapon.
            var data = Scene.Object("Skin" + i, panel).AddComponent<WeaponSkinData>().Also(d => d.first = i == 0);
            var select = data.gameObject.AddComponent<SelectSkinWeapon>();
            Icon(data.gameObject);
            On(data.gameObject, select.ChangeSkin);
            select.weaponMenu = menu;
            select.first = i == 0;
            select.buttonSelection = Img("Selection", data.gameObject);
            select.weaponBG = Img("WeaponBG", data.gameObject);
            select.buttonText = Txt("Name", data.gameObject);
            select.priceText = Txt("Price", data.gameObject);
            select.starText = Txt("Level", data.gameObject);
            select.pricePanel = Scene.Object("PricePanel", data.gameObject);
            select.levelPanel = Scene.Object("LevelPanel", data.gameObject);
            select.coinSprite = Scene.Object("Coin", data.gameObject);
            select.cartridgeSprite = Scene.Object("Cartridge", data.gameObject);
            return data;
        }).ToArray();
        return panel;
    }

    static GameObject Cosmetics()
    {
        var panel = Scene.Object("CosmeticsMenu", null, false);
        var menu = panel.AddComponent<CosmeticsMenu>();
        menu.textButtom = Txt("EquipText", panel);
        menu.bgButtom = Img("Equip", panel);
        On(menu.bgButtom.gameObject, menu.ButtomEquip);
        menu.renderPortal = Scene.Object("RenderPortal", panel);
        menu.renderSmoke = Scene.Object("RenderSmoke", panel);
        menu.heroes = Scene.Object("Heroes", panel, false);
        menu.mike = Scene.Object("Mike", menu.heroes);
        menu.jenny = Scene.Object("Jenny", menu.heroes);
        menu.tessa = Scene.Object("Tessa", menu.heroes);
        menu.claude = Scene.Object("Claude", menu.heroes);
        // Skin ids in runs of up to three with blanks between. Blanks get no model, so
        // heroListSkin has six entries, while heroSkinListID, padded with four more blanks, has
        // twelve and keeps each id at its index.
        var skins = new[] { "5c10000000000000000000a1", "5c10000000000000000000a2", "", "5c10000000000000000000b1", "5c10000000000000000000b2", "", "5c10000000000000000000c1", "5c10000000000000000000c2" };
        menu.heroSkinListID = skins.Concat(new[] { "", "", "", "" }).ToList();
        menu.heroListSkin = skins.Where(s => s != "").Select(s => Scene.Object(s, menu.heroes, false)).ToList();
        var portals = new[] { "FX_revive_respawn", "FX_portal_fire" };
        var smokes = new[] { "WalkSmoke", "Smoke_Red" };
        // Portals then smokes, four inactive effect objects in that order.
        menu.cosmeticsList = portals.Concat(smokes).Select(n => Scene.Object(n, panel, false)).ToList();
        // Buttons 0-3 sell the cosmetics packs; 10 and up are the free ones every player has.
        menu.cosmeticButtomsPortal = new[] { Cosmetic(menu, portals[0], 10, true), Cosmetic(menu, portals[1], 0, true) };
        menu.cosmeticButtomsSmoke = new[] { Cosmetic(menu, smokes[0], 11, false), Cosmetic(menu, smokes[1], 1, false) };
        return panel;
    }

    static SelectCosmeticButtom Cosmetic(CosmeticsMenu menu, string fx, int id, bool portal)
    {
        // Btn adds FXName as the first listener, so each click names its effect before the portal
        // or smoke handler runs with this button.
        var button = Btn(fx + "Button", menu.gameObject, () => menu.FXName(fx)).gameObject.AddComponent<SelectCosmeticButtom>();
        button.GetComponent<Button>().onClick.AddListener(() => { if (portal) menu.ButtomCosmeticPortal(button); else menu.ButtomCosmeticSmoke(button); });
        button.ID = id;
        button.fxName = fx;
        button.buttomBG = Img("BG", button.gameObject);
        button.imageIcon = Img("Icon", button.gameObject);
        return button;
    }

    static GameObject Store()
    {
        var panel = Scene.Object("LojaMenu", null, false);
        var store = panel.AddComponent<StoreMenuHandler>();
        // Set fills the named fields and returns the object, so calls chain; it is used for every
        // store field not assigned directly.
        store.Set("freeCoinButton", Scene.Ui<Button>("FreeCoin", panel)).Set("freeTapeButton", Scene.Ui<Button>("FreeTape", panel));
        store.Set("freeCoinImage", Img("FreeCoinImage", panel)).Set("freeCoinImageBG", Img("FreeCoinBG", panel));
        store.Set("freeTapeImage", Img("FreeTapeImage", panel)).Set("freeTapeImageBG", Img("FreeTapeBG", panel));
        store.Set("freeTexts", new[] { Txt("FreeCoinText", panel), Txt("FreeTapeText", panel) });
        // Empty promo and tape price text arrays rather than none.
        store.Set("promoPriceTexts", new Text[0]).Set("tapePriceTexts", new Text[0]);
        // Three starter price texts, one for each starter pack button below.
        store.Set("starterPriceTexts", Enumerable.Range(0, 3).Select(i => Txt("StarterPrice" + i, panel)).ToArray());
        var feedback = Scene.Ui<ResourcesFeedback>("ResourcesFeedback", panel);
        feedback.Set("coinIcon", Scene.Object("CoinIcon", feedback.gameObject, false)).Set("tapeIcon", Scene.Object("TapeIcon", feedback.gameObject, false));
        store.Set("resourcesFeedback", feedback);
        store.coinLabel = Label("Coin", panel, CurrencyType.COIN);
        store.tapeLabel = Label("Tape", panel, CurrencyType.CARTRIDGE);
        // Only pack 0 of tapes and of coins gets a button.
        Btn("TapePack0", panel, () => store.OnClickTapePack(0));
        Btn("CoinPack0", panel, () => store.OnClickCoinPack(0));
        // StarterPack1 to StarterPack3 call OnClickStarterPack with indexes 0 to 2.
        store.starterPack1 = Btn("StarterPack1", panel, () => store.OnClickStarterPack(0)).gameObject;
        store.starterPack2 = Btn("StarterPack2", panel, () => store.OnClickStarterPack(1)).gameObject;
        store.starterPack3 = Btn("StarterPack3", panel, () => store.OnClickStarterPack(2)).gameObject;
        return panel;
    }
}
