/*
 * Runs the hero and skin store screen. Enabling it refreshes every CharData and selects the
 * equipped hero, which points the skin buttons at that hero's skins. Picking a skin builds a 3D
 * preview and sets the equip button's mode, and Equip acts on that mode by equipping an owned skin
 * or opening a purchase question. chosenChar, chosenSkin, lastSkinID and firtConfirm carry the
 * selection between these calls, so SelectChar must run before SelectSkin. A confirmed purchase
 * hooks OnSkinEquipped onto PlayerData.OnDataLoaded, which unhooks itself and redraws the
 * selection.
 */
using System.Collections;
using System.Collections.Generic;
using GameSparks.Core;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class CharMenu : MonoBehaviour
{
    [Header("Text Info Hero")] 
    public Text textHealth;
    public Text textSpeed;
    public Image maxHP;
    public Image speed;
    public Text charName;

    public Image equipButton;
    public Text equipButtonText;
    public ButtonMode equipButtonMode;

    /// <summary>
    /// Set only by SelectChar. SelectSkin, Equip and the purchase path all read it, so a hero must
    /// be chosen first.
    /// </summary>
    CharData chosenChar;
    public CharSkinData chosenSkin;

    public CharSkinData[] charSkinsButtons;
    public CharData[] chars;

    public SkinnedMeshRenderer meshRenderer;

    public Transform characterParent;
    GameObject _body;

    public Color equipButtonBuy;
    public Color equipButtonNoChar;
    public Color equipButtonEquip;
    public Color equipButtonAlreadyEquipped;
    public Color equipButtonBlocked;

    public GameObject renderHERO;
    public IconChanger iconManager;

    public AudioClip soundPurchase;
    public AudioClip soundEquip;
    public AudioClip soundError;

    /// <summary>
    /// SetEquipButton stores this in equipButtonMode, and Equip reads it to decide whether a tap
    /// does nothing, buys or equips.
    /// </summary>
    public enum ButtonMode
    {
        PURCHASE,
        EQUIP,
        LOADING,
        ALREADY_EQUIPPED,
        NOT_UNLOCKED,
        BLOCKED
    }

    string tapeOrcoin;

    /// <summary>
    /// The last previewed skin id. SelectSkin ignores a repeat of it, and OnDisable clears it so
    /// reopening the menu rebuilds the preview.
    /// </summary>
    string lastSkinID;
    string oldEquippedID;
    /// <summary>
    /// True when the skin was picked as the hero's first skin. OpenSkinPurchase and
    /// AcceptSkinPurchase use it to choose the currency word and the achievement check.
    /// </summary>
    bool firtConfirm;
    private GameObject body;
    private CharData selectSkin;

    void OnEnable()
    {
        print("STARTING: Char Store");

        // The selection is cleared so that StartRefreshSelect's SelectChar call never returns
        // early against a hero kept from the last visit.
        chosenChar = null;
        chosenSkin = null;

        Singleton<PlayerData>.Instance.OnDataLoaded += CheckEquippedSkinFeedback;

        StartRefreshSelect();
    }

   
   
    void OnDestroy()
    {
        Singleton<PlayerData>.Instance.OnDataLoaded -= OnSkinEquipped;
    }

    void StartRefreshSelect()
    {
        // Each hero reloads its data, and the one whose id matches the equipped hero becomes the
        // selection.
        for (int i = 0; i < chars.Length; i++)
        {
            chars[i].Refresh();
            

            if (chars[i].id == Singleton<PlayerData>.Instance.equippedHero)
            {
                SelectChar(chars[i]);
                print("SELECTING: " + chars[i].heroName);
            }
        }
        StartCoroutine(IEOpenRender());
        Debug.Log("OPEN RENDER");

    }

    void OnDisable()
    {
        Singleton<PlayerData>.Instance.OnDataLoaded -= CheckEquippedSkinFeedback;
        renderHERO.SetActive(false);

        lastSkinID = null;
    }

    public void SelectSkin(CharSkinData skinData, bool firstSkin)
    {
        // A repeat of the current skin is ignored, so tapping the same button again does not
        // rebuild the preview.
        if (lastSkinID == skinData.id) return;

        StartCoroutine(IEOpenRender());
        chosenSkin = skinData;
        lastSkinID = skinData.id;

        firtConfirm = firstSkin;

        Debug.Log("Changing ID: " + chosenChar.id + " " + skinData.id);
        // Destroying the previous preview first keeps a single body under characterParent.
        Destroy(_body);
        
        
        // The base body prefab is loaded from Resources by hero name, and the skin prefab from
        // "heroName/skinName". The skin prefab is never instantiated; it only supplies the mesh,
        // materials and animator controller copied below.
        body = Instantiate(Resources.Load(chosenChar.heroName, typeof(GameObject))) as GameObject;
        GameObject _skin = Resources.Load(chosenChar.heroName + "/" + chosenSkin.skinName) as GameObject;
        
        body.SetActive(true);

        _body = body;

        Debug.Log("URL: " + chosenChar.heroName + "/" + chosenSkin.skinName);

        body.transform.SetParent(characterParent);
        // The preview is scaled by 200 and placed at the parent's origin, and the parent is turned
        // -180 degrees about Y.
        body.transform.localScale = new Vector3(200, 200, 200);
        body.transform.localPosition = Vector3.zero;

        var skinMesh = _skin.GetComponent<CharCustomization>().skinnedMesh;
        var bodyMesh = body.GetComponent<CharCustomization>().skinnedMesh;

        bodyMesh.sharedMesh = skinMesh.sharedMesh;
        bodyMesh.sharedMaterials = skinMesh.sharedMaterials;

        body.transform.localRotation = Quaternion.identity;
        body.transform.parent.rotation = Quaternion.Euler(0, -180, 0);

        body.GetComponent<Animator>().runtimeAnimatorController = _skin.GetComponent<Animator>().runtimeAnimatorController;

        // The button mode is chosen in priority order: a skin requirement above the account level
        // blocks everything, then already equipped, then owned skin, then hero ownership. For
        // example, requirement 5 at level 3 gives NOT_UNLOCKED, showing "levelRequired: 5".
        if (Singleton<MetaData>.Instance.heroesSkin[skinData.id].BaseData.ContainsKey("requirement") && ((int)Singleton<MetaData>.Instance.heroesSkin[skinData.id].BaseData["requirement"] > Singleton<AccountData>.Instance.level))
        {
            SetEquipButton(ButtonMode.NOT_UNLOCKED, 0, 0);
            return;
        }
        else if (Singleton<PlayerData>.Instance.equippedHeroSkin == skinData.id)
        {
            SetEquipButton(ButtonMode.ALREADY_EQUIPPED);
        }
        else if (skinData.hasSkin)
        {
            SetEquipButton(ButtonMode.EQUIP);
        }
        else if (!chosenChar.hasChar)
        {
            // While the hero itself is not owned, only the first skin can be bought, priced with
            // the hero's own prices; any other skin shows BLOCKED.
            if (firstSkin)
            {
                SetEquipButton(ButtonMode.PURCHASE, chosenChar.hardPrice, chosenChar.softPrice);
            }
            else
            {
                SetEquipButton(ButtonMode.BLOCKED);
            }
        }
        else if (chosenChar.hasChar)
        {
            // When the hero is owned but the skin is not, the skin's own prices are used.
            SetEquipButton(ButtonMode.PURCHASE, skinData.hardPrice, skinData.softPrice);
        }

       
    }

   

    /// <summary>
    /// Hides the render, plays a pooled respawn effect at its position, and shows it again after
    /// one second of scaled time. SelectSkin, SelectChar and OpenSkinPurchase all replay it.
    /// </summary>
    IEnumerator IEOpenRender()
    {
        renderHERO.SetActive(false);

        Ez.Pooly.Pooly.Spawn("FX_revive_respawnUI", renderHERO.transform.position, Quaternion.identity);

        yield return new WaitForSeconds(1f);
        renderHERO.SetActive(true);
    }


    public void SelectChar(CharData character)
    {
        UpdateTextStats(character);
        charName.text = character.heroName;

        // Coroutines cannot start on an inactive GameObject, so the effect plays only while the
        // menu is active.
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(IEOpenRender());
        }


        // Stats and name are redrawn even for the same hero, but the skin buttons are reloaded
        // only for a new one.
        if (character == chosenChar) return;

        // Button i shows skin i of the hero, so the hero needs at least as many skins as there are
        // buttons.
        for (int i = 0; i < charSkinsButtons.Length; i++)
        {
            charSkinsButtons[i].dataLoaded = false;
            charSkinsButtons[i].LoadData(character.skins[i]);
        }

        chosenChar = character;

        // If none of this hero's skins is the equipped one, the first skin button is flagged to
        // default to equip.
        bool defaultEquip = true;
        for (var i = 0; i < character.skins.Count; i++)
        {
            if (character.skins[i] == Singleton<PlayerData>.Instance.equippedHeroSkin)
            {
                defaultEquip = false;
            }
        }

        if (defaultEquip)
        {
            charSkinsButtons[0].gameObject.GetComponent<SelectSkinCharacter>().defaultToEquip = true;
        }
    }

    public void SetEquipButton(ButtonMode mode, int hardPrice = 0, int softPrice = 0)
    {
        // The stored mode is what Equip checks on the next tap.
        equipButtonMode = mode;
        equipButton.gameObject.SetActive(true);
        equipButtonText.gameObject.SetActive(true);

        switch (mode)
        {
            case ButtonMode.EQUIP:
                equipButton.color = equipButtonEquip;
                equipButtonText.text = ScriptLocalization.Get("Equip");
                break;

            case ButtonMode.LOADING:
                equipButton.color = equipButtonNoChar;
                equipButtonText.text = ScriptLocalization.Get("Loading");
                break;

            case ButtonMode.PURCHASE:
                equipButton.color = equipButtonBuy;
                equipButtonText.text = ScriptLocalization.Get("Buy");
                break;

            case ButtonMode.ALREADY_EQUIPPED:
                equipButton.color = equipButtonAlreadyEquipped;
                equipButtonText.text = ScriptLocalization.Get("Equipped");
                break;
            case ButtonMode.BLOCKED:
                equipButton.color = equipButtonBlocked;
                equipButtonText.text = ScriptLocalization.Get("Blocked");
                break;
            case ButtonMode.NOT_UNLOCKED:
                // Reads the requirement of chosenSkin, so chosenSkin must be set before this mode
                // is requested, as SelectSkin does.
                int level = (int) Singleton<MetaData>.Instance.heroesSkin[chosenSkin.id].BaseData["requirement"];
                equipButton.color = equipButtonBlocked;
                equipButtonText.text = ScriptLocalization.Get("levelRequired") + ": " + level;
                
                break;
        }
    }

    public void Equip()
    {
        // Taps do nothing while the skin's data isn't loaded, or when the mode is already
        // equipped, blocked or level locked.
        if (!chosenSkin.dataLoaded || equipButtonMode == ButtonMode.ALREADY_EQUIPPED || equipButtonMode == ButtonMode.BLOCKED || equipButtonMode == ButtonMode.NOT_UNLOCKED)
        {
            return;
        }

        // An unowned skin opens the purchase question; PURCHASE mode reaches this branch.
        if (!chosenSkin.hasSkin)
        {
            if (soundPurchase != null)
            {
                AudioManager.PlaySFX(soundPurchase, 1f);
            }
            OpenSkinPurchase();
        }
        else
        {
            if (soundEquip != null)
            {
                AudioManager.PlaySFX(soundEquip, 1f);
            }
            

            // Remembered so ChangeSelectedButton can release the old hero's button;
            // AcceptSkinPurchase also reads it.
            oldEquippedID = Singleton<PlayerData>.Instance.equippedHero;

            Modals.ShowLoading(string.Empty);
            // The first two arguments are passed as "NULL"; the hero id and the skin id are what
            // this menu equips.
            Singleton<PlayerData>.Instance.EquipItem("NULL", "NULL", chosenChar.id, chosenSkin.id);
            ChangeSelectedButton(chosenChar.id, oldEquippedID);

            SetEquipButton(ButtonMode.ALREADY_EQUIPPED);
        }
    }

    void ChangeSelectedButton(string newSelected, string oldSelected)
    {
        // Walks all hero buttons. The previously equipped one gets LockChar with a second flag of
        // false, and the newly equipped one gets the single-argument call.
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i].id == oldSelected) chars[i].GetComponent<SelectCharacterButtom>().LockChar(false, false);
            if (chars[i].id == newSelected) chars[i].GetComponent<SelectCharacterButtom>().LockChar(false);
        }
    }

    public void OpenSkinPurchase()
    {
        // Picks the currency word shown in the question: "coin" for a first skin and "tape"
        // otherwise.
        if (firtConfirm)
        {
            tapeOrcoin = ScriptLocalization.Get("coin");

        }
        else
        {
            tapeOrcoin = ScriptLocalization.Get("tape");

        }

        // The price shown is the sum of both prices, so a skin with hard 0 and soft 500 reads
        // "500".
        string purchaseMsg = ScriptLocalization.Get("DoBuy") + " " + chosenChar.heroName + " skin \n" + ScriptLocalization.Get(chosenSkin.skinName) + " " + ScriptLocalization.Get("for") + ": " + (chosenSkin.hardPrice + chosenSkin.softPrice) + " " + tapeOrcoin + "?";

        // AcceptSkinPurchase runs only if the player confirms; declining passes null and does
        // nothing.
        Modals.ShowQuestionPopup(AcceptSkinPurchase, null, purchaseMsg);

        StartCoroutine(IEOpenRender());

    }

    void AcceptSkinPurchase()
    {
        Debug.Log("Chosen Skin ID " + chosenSkin.id);
        Modals.ShowLoading(string.Empty);

        Debug.Log("Stats: " + chosenSkin.id + " Skin STORE  WEAPONSKIN");

        // Purchases the chosen skin on the server as HEROSKIN. An error response is treated as
        // missing resources and offers the store instead.
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("PURCHASE_ITEM").SetEventAttribute("META_ID", chosenSkin.id).SetEventAttribute("META_NAME", "HeroSkins").SetEventAttribute("REASON", "STORE").SetEventAttribute("TYPE", "HEROSKIN").Send((response) => {
            if (response.HasErrors)
            {
                Modals.ShowQuestionPopup(OpenStore, null, ScriptLocalization.Get("noResources"), ScriptLocalization.Get("goToStore"), ScriptLocalization.Get("noThanks"));

                // Ends the loading modal opened above, if anything is listening.
                if (Singleton<Modals>.Instance.onLoadEnded != null) Singleton<Modals>.Instance.onLoadEnded();
            }
            else
            {
                // Subscribed before EquipItem so that the player-data reload after the equip calls
                // OnSkinEquipped, which then refreshes ownership.
                Singleton<PlayerData>.Instance.OnDataLoaded += OnSkinEquipped;
                Singleton<PlayerData>.Instance.EquipItem("NULL", "NULL", chosenChar.id, chosenSkin.id);

                Singleton<CurrencyManager>.Instance.UpdateCurrency();


                
                Dictionary<string, object> eventParam = new Dictionary<string, object>();
                eventParam.Add("HERO_SKIN",  Singleton<MetaData>.Instance.heroesSkin[chosenSkin.id].GetString("skin_name"));
                Singleton<AnalyticsHandler>.Instance.RegisterEvent("HERO_SKIN_PURCHASE", eventParam);
                // Decides which game-services check runs: first hero or first hero skin.
                if (firtConfirm)
                {
                    GameServicesCheck.CheckBuyFirtHero();
                }
                else
                {
                    GameServicesCheck.CheckBuyFirtHeroSkin();
                }
                SetEquipButton(ButtonMode.ALREADY_EQUIPPED);
                ChangeSelectedButton(chosenChar.id, oldEquippedID);
            }
        });
    }

    private void OpenStore()
    {
        FindObjectOfType<MainMenuControl>().OpenMenu("LojaMenu");
    }

    void OnSkinEquipped()
    {
        // Unsubscribes first so the handler runs once per purchase.
        Singleton<PlayerData>.Instance.OnDataLoaded -= OnSkinEquipped;
        // Forced refreshes bypass the loaded-id guard, so hasSkin and hasChar are fetched again
        // after buying.
        chosenSkin.Refresh(true);
        chosenChar.Refresh(true);

        SelectChar(chosenChar);
        SelectSkin(chosenSkin, false);

        ChangeSelectedButton(chosenChar.id, string.Empty);

        // Closes the loading modal opened by AcceptSkinPurchase.
        if (Singleton<Modals>.Instance.onLoadEnded != null) Singleton<Modals>.Instance.onLoadEnded();
    }

    public void CheckEquippedSkinFeedback()
    {
    }

    /// <summary>
    /// Fills the health and speed texts and the hero icon from the CharData fields.
    /// </summary>
    void UpdateTextStats(CharData character)
    {
        textHealth.text = character.maxHP.ToString();
        textSpeed.text = character.speed.ToString();
        iconManager.SetIcon(character.id);
    }
}
