/*
 * Shows a friend request for one user ID and sends the answer to PlayerData: Confirm accepts it,
 * and Decline refuses it. Both then call Close. ShowPopup must run first so that userID is set and
 * the phone back button triggers Decline.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class PopupFriendRequest : Popup {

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
	public string userID;

	public void ShowPopup(string bodyText, string posBtnText, string negBtnText, string newUserID) {
		transform.localScale = Vector3.one;
		this.bodyText.text = bodyText;
		this.posBtnText.text = posBtnText;
		this.negBtnText.text = negBtnText;

		userID = newUserID;

		Singleton<PhoneBackButton>.Instance.onBackPressed = this.Decline;
	}

	public void Confirm() {
		Singleton<PlayerData>.Instance.AcceptFriendRequest(userID);

		this.Close();
	}

	public void Decline() {
		Singleton<PlayerData>.Instance.RefuseFriendRequest(userID);

		this.Close();
	}

	public void Close() {
		// The back button is unbound before closing, so a later back press no longer reaches this
		// popup.
		Singleton<PhoneBackButton>.Instance.onBackPressed = null;
		this.ClosePopup();
	}
}
