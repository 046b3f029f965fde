/*
 * Colours a weapon-select button once its WeaponData has loaded. It shows equipped, owned or
 * locked, and fills in the required level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectWeaponButton : MonoBehaviour {
	WeaponData weaponData;
	public Image buttonBG;
	public Image buttonSelectBG;
	public bool hasWeapon;

	public Color lockedColor;
	public Color lockedColorBG;
	public Color unlockedColor;
	public Color unlockedColorBG;
	public Color chosenColor;
	int lvl;
	public GameObject levelObj;

	public string ID;
    public Text textLvl;

	void Start(){
		weaponData = GetComponent<WeaponData>();
		weaponData.onDataLoaded += WeaponLoaded;
    }

	public void WeaponLoaded(WeaponData _data){
		// Unsubscribing at once makes this handler run for the first load only.
		weaponData.onDataLoaded -= WeaponLoaded;
        // Being equipped takes priority over ownership.
        if (_data.id == Singleton<PlayerData>.Instance.equippedWeapon)
        {
            LockWeapon(false, true);
        }
        else
        {
            LockWeapon(!_data.hasWeapon, false);
        }

		// The lookup uses this button's ID field, not _data.id; weapons with no requirement show
		// level 1.
		if(Singleton<MetaData>.Instance.weapons[ID].ContainsKey("requirement")){
			lvl = Singleton<MetaData>.Instance.weapons[ID].GetInt("requirement").Value;
		}else{
			lvl = 1;
		}
        textLvl.text = lvl.ToString();
    }

	/// <summary>
	/// isEquipped overrides isLocked; the level indicator is visible only for locked, unequipped
	/// weapons.
	/// </summary>
	public void LockWeapon(bool isLocked, bool isEquipped = false){
		if(isEquipped){
			buttonBG.color = chosenColor;
			buttonSelectBG.color = unlockedColorBG;
			levelObj.SetActive(false);
		}else{
			if(isLocked){
				buttonSelectBG.color = lockedColorBG;
				buttonBG.color = lockedColor;
				levelObj.SetActive(true);
			}else if(!isLocked){
				buttonBG.color = unlockedColor;
				buttonSelectBG.color = unlockedColorBG;
				levelObj.SetActive(false);
			}
		}
	}
}
