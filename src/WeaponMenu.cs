/*
 * Shows a weapon's stats and skins, previews the chosen skin's mesh, and drives one equip button
 * whose mode decides what a click does. OnEnable refreshes each weapon and selects the equipped
 * one; SelectWeapon fills the stats and loads the skin buttons, and ChangeSkin loads the skin
 * model and picks the button mode from level requirements, ownership and equipped state. Equip
 * either equips an owned skin through PlayerData or opens a purchase popup. An accepted purchase
 * is sent to GameSparks as a PURCHASE_ITEM event and, on success, equips the skin and waits for
 * PlayerData's next data load through OnSkinEquipped.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ez.Pooly;

public class WeaponMenu : MonoBehaviour
{
    public Text damageText;
    public Text bulletsInMagText;
    public Text rateOfFireText;
    public Text reloadSpeed;
    public Text criticalChance;
    public Text stability;
    public Text handling;
    public Text range;
    public Text weaponName;
    public Localize localize;
    public Image equipButton;
    public Text equipButtonText;
    /// <summary>
    /// Last mode passed to SetEquipButton; Equip reads it to decide whether a click does anything.
    /// </summary>
    public EquipButtonMode equipButtonMode;

    WeaponData chosenWeapon;
    public WeaponSkinData chosenSkin;
    /// <summary>
    /// Filled by index from the selected weapon's skins list, so that list needs at least as many
    /// entries as there are buttons.
    /// </summary>
    public WeaponSkinData[] weaponSkinButtons;

    public WeaponData[] weapons;

    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;
    public WeaponSkinData[] selectSkinWeapons;

    public Color equipButtonBuy;
    public Color equipButtonNoWeapon;
    public Color equipButtonEquipped;
    public Color equipButtonEnabled;
    public Color equipButtonBlocked;

    public AudioClip soundPurchase;
    public AudioClip soundEquip;
    public AudioClip soundError;

    public IconChanger iconManager;

    public GameObject renderWEAPON;
    public Transform pivotEffect;


    string tapeOrcoin;

    /// <summary>
    /// Lets ChangeSkin skip repeated calls for the same skin id.
    /// </summary>
    private string lastSkinID;
    int requirementLevel;

    /// <summary>
    /// Copied from the chosen skin's first flag; picks the currency word in the purchase popup and
    /// which game services check runs after a purchase.
    /// </summary>
    bool firtConfirm = false;

    /// <summary>
    /// Passed to LoadData as overrideProtection. Unity runs OnEnable before Start, and OnDisable
    /// resets this to false, so the first SelectWeapon after each activation does not force a
    /// reload of unchanged skin ids.
    /// </summary>
    private bool screenActivationCompleted = false;

    /// <summary>
    /// Set by SelectWeapon and ChangeSkin; AcceptSkinPurchase calls it after a successful purchase.
    /// </summary>
    private SelectSkinWeapon selectSkin;

    void Start()
    {
        screenActivationCompleted = true;
    }

    private void OnEnable()
    {
        for (int i = 0; i < weapons.Length; i++)
        {

            weapons[i].RefreshData();
            // Only the weapon whose id matches the equipped weapon is selected, and its localized
            // name is shown.
            if (weapons[i].id == PlayerData.Instance.equippedWeapon)
            {
                SelectWeapon(weapons[i]);
                
                Debug.Log("SELECTING: " + weapons[i].WeaponName);

                weaponName.text = ScriptLocalization.Get(weapons[i].WeaponName);
            }
        }

        // The spawn effect and render delay play each time the menu is enabled.
        StartCoroutine(IEOpenRender());
    }

    private void OnDisable()
    {
        PlayerData.Instance.OnDataLoaded -= CheckEquippedSkinFeedback;
        renderWEAPON.SetActive(false);
        screenActivationCompleted = false;
    }
    public void ChangeSkin(WeaponSkinData skinData)
    {
        
        Debug.Log("Debug Log");

        // Selecting the skin already shown does nothing, not even the button update.
        if(lastSkinID == skinData.id)
        {
            return;
        }

        if(this.transform.gameObject.activeSelf == true)
        {
            StartCoroutine(IEOpenRender());
        }
        

        chosenSkin = skinData;
        lastSkinID = skinData.id;
        firtConfirm = skinData.first;
        Debug.Log("URL: " + "Weapon_Skins/" + MetaData.Instance.weapons[chosenWeapon.id].GetString("weapon_name") + "/" + MetaData.Instance.weaponSkin[chosenSkin.id].GetString("skin_name"));
        // The mesh and the materials come from the same Resources prefab at
        // Weapon_Skins/<weapon_name>/<skin_name>, built from MetaData names.
        meshFilter.mesh = Resources.Load<MeshFilter>("Weapon_Skins/" + MetaData.Instance.weapons[chosenWeapon.id].GetString("weapon_name") + "/" + MetaData.Instance.weaponSkin[chosenSkin.id].GetString("skin_name")).sharedMesh;
        meshRenderer.materials = Resources.Load<MeshRenderer>("Weapon_Skins/" + MetaData.Instance.weapons[chosenWeapon.id].GetString("weapon_name") + "/" + MetaData.Instance.weaponSkin[chosenSkin.id].GetString("skin_name")).sharedMaterials;
        iconManager.SetIcon(skinData.id);

        // The weapon's level requirement is checked before the skin's; either lock returns before
        // selectSkin is updated.
        if (MetaData.Instance.weapons[chosenWeapon.id].BaseData.ContainsKey("requirement") && (int)MetaData.Instance.weapons[chosenWeapon.id].BaseData["requirement"] > AccountData.Instance.level)
        {
            SetEquipButton(EquipButtonMode.NOT_UNLOCKED);
            return;
        }
        if (MetaData.Instance.weaponSkin[skinData.id].BaseData.ContainsKey("requirement") && (int)MetaData.Instance.weaponSkin[skinData.id].BaseData["requirement"] > AccountData.Instance.level)
        {
            SetEquipButton(EquipButtonMode.NOT_UNLOCKED);
            return;
        }
        // Equipped takes priority over owned, which takes priority over the purchase cases.
        if (PlayerData.Instance.equippedWeaponSkin == skinData.id)
        {
            SetEquipButton(EquipButtonMode.EQUIPPED);
        }
        else if (skinData.hasSkin)
        {
            SetEquipButton(EquipButtonMode.EQUIP);
        }
        else if (!chosenWeapon.hasWeapon)
        {
            if (skinData.first)
                SetEquipButton(EquipButtonMode.PURCHASE, chosenWeapon.HardPrice, chosenWeapon.SoftPrice);
            else
                SetEquipButton(EquipButtonMode.BLOCKED);
        }
        else if (chosenWeapon.hasWeapon)
        {
            SetEquipButton(EquipButtonMode.PURCHASE, skinData.hardPrice, skinData.softPrice);
        }

        selectSkin = skinData.GetComponent<SelectSkinWeapon>();

    }

    IEnumerator IEOpenRender()
    {
        Pooly.Spawn("FX_weapon_respawnUI", pivotEffect.position, Quaternion.identity); 
        // Hides the weapon render for 0.5s while the spawn effect plays at pivotEffect, then shows
        // it again.
        renderWEAPON.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        renderWEAPON.SetActive(true);
    }
    
    
    public void SelectWeapon(WeaponData weapon)
    {
        // Reselecting the same weapon leaves the stats and skin buttons untouched.
        if (chosenWeapon == weapon)
            return;

        damageText.text = weapon.Damage.ToString();
        bulletsInMagText.text = weapon.MagSize.ToString();
        rateOfFireText.text = weapon.RateOfFire.ToString();
        reloadSpeed.text = weapon.ReloadSpeed.ToString() + " s";
        criticalChance.text = weapon.CriticalChance.ToString() + " %";
        stability.text = weapon.Stability.ToString();
        handling.text = weapon.Handling.ToString();
        range.text = weapon.Range.ToString();
        if (localize != null)
            localize.SetTerm(weapon.WeaponName);

        // Only sets the button to NOT_UNLOCKED; there is no return, so the skin buttons still
        // load.
        if (MetaData.Instance.weapons[weapon.id].BaseData.ContainsKey("requirement") && (int)MetaData.Instance.weapons[weapon.id].BaseData["requirement"] > AccountData.Instance.level)
        {
            SetEquipButton(EquipButtonMode.NOT_UNLOCKED);
        }

        for (int i = 0; i < weaponSkinButtons.Length; i++)
        {
            // dataLoaded is cleared first and LoadData sets it back only when it actually reloads,
            // so a button that keeps the same id without override stays false, and Equip ignores
            // it.
            weaponSkinButtons[i].dataLoaded = false;
            weaponSkinButtons[i].LoadData(weapon.skins[i], screenActivationCompleted);
        }
        // From here on, later weapon selections force each skin button to reload.
        screenActivationCompleted = true;

        bool defaultEquip = true;

        // defaultEquip stays true only if none of this weapon's skins is the equipped skin.
        for (int i = 0; i < weapon.skins.Count; i++)
        {
            if (weapon.skins[i] == PlayerData.Instance.equippedWeaponSkin)
            {
                defaultEquip = false;
            }
        }
        
        chosenWeapon = weapon;

        if (defaultEquip)
        {
            // With no skin of this weapon equipped, the first skin button is marked
            // defaultToEquip.
            weaponSkinButtons[0].gameObject.GetComponent<SelectSkinWeapon>().defaultToEquip = true;
        }
        selectSkin = weaponSkinButtons[0].gameObject.GetComponent<SelectSkinWeapon>();
    }

    public void SetEquipButton(EquipButtonMode mode, int hardPrice = 0, int softPrice = 0)
    {
        // The button and its text are made visible in every mode.
        equipButtonMode = mode;
        equipButton.gameObject.SetActive(true);
        equipButtonText.gameObject.SetActive(true);

        switch (mode)
        {
            case EquipButtonMode.EQUIP:
                equipButton.color = equipButtonEnabled;
                equipButtonText.text = ScriptLocalization.Get("Equip");
                break;
            case EquipButtonMode.EQUIPPED:

                equipButton.color = equipButtonEquipped;
                equipButtonText.text = ScriptLocalization.Get("Equipped");
                break;
            case EquipButtonMode.PURCHASE:
                equipButton.color = equipButtonBuy;

                equipButtonText.text = ScriptLocalization.Get("Buy");

                break;
            case EquipButtonMode.NOWEAPON:
                equipButton.color = equipButtonNoWeapon;
                equipButtonText.text = ScriptLocalization.Get("WeaponNecessary");
                break;
            case EquipButtonMode.BLOCKED:
                equipButton.color = equipButtonBlocked;
               equipButtonText.text = ScriptLocalization.Get("Blocked");
                break;
            // The level shown comes from the skin when the chosen skin is not the first and has its
            // own requirement, else from the weapon.
            case EquipButtonMode.NOT_UNLOCKED:
                if (!chosenSkin.first && MetaData.Instance.weaponSkin[chosenSkin.id].GetInt("requirement") != null)
                {
                    requirementLevel = MetaData.Instance.weaponSkin[chosenSkin.id].GetInt("requirement").Value;
                }
                else
                {
                    requirementLevel = MetaData.Instance.weapons[chosenWeapon.id].GetInt("requirement").Value;
                }
                equipButton.color = equipButtonBlocked;
               equipButtonText.text =ScriptLocalization.Get("levelRequired") + ": " + requirementLevel;
                break;
        }
    }

    public void Equip()
    {
        // Clicks do nothing while the skin data is loading or the mode is EQUIPPED, BLOCKED or
        // NOT_UNLOCKED; EQUIP, PURCHASE and NOWEAPON pass.
        if (!chosenSkin.dataLoaded || equipButtonMode == EquipButtonMode.EQUIPPED || equipButtonMode == EquipButtonMode.BLOCKED || equipButtonMode == EquipButtonMode.NOT_UNLOCKED)
            return;

        // An unowned skin opens the purchase popup instead of equipping.
        if (!chosenSkin.hasSkin)
        {
            OpenSkinPurchase();
            return;
        }

        if (soundEquip != null)
            AudioManager.PlaySFX(soundEquip);

        // The previous weapon id is captured before EquipItem so its button can be unlocked
        // afterwards.
        string oldSelected = PlayerData.Instance.equippedWeapon;

        Modals.ShowLoading(string.Empty);

        PlayerData.Instance.EquipItem(chosenWeapon.id, chosenSkin.id, "NULL", "NULL");

        ChangeSelectedButton(chosenWeapon.id, oldSelected);

        SetEquipButton(EquipButtonMode.EQUIPPED);
    }

    private void ChangeSelectedButton(string newSelected, string oldSelected)
    {
        // The old weapon's button gets LockWeapon(false) and the new one LockWeapon(false, true);
        // when both ids match, the same button receives both calls in that order.
        for (int i = 0; i < weapons.Length; i++)
        {
            if (weapons[i].id == oldSelected)
            {
                weapons[i].GetComponent<SelectWeaponButton>().LockWeapon(false);
            }

            if (weapons[i].id == newSelected)
            {
                weapons[i].GetComponent<SelectWeaponButton>().LockWeapon(false, true);
            }
        }
    }

    void OnDestroy()
    {
        // Removes OnSkinEquipped in case a purchase left it subscribed when the menu is destroyed.
        PlayerData.Instance.OnDataLoaded -= OnSkinEquipped;
    }

    public void OpenSkinPurchase()
    {
        // The first skin of a weapon is priced in coin, any other skin in tape.
        if(firtConfirm == true)
        {
            tapeOrcoin = I2.Loc.ScriptLocalization.Get("coin");
        } else {
            tapeOrcoin = I2.Loc.ScriptLocalization.Get("tape");
        }
        // The price shown is hardPrice plus softPrice; e.g. hard 0 and soft 500 show 500.
        string description = I2.Loc.ScriptLocalization.Get("DoBuy") + " " + I2.Loc.ScriptLocalization.Get(chosenWeapon.WeaponName) + " skin \n" + I2.Loc.ScriptLocalization.Get(chosenSkin.skinName) + " " + I2.Loc.ScriptLocalization.Get("for") + ": " + (chosenSkin.hardPrice + chosenSkin.softPrice) + " " + tapeOrcoin + "?";


        // Accepting runs AcceptSkinPurchase; declining has no callback.
        Modals.ShowQuestionPopup(AcceptSkinPurchase, 
            null, 
            description, 
            string.Empty,string.Empty);
    }

    private void AcceptSkinPurchase()
    {
        Modals.ShowLoading(string.Empty);

        Debug.Log("Stats: " + chosenSkin.id + " Skin STORE  WEAPONSKIN");
        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("PURCHASE_ITEM")
            .SetEventAttribute("META_ID", chosenSkin.id)
            .SetEventAttribute("META_NAME", "WeaponSkins")
            .SetEventAttribute("REASON", "STORE")
            .SetEventAttribute("TYPE", "WEAPONSKIN")
            .Send((response) => {

                // Any error response is shown as a lack of resources, with an offer to open the
                // store.
                if (response.HasErrors)
                {

                    Modals.ShowQuestionPopup(OpenStore,
                        null,
                        I2.Loc.ScriptLocalization.Get("noResources"),
                        I2.Loc.ScriptLocalization.Get("goToStore"), I2.Loc.ScriptLocalization.Get("noThanks"));

                    if (soundError != null)
                        AudioManager.PlaySFX(soundError);
                }
                else
                {

                    SetEquipButton(EquipButtonMode.EQUIPPED);
                    selectSkin.AcceptSkinPurchase();

                    if (soundPurchase != null)
                        AudioManager.PlaySFX(soundPurchase);

                    Dictionary<string, object> eventParam = new Dictionary<string, object>();
                    eventParam.Add("WEAPON_SKIN", MetaData.Instance.weaponSkin[chosenSkin.id].GetString("skin_name"));
                    AnalyticsHandler.Instance.RegisterEvent("WEAPON_SKIN_PURCHASE", eventParam);

                    // OnSkinEquipped removes itself, so it runs once, on the reload after equipping.
                    PlayerData.Instance.OnDataLoaded += OnSkinEquipped;


                    PlayerData.Instance.EquipItem(chosenWeapon.id, chosenSkin.id, "NULL", "NULL");

                    // Every owned weapon's button is unlocked.
                    for (int i = 0; i < weapons.Length; i++)
                    {
                        if (weapons[i].hasWeapon == true)
                        {
                            weapons[i].GetComponent<SelectWeaponButton>().LockWeapon(false);
                        }

                    }
                    
                    // firtConfirm decides whether the first-weapon or the first-weapon-skin check
                    // runs.
                    if (firtConfirm)
                    {
                        GameServicesCheck.CheckBuyFirtWeapon();
                    }
                    else
                    {
                        GameServicesCheck.CheckBuyFirtWeaponSkin();
                    }
                    CurrencyManager.Instance.UpdateCurrency();
                    
                    // Only this one skin id saves an alert.
                    if (chosenSkin.id == "5ac7af7d7f45b87c8afede8e")
                    {
                        AlertHandler.Instance.SaveAlert(1, "GunBUY");
                    }

                }

                // Runs after both the error and the success branch, closing the loading modal
                // opened at the start.
                if (Modals.Instance.onLoadEnded != null)
                                Modals.Instance.onLoadEnded();
            });
    }

    private void OpenStore()
    {
        // Opens the store menu by name through the first MainMenuControl found.
        FindObjectOfType<MainMenuControl>().OpenMenu("LojaMenu");
    }

    private void OnSkinEquipped()
    {
        Debug.Log("SKIN EQUIPED");
        PlayerData.Instance.OnDataLoaded -= OnSkinEquipped;
        // Forces a new ownership request for both the skin and the weapon.
        chosenSkin.Refresh(true);
        chosenWeapon.Refresh(true);
        SelectWeapon(chosenWeapon);
        ChangeSkin(chosenSkin);
        ChangeSelectedButton(chosenWeapon.id, lastSkinID);
        // Closes the loading modal opened by AcceptSkinPurchase.
        if (Modals.Instance.onLoadEnded != null)
                        Modals.Instance.onLoadEnded();
    }

    public void CheckEquippedSkinFeedback()
    {
        // Each button gets one of three states: the equipped skin (true, true), owned (false,
        // false), or not owned (false, true).
        for (int i = 0; i < weaponSkinButtons.Length; i++)
        {
            if (weaponSkinButtons[i].id == PlayerData.Instance.equippedWeaponSkin)
            {
                weaponSkinButtons[i].GetComponent<SelectSkinWeapon>().EquipButton(true, true);
            }
            else if (weaponSkinButtons[i].hasSkin)
            {
                weaponSkinButtons[i].GetComponent<SelectSkinWeapon>().EquipButton(false, false);
            }
            else
            {
                weaponSkinButtons[i].GetComponent<SelectSkinWeapon>().EquipButton(false, true);
            }
        }
    }

    public void CheckClickedFeedback(string m_id)
    {

    }
}
