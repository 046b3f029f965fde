/*
 * Shows a one-button warning. Closing it, by button or by the phone back button, unbinds the back
 * button, runs the optional action passed to ShowPopup and then closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.SceneManagement;

public class PopupWarning : Popup {
	[SerializeField]
	private Text bodyText;
	System.Action onConfirm;
	
	public void ShowPopup(string _bodyText, System.Action posCallback = null) {
		onConfirm = posCallback;

		bodyText.text = _bodyText;
		Debug.Log(_bodyText);

		Singleton<PhoneBackButton>.Instance.onBackPressed = Close;
	}

	public void Close() {
		Singleton<PhoneBackButton>.Instance.onBackPressed = null;
		if(onConfirm != null) {
			onConfirm();
		}

		ClosePopup();
	}
}
