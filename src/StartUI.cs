/*
 * Runs the match-start countdown. StartCountdown caches HudManager and starts TimeStart, which
 * steps through the get-ready, 3, 2, 1 and ready sprites on fixed waits and sets up WeaponUI
 * partway through. It then moves the AudioListener onto the local player's character, raises
 * gameStart and hides the countdown screen. HudManager and WeaponUI are read with GetComponent, so
 * both must sit on this GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartUI : MonoBehaviour
{
    private WeaponUI weaponUI;
    private HudManager hudManager;
    [HideInInspector]
    public int whichControl;
    public SoundScene soundScene;
    public GameObject timeScreen;
    public GameObject fakeLoading;
    [Header("Start Assets")]
    public Image spriteImage;
    public Sprite spriteGetReady;  
    public Sprite sprite3;  
    public Sprite sprite2;  
    public Sprite sprite1;  
    public Sprite spriteReady; 
    public GameObject textBase;
    [Header("Audio")]
    public AudioClip startSound;

    PhotonView photonView;

    IEnumerator TimeStart()
    {
        SetUp();
        yield return new WaitForSeconds(1f);
        timeScreen.SetActive(true);
        hudManager.loadStart.Invoke();
        spriteImage.sprite = spriteGetReady;        
        yield return new WaitForSeconds(1f);
        soundScene.StartSoundBG();

        if (hudManager.countStart != null)
            hudManager.countStart();

        AudioManager.PlaySFX(soundScene.startSound, 1);
        textBase.SetActive(true);
        fakeLoading.SetActive(false);
        yield return new WaitForSeconds(0.99f);
        textBase.SetActive(false);
        // Each count step hides textBase, swaps the sprite and shows it again 0.01 s later. Steps
        // last about one second, except "1", which lasts 0.5 s.
        spriteImage.sprite = sprite3;
        yield return new WaitForSeconds(0.01f);
        textBase.SetActive(true);
        yield return new WaitForSeconds(0.01f);
        weaponUI.SetUp();        
        yield return new WaitForSeconds(0.99f);
        textBase.SetActive(false);
        spriteImage.sprite = sprite2;
        yield return new WaitForSeconds(0.01f);
        textBase.SetActive(true);        
        yield return new WaitForSeconds(0.99f);
        textBase.SetActive(false);
        spriteImage.sprite = sprite1;
        yield return new WaitForSeconds(0.01f);
        textBase.SetActive(true);
        yield return new WaitForSeconds(0.49f);
        textBase.SetActive(false);
        spriteImage.sprite = spriteReady;
        yield return new WaitForSeconds(0.01f);
        textBase.SetActive(true);
        // This wait uses real time, so Time.timeScale does not change its length.
        yield return new WaitForSecondsRealtime(1f);

        // Mutes audio and removes the scene's existing listener, then gives a listener only to the
        // local human character; bots and remote players get none. Unmute runs only in that
        // local-human branch.
        if (FindObjectOfType<AudioListener>() != null)
        {
            AudioManager.Mute();
            yield return new WaitForSeconds(0.05f);
            Destroy(FindObjectOfType<AudioListener>());
        }

        if (hudManager.charModel.photonView.isMine && !hudManager.charModel.isBot)
        {
            hudManager.charModel.gameObject.AddComponent<AudioListener>();
            yield return new WaitForSeconds(0.05f);
            AudioManager.Unmute();

        }        

        // With Time.timeScale at 1, this runs about 6.5 s after StartCountdown, plus up to 0.1 s
        // for the listener swap.
        StartMatch();
        GameStartUI();
        
    }

    private void StartMatch()
    {
        hudManager.gameStart.Invoke();
    }

    void Start()
    {
        photonView = gameObject.GetPhotonView();
    }


    public void StartCountdown()
    {
        hudManager = GetComponent<HudManager>();
        StartCoroutine(TimeStart());
    }

    private void SetUp()
    {
        weaponUI = GetComponent<WeaponUI>();
    }

    void GameStartUI()
    {        
        timeScreen.SetActive(false);
    }

 
}
