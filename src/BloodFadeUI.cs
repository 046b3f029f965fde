/*
 * Shows a blood overlay that pulses when the character takes damage, by setting the alpha of
 * imageLowHP from a timer that runs from 0 to 1. BloodFade moves that timer only when it is
 * called, so something must call it every frame. FadeBloodIn and FadeBloodOut take turns setting
 * fadeEnter and fadeOut, and each waits until BloodFade clears its flag at 1 or at 0. After each
 * fade-out the pulse repeats while hp is 0 or 1. Death cancels the cycle and runs the red/green
 * swap in IEFadeGreen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BloodFadeUI : MonoBehaviour {
    
	public GameObject redFade;
	public GameObject greenFade;
    [Header("Fade Blood")]
    public float fadeVelocity;
    public Image imageLowHP;
    private float timeFadeBlood;
    private float alphaColor;
    [HideInInspector] public bool fadeStay;
    [HideInInspector] public bool fadeEnter;
    [HideInInspector] public bool fadeOut;

    private CharModel charModel;
    private HudManager hudManager;
    [HideInInspector] public CamShakeSimple camShakeSimple;

    /// <summary>
    /// Call this before any damage is dealt, because Setup reads hudManager.charModel and
    /// subscribes to its health events.
    /// </summary>
    public void StartSetup(HudManager hud)
    {
        hudManager = hud;
        camShakeSimple = FindObjectOfType<CamShakeSimple>();
        Setup();
    }


    private void Setup() {
        
        charModel = hudManager.charModel;
        // Every damage event restarts the pulse from transparent, and death replaces any running
        // pulse with the green fade.
        charModel.health.onDamageTaken += StartFadeBlood;
        charModel.health.onDeath += FadeGreen;
	}

    public void BloodFade()
    {
        if (fadeEnter)
        {
            // For example, with fadeVelocity 2 at 60 fps the timer gains about 0.033 each frame,
            // so it reaches 1 in about half a second.
            timeFadeBlood += Time.deltaTime * fadeVelocity;
        }
        if (timeFadeBlood > 1f)
        {
            fadeEnter = false;
            timeFadeBlood = 1f;
        }
        if (fadeOut)
        {
            timeFadeBlood -= Time.deltaTime * fadeVelocity;
        }
        if (timeFadeBlood < 0)
        {
            fadeOut = false;
            timeFadeBlood = 0f;
        }
 

        // The 0–1 timer becomes a 0–255 alpha. For example, 0.5 gives 127.5, and the byte cast in
        // FadeControl truncates that to 127.
        alphaColor = timeFadeBlood * 255;
        FadeControl(alphaColor);
    }


    IEnumerator FadeBloodOut() {
        while (fadeOut) {
            yield return new WaitForSeconds(0.1f);
        }
        // At hp 0 or 1 the pulse loops back into FadeBloodIn. At any other hp the cycle ends and
        // fadeStay is cleared.
        if (charModel.health.hp >= 2 || charModel.health.hp < 0)
        {
            fadeStay = false;
        }
        else {
           StartCoroutine(FadeBloodIn());
        }
        
        
    }

    IEnumerator FadeBloodIn() {
        fadeEnter = true;
        fadeStay = true;
        while (fadeEnter) {
            yield return new WaitForSeconds(0.1f);
        }
        
            fadeOut = true;
            StartCoroutine(FadeBloodOut());
        
    }

    public void StartFadeBlood(int damage, bool isCritical) {
        
        // Stopping every coroutine first keeps a single in/out chain running. ResetFade then
        // zeroes the timer so each hit starts from full transparency.
        StopAllCoroutines();
        ResetFade();
        StartCoroutine(FadeBloodIn());
    }

    void FadeControl(float alphaColor) {
        // RGB stays white, so only the alpha channel changes what is shown.
        imageLowHP.color = new Color32(255, 255, 255, (byte)alphaColor);
    }

    public void ResetFade() {
        fadeEnter = false;
        fadeOut = false;
        fadeStay = false;
        timeFadeBlood = 0;
        
    }

	public void FadeGreen() {
		StopAllCoroutines ();
		StartCoroutine (IEFadeGreen ());
	}

	IEnumerator IEFadeGreen() {
		ResetFade();
        alphaColor = 0;
        // After 0.25 seconds the camera shake is switched off, and the overlay is hidden by
        // setting alpha 0.
        yield return new WaitForSeconds(0.25f);
        camShakeSimple.startShaking = false;
        camShakeSimple.shakeIntensity = 0.03f;
        redFade.SetActive (true);
		greenFade.SetActive (false);	
		alphaColor = 0;
		FadeControl (alphaColor);
	}
}
