/*
 * Drives one skin button in the character menu. When its CharSkinData reports that it has loaded,
 * DataLoaded picks the price currency and reads the level requirement from MetaData. It unlocks
 * the skin if the account level reaches that requirement and selects the skin in CharMenu if it is
 * equipped or flagged defaultToEquip. Finally it calls SetButton to set the label, price and
 * colours. ChangeSkin passes the loaded data to CharMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SelectSkinCharacter : MonoBehaviour {

	public string skinID;
	public string weaponID;
	public string skinName;
	
	public Image buttonBG;
	public Text buttonText;
	
	public Text priceText;
	public Text textLvl;
	
	public CharMenu charMenu;
	
	private CharSkinData data;
	
	public bool defaultToEquip;
	
	public Image buttonSelection;
	
	public Image charBG;

	public GameObject coinSprite;
	public GameObject cartridgeSprite;
	public GameObject pricePanel;
	
	public int requirementLevel;
	public bool isUnlocked;
	public bool hasSkin;
	public bool firstSkin;

	public Color32 fullColor;
	public Color32 halfColor;
	public Color32 lockColor;

	void OnEnable(){
		GetComponent<CharSkinData>().onDataLoaded += DataLoaded;
	}

	void OnDisable(){
		GetComponent<CharSkinData>().onDataLoaded -= DataLoaded;
	}

	public void SetButton(string buttonName, string _skinID, string _weaponID, CurrencyType currency, int price) {
		skinID = _skinID;
		weaponID = _weaponID;
		priceText.gameObject.SetActive(true);
		pricePanel.SetActive(true);
		
		Debug.Log("SETTING BUTTON : " + buttonName + " " + _skinID + " " + price);
		buttonText.text = ScriptLocalization.Get(buttonName);
		
		// Three states apply. Unlocked and owned hides the price and uses the full colour.
		// Unlocked but not owned shows the price and its currency icon. Locked by level shows the
		// cartridge icon with the lock colours and does not set priceText.
		if(isUnlocked){
			if(hasSkin){
				pricePanel.SetActive(false);
				buttonBG.color = fullColor;
				charBG.color = fullColor;
			}else{
				priceText.text = price.ToString();
				buttonBG.color = lockColor;
				charBG.color = halfColor;
				if(currency == CurrencyType.CARTRIDGE){
					cartridgeSprite.SetActive(true);
					coinSprite.SetActive(false);
				}else{
					cartridgeSprite.SetActive(false);
					coinSprite.SetActive(true);
				}
			}
		}else{
			cartridgeSprite.SetActive(true);
			coinSprite.SetActive(false);
			buttonBG.color = lockColor;
			charBG.color = halfColor;
		}
	}
	
	public void ChangeSkin() {
		charMenu.SelectSkin(data, firstSkin);
		charMenu.CheckEquippedSkinFeedback();
	}
	
	private void DataLoaded(CharSkinData _data) {
		Debug.Log("LOADED: " + _data.id);
		data = _data;
		
		int price = 0;
		CurrencyType currency = CurrencyType.COIN;


		// A hard price above zero makes the skin cost cartridges. Otherwise its soft price in
		// coins is shown.
		if(data.hardPrice > 0) {
			currency = CurrencyType.CARTRIDGE;
			price = data.hardPrice;
			
		} else {
			currency = CurrencyType.COIN;
			price = data.softPrice;
		}
		
		hasSkin = _data.hasSkin;
		
		GetComponent<IconChanger>().SetIcon(_data.id);
		
		// Without a requirement entry, requirementLevel keeps its current value.
		if (Singleton<MetaData>.Instance.heroesSkin[_data.id].BaseData.ContainsKey("requirement")){
			requirementLevel = (int)Singleton<MetaData>.Instance.heroesSkin[_data.id].BaseData["requirement"];
		}

		isUnlocked = requirementLevel <= Singleton<AccountData>.Instance.level;
		
		// Either branch clears defaultToEquip, so a later load reselects this skin only if it is
		// the equipped one.
		if (Singleton<PlayerData>.Instance.equippedHeroSkin == _data.id){
			ChangeSkin();
			defaultToEquip = false;
		} else if (defaultToEquip) {
			ChangeSkin();
			defaultToEquip = false;
		}
		
		// This call comes after hasSkin and isUnlocked are set, because SetButton reads both.
		SetButton(data.skinName, data.id, data.heroID, currency, price);
		
		textLvl.text = requirementLevel.ToString();
	}


	public void SelectedButton(bool isEnabled){
		if(isEnabled){
			buttonBG.color = Color.gray;
		}else{
			buttonBG.color = Color.black;
		}
	}
}
