/*
 * Turns friend-online and friend-message events from MessagesHandler into popups instantiated
 * under grid, and each popup removes itself after its timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendOnlineNotification : MonoBehaviour
{
    public GameObject onlinePopupGO;
    public GameObject friendMessageGO;
    public Transform grid;

    void OnEnable()
    {
        // Plain assignment replaces any handler set earlier, so only this component receives these
        // two events; disabling it does not clear them.
        Singleton<MessagesHandler>.Instance.onFriendOnline = ShowPlayer;
        Singleton<MessagesHandler>.Instance.onFriendMessage = ShowMessage;
    }

    void ShowPlayer(string displayName)
    {
        GameObject popup= Instantiate(onlinePopupGO,grid);
        popup.GetComponent<FriendNotificationPopup> ().SetText (displayName);
    }

    void ShowMessage(string message)
    {        
        GameObject popup= Instantiate(friendMessageGO,grid);
        popup.GetComponent<FriendNotificationPopup> ().SetText (message);
    }
}
