/*
 * Flips global sound on each SoundButton call, setting AudioListener.volume to 0 or 1 and the
 * label to OFF or ON.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioControl : MonoBehaviour {
    public bool soundPlay;
    public Text textSound;

    public void SoundButton()
    {

        // soundPlay must start matching the real volume, or the first press looks like it does
        // nothing.
        if (soundPlay)
        {
            textSound.text = "OFF";
            soundPlay = false;
            AudioListener.volume = 0;
        }
        else
        {
           textSound.text = "ON";
            soundPlay = true;
            AudioListener.volume = 1;
        }
    }
}
