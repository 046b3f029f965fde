/*
 * Shows a yes/no question whose buttons run actions supplied by the caller, stored in the base
 * Popup's callback1 and callback2. When an action is null, ClosePopup is used in its place.
 * Confirm or Decline runs its action and then closes, and the phone back button is bound to
 * Decline.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class PopupQuestion : Popup {

	[SerializeField]
	private Text bodyText;
	[SerializeField]
	private Text posBtnText;
	[SerializeField]
	private Text negBtnText;
	[SerializeField]
	private Button posBtn;
	[SerializeField]
	private Button negBtn;

	void OnEnable() {
		this.Invoke("ResetState", 0.1F);
	}

	public void ShowPopup(System.Action posCallback, System.Action negCallback, string bodyText, string posBtnText, string negBtnText) {
		transform.localScale = Vector3.one;
		this.bodyText.text = bodyText;
		this.posBtnText.text = posBtnText;
		this.negBtnText.text = negBtnText;

		if (posCallback != null) {
			this.callback1 = posCallback;
		} else {
			this.callback1 = this.ClosePopup;
		}

		if (negCallback != null) {
			this.callback2 = negCallback;
		} else {
			this.callback2 = this.ClosePopup;
		}

		Singleton<PhoneBackButton>.Instance.onBackPressed = this.Decline;
	}

	public void Confirm() {
		if (this.callback1 != null) {
			this.callback1();
		}

		this.Close();
	}

	public void Decline() {
		// Unbinding before the callback runs means that a callback which rebinds onBackPressed,
		// for example by opening another popup, keeps its own binding.
		Singleton<PhoneBackButton>.Instance.onBackPressed = null;
		if (callback2 != null) {
			callback2();
		}

		this.Close();
	}

	public void Close() {
		this.ClosePopup();
	}

	void ResetState() {
	}
}
