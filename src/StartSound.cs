/*
 * Plays the logo sound on a player's first login, and otherwise starts the menu music through the
 * scene's sound component.
 */
using UnityEngine;

public class StartSound : MonoBehaviour
{
    public SoundScene soundScene;
    public AudioClip logoSound;

    void Start()
    {
        if(AccountData.Instance.firstLogin)
        {
            AudioManager.PlaySFX(logoSound, 1);
        }
        else
        {
            soundScene.StartSoundMenu();
        }
    }
}
