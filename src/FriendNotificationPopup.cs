/*
 * Shows a text notification and destroys its own object after timeToDisapear seconds of scaled
 * game time; each SetText starts a new timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendNotificationPopup : MonoBehaviour
{
    public Text messageText;
    public float timeToDisapear;


    public void SetText(string text)
    {
        messageText.text = text;
        StartCoroutine(DisablePopup());
    }

    IEnumerator DisablePopup()
    {
        yield return new WaitForSeconds(timeToDisapear);
        Destroy(gameObject);
    }
}
