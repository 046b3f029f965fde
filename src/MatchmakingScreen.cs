/*
 * Fills the matchmaking texts: a random localized tip each time the screen is enabled, and a
 * players-found line ending in the caller's message.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class MatchmakingScreen : MonoBehaviour {

    public Text countText;
    public Text tipText;

    private void OnEnable()
    {
        // Random.Range with ints excludes its maximum, so the key runs from tip1 to tip4.
        tipText.text = ScriptLocalization.Get("tip" + Random.Range(1, 5));
    }

    public void ChangeMatchmaking(string endMessage)
    {
        countText.text = ScriptLocalization.Get("playersfound") + "  " + endMessage;
    }
}
