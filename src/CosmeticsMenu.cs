/*
 * Runs the cosmetics screen, which has one list of portal buttons and one of smoke buttons. Each
 * SelectCosmeticButtom works out its own owned and equipped flags in Setup. This menu tracks which
 * button of each kind is previewed and which is equipped. It shows the preview object whose name
 * matches the button's fxName, and it drives one shared action button in Buy, Equip or Equipped
 * mode. Pressing that button either equips the item through AccountData or opens a buy popup. The
 * popup offers an in-app purchase or 100 cartridges, and each path saves the item as owned and
 * equipped. Start must build the name dictionaries before ShowCosmetic or SetupHeroMesh can run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using I2.Loc;

public class CosmeticsMenu : MonoBehaviour
{
    public CharMenu.ButtonMode equipButtonModePortal;
    public CharMenu.ButtonMode equipButtonModeSmoke;
    public Color equipButtonBuy;
    public Color equipButtonEquip;
    public Color equipButtonAlreadyEquipped;
    public AudioClip soundPurchase;
    public AudioClip soundEquip;
    public AudioClip soundError;

    public Text textButtom;
    public Image bgButtom;

    public GameObject renderPortal;
    public GameObject renderSmoke;

    /// <summary>
    /// ID of the most recently selected button of either kind; ButtomEquip compares it with
    /// lastIDPortal and lastIDSmoke to decide which kind the action button acts on.
    /// </summary>
    int lastID;
    int lastIDPortal;
    int lastIDSmoke;
    /// <summary>
    /// ID last passed to SetEquipButtom; the buy popup uses it as the index into CosmeticsPacks for
    /// the displayed price.
    /// </summary>
    int lastIDButtom;
    string lastName;
    string productIdSave;

    [Header("Cosmetics Buttoms")]
    public SelectCosmeticButtom[] cosmeticButtomsPortal;
    public SelectCosmeticButtom[] cosmeticButtomsSmoke;
    /// <summary>
    /// The lastSelect fields hold the button currently equipped and the newSelect fields the button
    /// currently previewed; equipping moves hasEquip from the former to the latter.
    /// </summary>
    SelectCosmeticButtom lastSelectPortal;
    SelectCosmeticButtom lastSelectSmoke;
    SelectCosmeticButtom newSelectPortal;
    SelectCosmeticButtom newSelectSmoke;

    [Header("Cosmetics FX")]
    public List<GameObject> cosmeticsList;
    /// <summary>
    /// Keyed by GameObject name, so each button's fxName must equal its preview object's name; two
    /// objects with the same name make SetupFX throw.
    /// </summary>
    public Dictionary<string, GameObject> cosmecticsDictionary;
    /// <summary>
    /// Says which kind is being previewed; a selection sets one flag and clears the other.
    /// </summary>
    bool portalSelect;
    bool smokeSelect;

    [Header("HERO")]
    public GameObject heroes;
    public GameObject mike;
    public GameObject jenny;
    public GameObject tessa;
    public GameObject claude;
    public List<GameObject> heroListSkin;
    public List<string> heroSkinListID;
    public Dictionary<string, GameObject> heroesDictionary;

    public string fxName;
    /// <summary>
    /// AccountData key ("portalEquipped" or "smokeEquipped") under which a successful in-app
    /// purchase saves the equipped item.
    /// </summary>
    string fxEquippedInApp;

    void OnEnable()
    {
        // Button state is rebuilt whenever account data reloads while the menu is open, for
        // example after a purchase calls LoadData.
        Singleton<AccountData>.Instance.onDataLoaded += StartRefresh;
        // Rebuilds every button's flags each time the menu is shown.
        StartRefresh();
        // Unity runs OnEnable before Start, and smokeSelect is still false on the first enable, so
        // SetupHeroMesh never runs before heroesDictionary exists.
        if (smokeSelect)
        {
            SetupHeroMesh(Singleton<PlayerData>.Instance.equippedHeroSkin);
        }
    }

    void Start()
    {
        SetupFX();
        SetupHero();
        // These run after OnEnable's StartRefresh, so hasEquip is already set. The portal pass
        // also shows that preview and sets the action button, while the smoke pass only records
        // the selection. If several buttons report hasEquip, the last one in the array wins.
        StartRefreshSelectPortal();
        StartRefreshSelectSmoke();

        Debug.Log(Singleton<IAPManager>.Instance.CosmeticsPacks);
    }

    void OnDisable()
    {
        Singleton<AccountData>.Instance.onDataLoaded -= StartRefresh;
        // Setting the delegate to null drops every OnConfirmCosmeticPurchase subscription added by
        // the PurchaseInApp methods.
        Singleton<IAPManager>.Instance.onInAppPuchasedCosmetic = null;
    }

    /// <summary>
    /// Setup recomputes each button's flags from account data, whereas RefreshButtoms only repaints
    /// the current flags.
    /// </summary>
    void StartRefresh()
    {
        for (int i = 0; i < cosmeticButtomsPortal.Length; i++)
        {
            cosmeticButtomsPortal[i].Setup();
        }

        for (int i = 0; i < cosmeticButtomsSmoke.Length; i++)
        {
            cosmeticButtomsSmoke[i].Setup();
        }
    }

    void RefreshButtoms()
    {
        for (int i = 0; i < cosmeticButtomsPortal.Length; i++)
        {
            cosmeticButtomsPortal[i].RefreshButtom();
        }

        for (int i = 0; i < cosmeticButtomsSmoke.Length; i++)
        {
            cosmeticButtomsSmoke[i].RefreshButtom();
        }
    }

    void StartRefreshSelectPortal()
    {
        for (int i = 0; i < cosmeticButtomsPortal.Length; i++)
        {
            if (cosmeticButtomsPortal[i].hasEquip)
            {
                lastSelectPortal = cosmeticButtomsPortal[i];
                newSelectPortal = cosmeticButtomsPortal[i];
                lastIDPortal = cosmeticButtomsPortal[i].ID;
                SetEquipButtom(CharMenu.ButtonMode.ALREADY_EQUIPPED, lastIDPortal);
                ShowCosmetic(cosmeticButtomsPortal[i].fxName);
            }
        }
    }

    void StartRefreshSelectSmoke()
    {
        for (int i = 0; i < cosmeticButtomsSmoke.Length; i++)
        {
            if (cosmeticButtomsSmoke[i].hasEquip)
            {
                lastSelectSmoke = cosmeticButtomsSmoke[i];
                newSelectSmoke = cosmeticButtomsSmoke[i];
                lastIDSmoke = cosmeticButtomsSmoke[i].ID;
            }
        }
    }

    void SetEquipButtom(CharMenu.ButtonMode mode, int ID)
    {
        lastIDButtom = ID;

        switch (mode)
        {
            case CharMenu.ButtonMode.PURCHASE:
                bgButtom.color = equipButtonBuy;
                textButtom.text = ScriptLocalization.Get("Buy");
                break;

            case CharMenu.ButtonMode.EQUIP:
                bgButtom.color = equipButtonEquip;
                textButtom.text = ScriptLocalization.Get("Equip");
                break;

            case CharMenu.ButtonMode.ALREADY_EQUIPPED:
                bgButtom.color = equipButtonAlreadyEquipped;
                textButtom.text = ScriptLocalization.Get("Equipped");
                break;
        }
    }

    void ShowCosmetic(string _nameFX)
    {
        // Hides every preview, then shows one; a name missing from the dictionary throws
        // KeyNotFoundException.
        for (int i = 0; i < cosmeticsList.Count; i++)
        {
            cosmeticsList[i].SetActive(false);
        }

        cosmecticsDictionary[_nameFX].SetActive(true);
    }

    #region FX/Hero

    void SetupFX()
    {
        cosmecticsDictionary = new Dictionary<string, GameObject>();

        foreach (GameObject _go in cosmeticsList)
        {
            cosmecticsDictionary.Add(_go.name, _go);
        }
    }

    void SetupHero()
    {
        heroesDictionary = new Dictionary<string, GameObject>();

        foreach (GameObject _go in heroListSkin)
        {
            heroesDictionary.Add(_go.name, _go);
        }
    }

    void SetupHeroMesh(string _heroSkin)
    {
        mike.SetActive(false);
        jenny.SetActive(false);
        tessa.SetActive(false);
        claude.SetActive(false);

        for (int i = 0; i < heroListSkin.Count; i++)
        {
            heroListSkin[i].SetActive(false);
        }

        // Requires at least 12 skin IDs, in groups of three per hero: indexes 0-2 select mike, 3-5
        // jenny, 6-8 tessa and 9-11 claude. For example, the skin at heroSkinListID[4] turns on
        // jenny.
        if (_heroSkin == heroSkinListID[0] || _heroSkin == heroSkinListID[1] || _heroSkin == heroSkinListID[2])
        {
            mike.SetActive(true);
        }

        if (_heroSkin == heroSkinListID[3] || _heroSkin == heroSkinListID[4] || _heroSkin == heroSkinListID[5])
        {
            jenny.SetActive(true);
        }

        if (_heroSkin == heroSkinListID[6] || _heroSkin == heroSkinListID[7] || _heroSkin == heroSkinListID[8])
        {
            tessa.SetActive(true);
        }

        if (_heroSkin == heroSkinListID[9] || _heroSkin == heroSkinListID[10] || _heroSkin == heroSkinListID[11])
        {
            claude.SetActive(true);
        }

        // The equipped skin string must also be the name of an object in heroListSkin, or this
        // lookup throws.
        heroesDictionary[_heroSkin].SetActive(true);
    }

    #endregion

    #region MyRegion

    public void ButtomCosmeticPortal(SelectCosmeticButtom _selectButtom)
    {
        // Pressing the button already previewed only re-marks it as equipped when it is, and skips
        // the rebuild.
        if (lastIDPortal == _selectButtom.ID && portalSelect)
        {
            if (_selectButtom.hasEquip)
            {
                SetEquipButtom(CharMenu.ButtonMode.ALREADY_EQUIPPED, _selectButtom.ID);
            }

            return;
        }

        // The hero model is hidden for portal previews; smoke previews turn it back on with the
        // player's equipped skin.
        heroes.SetActive(false);
        lastIDPortal = _selectButtom.ID;
        newSelectPortal = _selectButtom;
        lastID = _selectButtom.ID;

        smokeSelect = false;
        portalSelect = true;

        renderPortal.SetActive(true);
        renderSmoke.SetActive(false);
        ShowCosmetic(_selectButtom.fxName);

        // Picks the mode with equipped first, then owned, then buy. For example, hasPurchase true
        // and hasEquip false gives Equip.
        if (newSelectPortal.hasEquip)
        {
            SetEquipButtom(CharMenu.ButtonMode.ALREADY_EQUIPPED, newSelectPortal.ID);
        }
        else if (!newSelectPortal.hasEquip && newSelectPortal.hasPurchase)
        {
            SetEquipButtom(CharMenu.ButtonMode.EQUIP, _selectButtom.ID);
        }
        else
        {
            SetEquipButtom(CharMenu.ButtonMode.PURCHASE, newSelectPortal.ID);
        }

        RefreshButtoms();
    }

    public void ButtomCosmeticSmoke(SelectCosmeticButtom _selectButtom)
    {
        if (lastIDSmoke == _selectButtom.ID && smokeSelect)
        {
            if (_selectButtom.hasEquip)
            {
                SetEquipButtom(CharMenu.ButtonMode.ALREADY_EQUIPPED, _selectButtom.ID);
            }

            return;
        }

        lastIDSmoke = _selectButtom.ID;
        newSelectSmoke = _selectButtom;
        lastID = _selectButtom.ID;

        heroes.SetActive(true);
        SetupHeroMesh(Singleton<PlayerData>.Instance.equippedHeroSkin);

        smokeSelect = true;
        portalSelect = false;

        renderPortal.SetActive(false);
        renderSmoke.SetActive(true);
        ShowCosmetic(_selectButtom.fxName);

        if (newSelectSmoke.hasEquip)
        {
            SetEquipButtom(CharMenu.ButtonMode.ALREADY_EQUIPPED, _selectButtom.ID);
        }
        else if (newSelectSmoke.hasPurchase && !newSelectSmoke.hasEquip)
        {
            SetEquipButtom(CharMenu.ButtonMode.EQUIP, newSelectSmoke.ID);
        }
        else
        {
            SetEquipButtom(CharMenu.ButtonMode.PURCHASE, newSelectSmoke.ID);
        }

        RefreshButtoms();
    }

    public void FXName(string _fxName)
    {
        fxName = _fxName;
    }

    #endregion

    #region Buy Equip

    /// <summary>
    /// Each check runs on its own, so when the portal and smoke IDs hold the same number, both
    /// branches run.
    /// </summary>
    public void ButtomEquip()
    {
        if (lastID == lastIDPortal)
        {
            PortalEquip();
        }

        if (lastID == lastIDSmoke)
        {
            SmokeEquip();
        }
    }

    void PortalEquip()
    {
        // Not owned: the popup's two callbacks are the in-app route and the 100-cartridge route,
        // and its price comes from CosmeticsPacks[lastIDButtom]. Owned and already equipped:
        // nothing happens.
        if (!newSelectPortal.hasPurchase)
        {
            if (soundPurchase != null)
                AudioManager.PlaySFX(soundPurchase);

            Modals.ShowQuestionPopupBuy(PurchaseInAppPortal, PurchasePortal, ScriptLocalization.Get("BuyItens") + ScriptLocalization.Get("SummonPortal") + " " + ScriptLocalization.Get(fxName), (Singleton<IAPManager>.Instance.GetLocalizedPrice(Singleton<IAPManager>.Instance.CosmeticsPacks[lastIDButtom].ProductId)), "100");
        }
        else if (!newSelectPortal.hasEquip)
        {
            if (soundEquip != null)
                AudioManager.PlaySFX(soundEquip);

            Modals.ShowLoading(string.Empty);

            // Saves the choice first, then moves hasEquip from the old equipped button to the new
            // one so the repaint shows exactly one as equipped.
            Singleton<AccountData>.Instance.SaveCosmetics("portalEquipped", newSelectPortal.fxName);

            lastIDPortal = newSelectPortal.ID;

            lastSelectPortal.hasEquip = false;
            lastSelectPortal = newSelectPortal;
            newSelectPortal.hasEquip = true;
            SetEquipButtom(CharMenu.ButtonMode.ALREADY_EQUIPPED, lastIDPortal);

            RefreshButtoms();
        }
    }

    void SmokeEquip()
    {
        if (!newSelectSmoke.hasPurchase)
        {
            if (soundPurchase != null)
                AudioManager.PlaySFX(soundPurchase);

            Modals.ShowQuestionPopupBuy(PurchaseInAppSmoke, PurchaseSmoke, ScriptLocalization.Get("BuyItens") + ScriptLocalization.Get("Smokes") + " " + ScriptLocalization.Get(fxName), (Singleton<IAPManager>.Instance.GetLocalizedPrice(Singleton<IAPManager>.Instance.CosmeticsPacks[lastIDButtom].ProductId)), "100");
        }
        else
        {
            if (soundEquip != null)
                AudioManager.PlaySFX(soundEquip);

            Modals.ShowLoading(string.Empty);

            Singleton<AccountData>.Instance.SaveCosmetics("smokeEquipped", newSelectSmoke.fxName);

            lastIDSmoke = newSelectSmoke.ID;

            lastSelectSmoke.hasEquip = false;
            lastSelectSmoke = newSelectSmoke;
            newSelectSmoke.hasEquip = true;
            SetEquipButtom(CharMenu.ButtonMode.ALREADY_EQUIPPED, lastIDSmoke);

            RefreshButtoms();
        }
    }

    #endregion

    void PurchaseInAppPortal()
    {
        // Subscribes before starting the purchase so the result callback is caught; each call adds
        // another subscription until OnDisable clears them.
        Singleton<IAPManager>.Instance.onInAppPuchasedCosmetic += OnConfirmCosmeticPurchase;
        lastName = newSelectPortal.fxName;
        fxEquippedInApp = "portalEquipped";
        // Indexes CosmeticsPacks by the button's ID, the same lookup VerifyBought uses for IDs
        // below 10.
        PurchaseInApp(Singleton<IAPManager>.Instance.CosmeticsPacks[newSelectPortal.ID].ProductId);
    }

    void PurchaseInAppSmoke()
    {
        Singleton<IAPManager>.Instance.onInAppPuchasedCosmetic += OnConfirmCosmeticPurchase;
        lastName = newSelectSmoke.fxName;
        fxEquippedInApp = "smokeEquipped";
        PurchaseInApp(Singleton<IAPManager>.Instance.CosmeticsPacks[newSelectSmoke.ID].ProductId);
    }

    void PurchasePortal()
    {
        // More than 99 means at least 100, the amount consumed: 100 passes, while 99 leads to the
        // store popup.
        if (Singleton<CurrencyManager>.Instance.Cartridge > 99)
        {
            Modals.ShowLoading(string.Empty);
            Debug.Log("ComproMiseravi");
            // Saves under fxName, the value last set through FXName, not the previewed button's
            // own fxName.
            Singleton<AccountData>.Instance.SaveCosmetics("portalEquipped", fxName);
            Singleton<AccountData>.Instance.BuyCosmetics("cosmeticList", fxName);
            Singleton<CurrencyManager>.Instance.ConsumeCurrency(100, CurrencyType.CARTRIDGE);
            Singleton<CurrencyManager>.Instance.UpdateCurrency();
            Singleton<AccountData>.Instance.LoadData(false);
            // Marks the action button using lastIDPortal, which the earlier selection set.
            SetEquipButtom(CharMenu.ButtonMode.ALREADY_EQUIPPED, lastIDPortal);
        }
        else
        {
            Debug.Log("NaoCompro");
            StartCoroutine(CallPopUp());
        }
    }

    void PurchaseSmoke()
    {

        if (Singleton<CurrencyManager>.Instance.Cartridge > 99)
        {
            Modals.ShowLoading(string.Empty);
            Debug.Log("ComproMiseravi");
            Singleton<AccountData>.Instance.SaveCosmetics("smokeEquipped", fxName);
            Singleton<AccountData>.Instance.BuyCosmetics("cosmeticList", fxName);
            Singleton<CurrencyManager>.Instance.ConsumeCurrency(100, CurrencyType.CARTRIDGE);
            Singleton<CurrencyManager>.Instance.UpdateCurrency();
            Singleton<AccountData>.Instance.LoadData(false);
            SetEquipButtom(CharMenu.ButtonMode.ALREADY_EQUIPPED, lastIDSmoke);
        }
        else
        {
            Debug.Log("NaoCompro");
            StartCoroutine(CallPopUp());
        }
    }

    IEnumerator CallPopUp()
    {
        // Waits 0.1 s of scaled time before offering to open the store.
        yield return new WaitForSeconds(0.1f);
        Modals.ShowQuestionPopup(OpenStore, null, ScriptLocalization.Get("noResources"), ScriptLocalization.Get("goToStore"), ScriptLocalization.Get("noThanks"));
    }

    /// <summary>
    /// Buttons are rebuilt whether or not the purchase succeeded. Only on success are the equip
    /// slot and the owned list saved, using fxEquippedInApp and fxName.
    /// </summary>
    public void OnConfirmCosmeticPurchase(bool sucessful)
    {
        StartRefresh();
        if (!sucessful)
        {
            return;
        }
        Singleton<AccountData>.Instance.SaveCosmetics(fxEquippedInApp, fxName);
        Singleton<AccountData>.Instance.BuyCosmetics("cosmeticList", fxName);
        SetEquipButtom(CharMenu.ButtonMode.ALREADY_EQUIPPED, lastID);
    }

    void PurchaseInApp(string productId)
    {
        IAPManager.Purchase(productId);
        productIdSave = productId;
    }

    void OpenStore()
    {
        // Looks up MainMenuControl on each call and opens the menu named "LojaMenu".
        FindObjectOfType<MainMenuControl>().OpenMenu("LojaMenu");
    }
}
