using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (AudioSource))]
public class SoundRandom : MonoBehaviour {
    private AudioSource aSource;
    
    private AudioClip sfx;

    //the min max volume and pitch
    [Header ("Volume and Pitch")]
    public float minVolume = 0.6f;
    public float maxVolume = 1.0f;
    public float minPitch = 0.9f;
    public float maxPitch = 1.1f;

    // Use this for initialization
    void Start () {
        // aSource is only assigned here, so the public methods must run after Start.
        aSource = GetComponent<AudioSource> ();
    }

    //when the buttons are clicked, store the sfx and assign the AudioCLip
    public void SoundButton(AudioClip _sfx)
    {
        // A null clip keeps the previous clip and plays nothing.
        if (_sfx == null)
        {
            return;
        }
        
        sfx = _sfx;
        aSource.clip = sfx;
        ShuffleSound();
    }

    public void Setup(AudioClip _sfx)
    {
        sfx = _sfx;
        aSource.clip = sfx;
    }

    public void PlaySound()
    {
        ShuffleSound();
    }

    //this method will shuffle the sounds that are set and then play them
    private void ShuffleSound()
    {
        // Float Random.Range can return either bound, so by default volume falls within 0.6 to 1.0
        // and pitch within 0.9 to 1.1.
        aSource.volume = UnityEngine.Random.Range (minVolume, maxVolume);
        aSource.pitch = UnityEngine.Random.Range (minPitch, maxPitch);

        AudioManager.PlaySFXSource(aSource, sfx, 1);
    }

}
