/*
 * Shows an emotion sprite for five seconds of real time. OpenEmotion is a Photon RPC, so every
 * client that receives it runs the same display.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EmotionManager : MonoBehaviour
{
    public GameObject emotionObj;
    public SpriteRenderer sprite;
    public Sprite[] spritesEmotions;

    private IEnumerator IEEmotion(int whichEmotion)
    {
        emotionObj.SetActive(true);
        // The index must lie within spritesEmotions.
        sprite.sprite = spritesEmotions[whichEmotion];
        // A second emotion within the window replaces the sprite, but the first coroutine's timer
        // still hides it early.
        yield return new WaitForSecondsRealtime(5f);
        emotionObj.SetActive(false);
    }

    [PunRPC]
    public void OpenEmotion(int whichEmotion)
    {
        StartCoroutine(IEEmotion(whichEmotion));
    }
}
