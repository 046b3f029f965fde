/*
 * Loads five clips from Resources by fixed paths on Start, replacing any inspector values. Its
 * methods play the countdown sound as an effect and the menu or gameplay music as background. The
 * countdown and menu methods skip a clip that failed to load; StartSoundBG passes its clip as is.
 */
using UnityEngine;

public class SoundScene : MonoBehaviour
{
    public AudioClip bgSound;
    public AudioClip victorySound;
    public AudioClip defeatSound;
    public AudioClip startSound;
    public AudioClip menuSound;

    void Start()
    {
        bgSound = Resources.Load<AudioClip>("Sounds/music_gameplay02");
        victorySound = Resources.Load<AudioClip>("Sounds/sound_Victory");
        defeatSound = Resources.Load<AudioClip>("Sounds/sound_GameOver");
        startSound = Resources.Load<AudioClip>("Sounds/321_Fight");
        menuSound = Resources.Load<AudioClip>("Sounds/music_menu01");
    }

    public void StartSound123()
    {
        if(startSound != null)
        {
            AudioManager.PlaySFX(startSound, 1);
        }
    }

    public void StartSoundMenu()
    {
        if(menuSound != null)
        {
            AudioManager.PlayBGS(menuSound);
        }
    }

    public void StartSoundBG()
    {
        AudioManager.PlayBGS(bgSound);
    }
}
