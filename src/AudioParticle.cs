/*
 * Plays the assigned clip through the assigned AudioSource each time the object is enabled,
 * provided both are set.
 */
using Ez.Pooly;
using UnityEngine;

public class AudioParticle : MonoBehaviour
{
    public AudioSource aSource;
    public AudioClip audioClip;

    private void OnEnable()
    {
        if (aSource != null && audioClip != null)
        {
            AudioManager.PlaySFXSource(aSource, audioClip);
        }
    }
}
