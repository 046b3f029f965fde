/*
 * Drives the store screen: two free-reward buttons on a six-hour cooldown unlocked by rewarded
 * videos, a cartridge-to-coin exchange, and in-app purchases for tape, promo and starter packs.
 * Cooldown end times are kept in PlayerPrefs as tick strings, and a coroutine refreshes both
 * buttons every real second. Click handlers save the pressed button's position in pivotReward so
 * the feedback effect starts there. PurchaseSuccessEffects, subscribed only while enabled,
 * refreshes balances after a store purchase and uses productIdSave to pick which feedback to show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GameSparks.Api.Requests;

public class StoreMenuHandler : MonoBehaviour {

	public Color32 collectedColor;
	public Color32 basicColor;
	public Color32 collectedColorCoinBG;
	public Color32 basicColorCoinBG;
	public Color32 collectedColorTapeBG;
	public Color32 basicColorTapeBG;

	[SerializeField] Button freeCoinButton = default;
	[SerializeField] Button freeTapeButton = default;
	[SerializeField] Image freeCoinImage = default;
	[SerializeField] Image freeCoinImageBG = default;
	[SerializeField] Image freeTapeImage = default;
	[SerializeField] Image freeTapeImageBG = default;
	[SerializeField] Text[] freeTexts = default;
	[SerializeField] Text[] promoPriceTexts = default;
	[SerializeField] Text[] tapePriceTexts = default;
	[SerializeField] Text[] starterPriceTexts = default;

	[SerializeField] ResourcesFeedback resourcesFeedback = default;

	private int coinReward;
	private int cartridgeCost;
	private long freeCoinTicks;
	private long freeTapeTicks;
	private IEnumerator coroutineUpdateTime;
	private Vector3 pivotReward;

	public GameObject starterPack1;
	public GameObject starterPack2;
	public GameObject starterPack3;

	public CurrencyLabel coinLabel;
	public CurrencyLabel tapeLabel;

	private void Awake () {
		// With no saved value the default is the current time, so the free reward already shows as
		// available on first run.
		freeCoinTicks = Convert.ToInt64 (PlayerPrefs.GetString ("freeCoinTicks", DateTime.Now.Ticks.ToString ()));
		freeTapeTicks = Convert.ToInt64 (PlayerPrefs.GetString ("freeTapeTicks", DateTime.Now.Ticks.ToString ()));
	}

	private void OnEnable () {
		// The same enumerator is kept across enables, so re-enabling resumes the one loop instead
		// of creating another.
		if (coroutineUpdateTime == null) {
			coroutineUpdateTime = WaitUpdateTime ();
		}

		StartCoroutine (coroutineUpdateTime);
		Singleton<IAPManager>.Instance.onInAppPuchased += PurchaseSuccessEffects;
		UpdateText ();
	}

	private void OnDisable () {
		if (coroutineUpdateTime != null) {
			StopCoroutine (coroutineUpdateTime);
		}
		Singleton<IAPManager>.Instance.onInAppPuchased -= PurchaseSuccessEffects;
	}

	/// <summary>
	/// Refreshes price labels after IAPManager.Init; OnEnable has already run UpdateText once
	/// before this point.
	/// </summary>
	IEnumerator Start () {
		yield return new WaitForSeconds (0.01f);
		IAPManager.Init ();
		UpdateText ();
	}

	void UpdateText () {
		// Text slot i shows the localized price of pack i in the matching IAPManager list; null
		// slots are skipped.
		for (int i = 0; i < promoPriceTexts.Length; i++) {
			if (promoPriceTexts [i] != null) {
				promoPriceTexts [i].text = Singleton<IAPManager>.Instance.GetLocalizedPrice (Singleton<IAPManager>.Instance.PromoPacks [i].ProductId);
			}
		}

		for (int i = 0; i < tapePriceTexts.Length; i++) {
			if (tapePriceTexts [i] != null) {
				tapePriceTexts [i].text = Singleton<IAPManager>.Instance.GetLocalizedPrice (Singleton<IAPManager>.Instance.TapePacks [i].ProductId);
			}
		}

		for (int i = 0; i < starterPriceTexts.Length; i++) {
			if (starterPriceTexts [i] != null) {
				starterPriceTexts [i].text = Singleton<IAPManager>.Instance.GetLocalizedPrice (Singleton<IAPManager>.Instance.StarterPacks [i].ProductId);
			}
		}
	}

	IEnumerator WaitUpdateTime () {
		while (true) {
			CheckFreeResourcesTime (freeTexts [0], freeCoinTicks, freeCoinButton, freeCoinImage, freeCoinImageBG, 1);
			CheckFreeResourcesTime (freeTexts [1], freeTapeTicks, freeTapeButton, freeTapeImage, freeTapeImageBG, 2);
			// A real-time wait keeps the countdown ticking even when Time.timeScale is zero.
			yield return new WaitForSecondsRealtime (1f);
		}
	}

	/// <summary>
	/// Shows either the free state or a countdown to the stored end time; color 1 selects the coin
	/// background colours, any other value the tape ones.
	/// </summary>
	void CheckFreeResourcesTime (Text text, long ticks, Button button, Image image, Image image2, int color) {
		var timeSpan = TimeSpan.FromTicks (ticks - DateTime.Now.Ticks);
		// Negative remaining time means the cooldown is over, so the button is enabled with the
		// basic colours.
		if (timeSpan.TotalSeconds < 0) {
			text.text = I2.Loc.ScriptLocalization.Get("free_text");
			button.interactable = true;
			if (color == 1) {
				image.color = basicColor;
				image2.color = basicColorCoinBG;
			} else {
				image.color = basicColor;
				image2.color = basicColorTapeBG;
			}
		} else {
			// Hours, minutes, seconds; 1.5 hours after claiming a six-hour reward, 4.5 hours
			// remain and the label reads 4:30:00.
			text.text = string.Format ("{0:0}:{1:00}:{2:00}",
				timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds
			);
			button.interactable = false;
			if (color == 1) {
				image.color = collectedColor;
				image2.color = collectedColorCoinBG;
			} else {
				image.color = collectedColor;
				image2.color = collectedColorTapeBG;
			}
		}
	}

	public void OnClickFreeCoins () {
		// Clearing the delegate before adding this handler leaves one reward handler attached, so
		// this video grants coins and not a reward set by an earlier click.
		Singleton<AdsManager>.Instance.onVideoRewarded = null;
		Singleton<AdsManager>.Instance.onVideoRewarded += OnWatchedFreeCoins;
		AdsManager.WatchRewardedVideo ();
		pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
	}

	void OnWatchedFreeCoins () {
		Singleton<CurrencyManager>.Instance.GrantCurrency (50, CurrencyType.COIN);
		// Starts a six-hour cooldown, reloads it from PlayerPrefs, then refreshes the button at
		// once rather than waiting for the loop's next second.
		PlayerPrefs.SetString ("freeCoinTicks", DateTime.Now.AddHours (6).Ticks.ToString ());
		freeCoinTicks = Convert.ToInt64 (PlayerPrefs.GetString ("freeCoinTicks"));
		CheckFreeResourcesTime (freeTexts [0], freeCoinTicks, freeCoinButton, freeCoinImage, freeCoinImageBG, 1);
		resourcesFeedback.ShowFeedback (pivotReward, CurrencyType.COIN);
		coinLabel.Refresh();
		Singleton<AnalyticsHandler>.Instance.RegisterEvent ("WATCHED_FREE_COIN");
	}

	public void OnClickFreeTapes () {
		Singleton<AdsManager>.Instance.onVideoRewarded = null;
		Singleton<AdsManager>.Instance.onVideoRewarded += OnWatchedFreeTapes;
		AdsManager.WatchRewardedVideo ();
		pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
	}

	void OnWatchedFreeTapes () {
		// Tape counterpart of OnWatchedFreeCoins: grants 10 cartridges and starts the tape
		// cooldown.
		Singleton<CurrencyManager>.Instance.GrantCurrency (10, CurrencyType.CARTRIDGE);
		PlayerPrefs.SetString ("freeTapeTicks", DateTime.Now.AddHours (6).Ticks.ToString ());
		freeTapeTicks = Convert.ToInt64 (PlayerPrefs.GetString ("freeTapeTicks"));
		CheckFreeResourcesTime (freeTexts [1], freeTapeTicks, freeTapeButton, freeTapeImage, freeTapeImageBG, 2);
		resourcesFeedback.ShowFeedback (pivotReward, CurrencyType.CARTRIDGE);
		tapeLabel.Refresh();
		Singleton<AnalyticsHandler>.Instance.RegisterEvent ("WATCHED_FREE_TAPE");
	}

	public void OnClickCoinPack (int i) {
		// Exchange table: pack 0 costs 50 cartridges for 500 coins, 1 costs 225 for 2500, 2 costs
		// 400 for 5000, 3 costs 700 for 10000, 4 costs 1400 for 20000; any other index keeps the
		// previous pair.
		switch (i) {
			case 0:
				cartridgeCost = 50;
				coinReward = 500;
				break;
			case 1:
				cartridgeCost = 225;
				coinReward = 2500;
				break;
			case 2:
				cartridgeCost = 400;
				coinReward = 5000;
				break;
			case 3:
				cartridgeCost = 700;
				coinReward = 10000;
				break;
			case 4:
				cartridgeCost = 1400;
				coinReward = 20000;
				break;
		}
		object[] args = {
			cartridgeCost,
			coinReward
		};
		// In the confirmation text {0} is the cartridge cost and {1} the coin reward.
		Modals.ShowQuestionPopup (OnConfirmCoinPackPurchase, null,
			string.Format (I2.Loc.ScriptLocalization.Get("confirmChange") + "\n\n" +
			"<size=60>{0}</size> " + I2.Loc.ScriptLocalization.Get("tape") + " " + I2.Loc.ScriptLocalization.Get("for") + "<size=60>{1}</size> " + I2.Loc.ScriptLocalization.Get("coin") + "?", args),
			string.Empty, string.Empty);
		pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
	}

	void OnConfirmCoinPackPurchase () {
		// The balance is checked at confirm time; if it falls short nothing is consumed, granted
		// or shown.
		if (Singleton<CurrencyManager>.Instance.Cartridge >= cartridgeCost) {
			Singleton<CurrencyManager>.Instance.ConsumeCurrency (cartridgeCost, CurrencyType.CARTRIDGE);
			Singleton<CurrencyManager>.Instance.GrantCurrency (coinReward, CurrencyType.COIN);
			resourcesFeedback.ShowFeedback (pivotReward, CurrencyType.COIN);

			Dictionary<string, object> parameters = new Dictionary<string, object> ();
			parameters.Add ("CARTRIDGE_AMOUNT", cartridgeCost);

			Singleton<AnalyticsHandler>.Instance.RegisterEvent ("CURRENCY_CONVERSION", parameters);
			coinLabel.Refresh();
			tapeLabel.Refresh();
		}
	}

	public void OnClickTapePack (int i) {
		// The click position is stored before the purchase so PurchaseSuccessEffects can place its
		// feedback there.
		pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
		PurchaseInApp (Singleton<IAPManager>.Instance.TapePacks [i].ProductId);
	}

	public void OnClickCoinPromo () {
		pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
		PurchaseInApp (Singleton<IAPManager>.Instance.PromoPacks [0].ProductId);
	}

	public void OnClickTapePromo () {
		pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
		PurchaseInApp (Singleton<IAPManager>.Instance.PromoPacks [1].ProductId);
	}

	public void OnClickStarterPack (int valor) {
		PurchaseInApp (Singleton<IAPManager>.Instance.StarterPacks [valor].ProductId);
	}

	/// <summary>
	/// Runs once a starter pack purchase reports its result; on success it marks the account
	/// premium and the pack bought, hides the pack offer, and logs the unlock through GameSparks
	/// with fixed weapon and hero IDs, ending the loading modal in the response callback.
	/// </summary>
	public void OnConfirmStarterPack1Purchase (bool sucessful) {
		if (!sucessful)
			return;

		Modals.ShowLoading (string.Empty);
		Singleton<AccountData>.Instance.SaveData ("premiumUser", "true");
		Singleton<AccountData>.Instance.starterPack1Purchased = true;
		Singleton<AccountData>.Instance.SaveData ("starterPack1Purchased", "true");
		starterPack1.SetActive (false);

		new LogEventRequest ().SetEventKey ("UNLOCK_STATER_PACK").SetEventAttribute ("WEAPON", "5ac7af81023aeb73f8bab4b2").SetEventAttribute ("HERO", "5ac7ad267f45b87c8afedde2").Send ((response) => {
			if (Singleton<Modals>.Instance.onLoadEnded != null)
				Singleton<Modals>.Instance.onLoadEnded ();
		});
	}

	/// <summary>
	/// Same flow as the first starter pack, with its own flag, offer object and IDs.
	/// </summary>
	public void OnConfirmStarterPack2Purchase(bool sucessful){
		if (!sucessful)
			return;

		Modals.ShowLoading (string.Empty);
		Singleton<AccountData>.Instance.SaveData ("premiumUser", "true");
		Singleton<AccountData>.Instance.starterPack2Purchased = true;
		Singleton<AccountData>.Instance.SaveData ("starterPack2Purchased", "true");
		starterPack2.SetActive (false);

		new LogEventRequest ().SetEventKey ("UNLOCK_STATER_PACK").SetEventAttribute ("WEAPON", "5ac7af62023aeb73f8bab4a9").SetEventAttribute ( "HERO", "5ac7ad597f45b87c8afeddf1").Send ((response) => {
			if (Singleton<Modals>.Instance.onLoadEnded != null)
				Singleton<Modals>.Instance.onLoadEnded ();
		});
	}

	/// <summary>
	/// Same flow again for the third starter pack.
	/// </summary>
	public void OnConfirmStarterPack3Purchase(bool sucessful){
		if (!sucessful)
			return;

		Modals.ShowLoading (string.Empty);
		Singleton<AccountData>.Instance.SaveData ("premiumUser", "true");
		Singleton<AccountData>.Instance.starterPack3Purchased = true;
		Singleton<AccountData>.Instance.SaveData ("starterPack3Purchased", "true");
		starterPack3.SetActive (false);

		new LogEventRequest ().SetEventKey ("UNLOCK_STATER_PACK").SetEventAttribute ("WEAPON", "5ac7af9a023aeb73f8bab4b6").SetEventAttribute ( "HERO", "5ac7ad707f45b87c8afeddf9").Send ((response) => {
			if (Singleton<Modals>.Instance.onLoadEnded != null)
				Singleton<Modals>.Instance.onLoadEnded ();
		});
	}

	string productIdSave;

	/// <summary>
	/// Remembers the requested product so PurchaseSuccessEffects can tell which pack a later
	/// success belongs to.
	/// </summary>
	void PurchaseInApp (string productId) {
		IAPManager.Purchase (productId);
		productIdSave = productId;
	}

	void PurchaseSuccessEffects (bool sucessful) {
		if (!sucessful)
			return;
		coinLabel.Refresh();
		tapeLabel.Refresh();

		// For these two product IDs a coin feedback is shown in addition to the cartridge feedback
		// every successful purchase shows.
		if (productIdSave == "alvavo_iappromo02" || productIdSave == "alvavo_iappromo01") {
			resourcesFeedback.ShowFeedback (pivotReward, CurrencyType.COIN);
		}

		resourcesFeedback.ShowFeedback (pivotReward, CurrencyType.CARTRIDGE);
		Singleton<AccountData>.Instance.SaveData ("premiumUser", "true");
	}
}
