/*
 * Lets the player pick an emote. The chosen index is sent by RPC to all Photon clients on the
 * local character, the picker closes, and its open button returns five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EmotionsUI : MonoBehaviour {
    
    public GameObject hudEmotions;
    public GameObject buttomEmotions;

    private  HudManager hudManager;
    void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
    }
    public void OpenUIEmotions()
    {
        hudEmotions.SetActive(true);
        buttomEmotions.SetActive(false);
    }
    public void SelectEmotion(int whichEmotion)
    {
        hudManager.charModel.photonView.RPC("OpenEmotion",PhotonTargets.All,whichEmotion);
        CloseUIEmotions();
    }
    void CloseUIEmotions()
    {
        hudEmotions.SetActive(false);
        StartCoroutine(IEButtomEmotion());
    }
    /// <summary>
    /// A realtime wait, so the five seconds elapse even when the time scale is zero.
    /// </summary>
    IEnumerator IEButtomEmotion()
    {
        yield return new WaitForSecondsRealtime(5f);
        buttomEmotions.SetActive(true);
    }
}
