/*
 * Plays the assigned clip at full volume on PlaySound, if one is set.
 */
using UnityEngine;

public class PlaySoundEvent : MonoBehaviour
{
    public AudioClip audio;

    public void PlaySound()
    {
        if (audio != null)
        {
            AudioManager.PlaySFX(audio, 1f);
        }
    }

    
}
