/*
 * Lists up to three friends by display name, sends a game invite to the one picked, then closes
 * the modal.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class PlayerListModal : MonoBehaviour
{
    public Friend[] friends;


    public Text[] nameTexts;

    public void SetPlayers(Friend[] players)
    {
        friends = players;

        // Always walks three slots, so nameTexts needs at least three entries; slots with no
        // player hide their parent row.
        for (int i = 0; i < 3; i++)
        {
            if (i < players.Length)
            {
                nameTexts[i].text = players[i].displayName;
            }
            else
            {
                nameTexts[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    public void InvitePlayer(int index)
    {
        Singleton<PlayerData>.Instance.InviteFriend(friends[index].playerID);
        Modals.ShowWarningPopup("Invitation sent to " + friends[index].displayName, null);
        gameObject.SetActive(false);
    }
}
