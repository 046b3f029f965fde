/*
 * Shows the level-up rewards. Show fills the level, coin and cartridge texts and first activates
 * every reward icon. It then fills the icons in order, with heroes, then hero skins, then weapon
 * skins, and saves a matching alert for each one. If no item was filled, the reward panel is
 * hidden. While the popup is enabled, the phone back button closes it. Closing plays the coin and
 * cartridge fly-in effect from the two anchor transforms.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.SceneManagement;

public class PopupLevelUp : Popup {

	public Text levelText;
	public Text coinReward;
	public Text cartridgeReward;
	public IconChanger[] icons;
	public GameObject rewardPanel;

	public Transform coinPos;
	public Transform cardPos;
	
	private ResourcesFeedback resourcesFeedback;
	
	public AudioClip audioLevelUp;
	private Scene m_Scene;
	private string sceneName;

	void Start() {
		resourcesFeedback = FindObjectOfType<ResourcesFeedback>();
	}
	
	public void Show(LevelRewardData data) {
		rewardPanel.SetActive(true);

		this.levelText.text = data.level.ToString();
		this.coinReward.text = data.coin.ToString();
		this.cartridgeReward.text = data.cartridge.ToString();

		int icon = 0;

		AudioManager.PlaySFX(audioLevelUp, 0.2F);

		for (int i = 0; i < this.icons.Length; i++) {
			this.icons[i].gameObject.SetActive(true);
		}

		for (int i = 0; i < data.hero.Count; i++) {
			this.icons[icon].SetIcon(data.hero[i]);
			icon++;

			Singleton<AlertHandler>.Instance.SaveAlert(1, "HeroAlert");
		}

		for (int i = 0; i < data.heroSkin.Count; i++) {
			this.icons[icon].SetIcon(data.heroSkin[i]);
			icon++;

			Singleton<AlertHandler>.Instance.SaveAlert(1, "HeroAlert");
		}

		for (int i = 0; i < data.weaponSkin.Count; i++) {
			this.icons[icon].SetIcon(data.weaponSkin[i]);
			icon++;

			Singleton<AlertHandler>.Instance.SaveAlert(1, "WeaponAlert");
		}

		// Example: one hero and two hero skins give icon = 3, so slots 3, 4 and 5 are hidden. With
		// no unlocked items, icon stays 0 and the whole reward panel is hidden instead.
		if (icon > 0) {
			for (int i = icon; i < 6; i++) {
				this.icons[i].gameObject.SetActive(false);
				Debug.Log("DISABLING ICON: " + icons[i]);
			}

			Debug.Log(data.level);
			CheckAlert();
			GameServicesCheck.CheckLevelUpAchievement(data.level);
		} else {
			rewardPanel.SetActive(false);
		}
	}

	void CheckAlert(){
		// The alerts are reloaded in every scene, but the menu's own alert markers are refreshed
		// only when the MainMenu scene is active.
		Singleton<AlertHandler>.Instance.LoadAlertCheck();

		m_Scene = SceneManager.GetActiveScene();
		sceneName = m_Scene.name;
		if(sceneName == "MainMenu"){
			FindObjectOfType<MainMenuControl>().CheckAlert();
		}
	}
	
	void OnEnable() {
		Singleton<PhoneBackButton>.Instance.onBackPressed = this.ClosePopup;
	}

	void OnDisable() {
		Singleton<PhoneBackButton>.Instance.onBackPressed = null;
	}

	public override void ClosePopup() {
		base.ClosePopup();

		// resourcesFeedback comes from Start. If the scene has no ResourcesFeedback, the popup
		// closes with no fly-in effect.
		if(resourcesFeedback != null){
			this.resourcesFeedback.ShowFeedback(coinPos.position, CurrencyType.COIN);
			this.resourcesFeedback.ShowFeedback(cardPos.position, CurrencyType.CARTRIDGE);
		}
	}
}
