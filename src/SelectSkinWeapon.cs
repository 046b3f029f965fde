/*
 * Drives one weapon-skin button in the shop. When the sibling WeaponSkinData raises onDataLoaded,
 * DataLoaded chooses a currency and price and reads the required level. It then fills the button
 * through SetButton. It equips the skin through WeaponMenu if the player already has it equipped
 * or if defaultToEquip is set. The handler is attached only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SelectSkinWeapon : MonoBehaviour {

	private CurrencyType currencyType;
	public string skinID;
	public string weaponID;
	public MeshRenderer mesh;
	public MeshFilter meshFilter;
	public string weaponName;
	public Image buttonBG;
	public WeaponMenu weaponMenu;
	private WeaponSkinData data;
	public bool defaultToEquip;
	public Image buttonSelection;
	public Image weaponBG;

	public Color fullColor;
	public Color halfColor;
	public Color lockColor;


	public Text buttonText;

	public Text priceText;
	public Text starText;

	public GameObject pricePanel;
	public GameObject levelPanel;
	public bool isUnlocked;
	public bool hasSkin;

	public bool first;

	public GameObject cartridgeSprite;
	public GameObject coinSprite;
	public int requirementLevel;
	int lvl;

	void OnEnable () {
		// Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached, even
		// across repeated enable and disable cycles.
		GetComponent<WeaponSkinData>().onDataLoaded += DataLoaded;
	}

	void OnDisable () {
		GetComponent<WeaponSkinData>().onDataLoaded -= DataLoaded;
	}


	/// <summary>
	/// Reads hasSkin and first, so both must already be set; DataLoaded sets hasSkin just before
	/// calling this.
	/// </summary>
	public void SetButton(string buttonName, string _skinID, string _weaponID, CurrencyType currency, int price){
		skinID = _skinID;
		weaponID = _weaponID;
		priceText.gameObject.SetActive(true);
		pricePanel.SetActive(true);

		// Owned skins hide price and level and use full colors. Unowned skins show the price with
		// the matching currency icon and locked colors.
		if(hasSkin){
			pricePanel.SetActive(false);
			levelPanel.SetActive(false);
			buttonSelection.color = fullColor;
			weaponBG.color = fullColor;
		}else{
			priceText.text = price.ToString();
			if(currency == CurrencyType.CARTRIDGE){
				cartridgeSprite.SetActive(true);
				coinSprite.SetActive(false);
			}else{
				cartridgeSprite.SetActive(false);
				coinSprite.SetActive(true);
			}
			// When first is false, the level panel keeps whatever state it already had.
			if(first){
				levelPanel.SetActive(true);
			}
			buttonSelection.color = lockColor;
			weaponBG.color = halfColor;
		}

		// For the first button the requirement comes from the weapon table, otherwise from the
		// skin table; a missing value becomes 0 and shows as 0 stars.
		if(!first){
			lvl = Singleton<MetaData>.Instance.weaponSkin[_skinID].GetInt("requirement").GetValueOrDefault();
		}else{
			lvl = Singleton<MetaData>.Instance.weapons[_weaponID].GetInt("requirement").GetValueOrDefault();
		}
		buttonText.text = ScriptLocalization.Get(buttonName);
		starText.text = lvl.ToString();
	}
	/// <summary>
	/// Gives the same visuals as the owned branch of SetButton, but does not change hasSkin.
	/// </summary>
	public void AcceptSkinPurchase(){
		pricePanel.SetActive(false);
		levelPanel.SetActive(false);
		buttonSelection.color = fullColor;
		weaponBG.color = fullColor;
	}
	/// <summary>
	/// Uses the data stored by DataLoaded, so it needs that event to have fired first.
	/// </summary>
	public void ChangeSkin(){

        Debug.Log("Setup New Skin");
        weaponMenu.ChangeSkin(data);
        weaponMenu.CheckClickedFeedback(data.id);
        weaponMenu.CheckEquippedSkinFeedback();
    }

	public void ForceEquipItem(){
		ChangeSkin();
		defaultToEquip = false;
	}
    public void DataLoaded (WeaponSkinData _data) {
        Debug.Log("LOADED: "+ _data.id);

        data = _data;
        int price = 0;

        //Definir o preço do objeto
        if(data.hardPrice > 0)
        {
			currencyType = CurrencyType.CARTRIDGE;
            price = data.hardPrice;
        }
        else
        {
			currencyType = CurrencyType.COIN;
            price = data.softPrice;
        }

        hasSkin = _data.hasSkin;
        GetComponent<IconChanger> ().SetIcon (_data.id);
		// requirementLevel changes only when the key exists, otherwise it keeps its previous
		// value. For example, requirement 5 against account level 4 leaves isUnlocked false.
		if(Singleton<MetaData>.Instance.weaponSkin[_data.id].BaseData.ContainsKey("requirement")){
			requirementLevel = (int)Singleton<MetaData>.Instance.weaponSkin[_data.id].BaseData["requirement"];
		}
		isUnlocked = requirementLevel <= Singleton<AccountData>.Instance.level;

		SetButton(data.skinName, data.id, data.weaponID, currencyType, price);

        // Both branches equip the same way; clearing defaultToEquip stops later reloads from
        // equipping again.
        if (Singleton<PlayerData>.Instance.equippedWeaponSkin == _data.id) {
            ChangeSkin();
            defaultToEquip = false;
		}else if(defaultToEquip){
            ChangeSkin();
            defaultToEquip = false;
        }
    }

    public void EquipButton(bool isEquiped, bool isLocked)
    {
    }
}
