/*
 * Colours a character button once its CharData loads. The equipped hero gets the chosen colour on
 * both images. An owned hero gets a chosen icon on a locked background, and one not owned gets the
 * unlocked icon colour on a locked background.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectCharacterButtom : MonoBehaviour {

	CharData charData;

	public Image buttonBG;
	public Image buttonIcon;
	public bool hasWeapon;
	public Color lockedColor;
	public Color unlockedColor;
	public Color chosenColor;
    
	void OnEnable(){
		charData = GetComponent<CharData>();
		charData.onDataLoaded += CharLoaded;
	}

	void OnDisable(){
		charData.onDataLoaded -= CharLoaded;
	}

	public void CharLoaded(CharData data) {
		// Unsubscribing on the first load means later loads leave the colours unchanged.
		charData.onDataLoaded -= CharLoaded;

		if(data.id == Singleton<PlayerData>.Instance.equippedHero){
			LockChar(false, true);
		} else {
			LockChar(!data.hasChar, false);
		}
	}

	public void LockChar(bool isLocked, bool isEquipped = true){
		if (isEquipped) {
			buttonBG.color = chosenColor;
			buttonIcon.color = chosenColor;
		} else if (isLocked) {
			buttonIcon.color = unlockedColor;
			buttonBG.color = lockedColor;
		} else {
			buttonIcon.color = chosenColor;
            buttonBG.color = lockedColor;
		}
    }
}
