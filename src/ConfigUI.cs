/*
 * Drives the settings screen. Awake reads the Google Play Games sign-in state and the PlayerPrefs
 * values for quality, background sound, effects sound and aim, then applies each one through its
 * UpdateText* helper, which both sets the localized label and applies the setting. Each button
 * handler flips its value, saves it to PlayerPrefs and reuses the same helper. While the screen is
 * enabled, the PhoneBackButton singleton's onBackPressed delegate points at CloseConfig.
 * Sub-panels redirect it to their own close method, and RefreshBack restores it one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;
using UnityEngine.SceneManagement;
using Games.Platforms;
using I2.Loc;

public class ConfigUI : MonoBehaviour
{
    /// <summary>
    /// Mirrors the authentication state read in Awake; SingInSingOut uses it to choose between
    /// signing in and signing out.
    /// </summary>
    public bool press = false;

    [Header("Google Services")]
    public Text text;
    [HideInInspector] public MainMenuControl mainMenuControl;

    [Header("Quality")]
    public Text textQuality;
    /// <summary>
    /// Holds 0, 1 or 2, which map to the Low, Normal and High quality levels in UpdateTextQuality.
    /// </summary>
    int whichQuality = 0;

    [Header("Sound")]
    public Text textSoundBG;
    public Text textSoundFX;
    /// <summary>
    /// 1 means muted and labelled "Off", 0 means playing and labelled "On"; onFXSound and onAIM use
    /// the same encoding.
    /// </summary>
    public int onBGSound = 0;
    public int onFXSound = 0;
    public Text textAIM;
    public int onAIM = 0;

    public GameObject changeNick;
    public GameObject creditsPanel;
    public Button closeButton;
    SoundScene soundScene;

    [SerializeField] private GameObject playServiceIcon = default;
    [SerializeField] private GameObject gameCenterText = default;

    void Awake()
    {
        soundScene = FindObjectOfType<SoundScene>();

        // These are set the same way on every start, whatever the platform or sign-in result.
        playServiceIcon.SetActive(true);
        gameCenterText.SetActive(false);

        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() == true)
        {
            text.text = ScriptLocalization.Get("Logged");
            press = true;
        }
        else
        {
            text.text = ScriptLocalization.Get("Offline");
            press = false;
        }

        // A missing key gives 0, so a fresh install starts on Low quality with both sounds and aim
        // on.
        whichQuality = PlayerPrefs.GetInt("Qualidade", 0);
        UpdateTextQuality();

        onBGSound = PlayerPrefs.GetInt("SoundBG", 0);
        UpdateTextBG();

        onFXSound = PlayerPrefs.GetInt("SoundFX", 0);
        UpdateTextFX();

        onAIM = PlayerPrefs.GetInt("AIMON", 0);
        UpdateTextAIM();
    }

    private void Update()
    {
        // The O key takes the same route as the phone back button.
        if (Input.GetKeyDown(KeyCode.O))
        {
            CloseConfig();
        }
    }

    void OnEnable()
    {
        // Plain assignment replaces any handler already there rather than adding to it; OnDisable
        // clears it again.
        Singleton<PhoneBackButton>.Instance.onBackPressed = CloseConfig;
        Debug.Log("Action Added");
    }

    void OnDisable()
    {
        Singleton<PhoneBackButton>.Instance.onBackPressed = null;
    }

    void CloseConfig()
    {
        // Invoking the close button's onClick runs whatever listeners it has, so closing by key or
        // back press behaves like a tap.
        closeButton.onClick.Invoke();
    }

    public void SingInSingOut()
    {
        if (press == false)
        {
            // Stores 1 before calling SingIn and 0 before calling SingOut.
            PlayerPrefs.SetInt("RefusedPlayServices", 1);
            GameServices.SingIn();
        }
        else if (press == true)
        {
            PlayerPrefs.SetInt("RefusedPlayServices", 0);
            GameServices.SingOut();
        }
    }

    public void ButtonQuality()
    {
        // Cycles 0→1→2→0. A stored value outside 0..2 matches no branch and stays as it is, and
        // UpdateTextQuality then changes nothing.
        if (whichQuality == 2)
        {
            whichQuality = 0;
        }
        else if (whichQuality == 1)
        {
            whichQuality = 2;
        }
        else if (whichQuality == 0)
        {
            whichQuality = 1;
        }

        UpdateTextQuality();
        PlayerPrefs.SetInt("Qualidade", whichQuality);
    }

    void UpdateTextQuality()
    {
        if (whichQuality == 0)
        {
            textQuality.text = ScriptLocalization.Get("Low");
            QualitySettings.SetQualityLevel(0, true);
        }
        else if (whichQuality == 1)
        {
            textQuality.text = ScriptLocalization.Get("Normal");
            QualitySettings.SetQualityLevel(1, true);
        }
        else if (whichQuality == 2)
        {
            textQuality.text = ScriptLocalization.Get("High");
            QualitySettings.SetQualityLevel(2, true);
        }
    }

    public void ButtonBGSound()
    {
        if (onBGSound == 1)
        {
            // Unmuting also restarts the menu music through the SoundScene found in Awake.
            AudioManager.UnmuteBGS();
            onBGSound = 0;
            soundScene.StartSoundMenu();
        }
        else
        {
            AudioManager.MuteBGS();
            onBGSound = 1;
        }

        PlayerPrefs.SetInt("SoundBG", onBGSound);
        // UpdateTextBG applies the mute state again from onBGSound, which keeps the label and the
        // audio in step; Awake relies on the same call.
        UpdateTextBG();
    }

    void UpdateTextBG()
    {
        if (onBGSound == 1)
        {
            textSoundBG.text = ScriptLocalization.Get("Off");
            AudioManager.MuteBGS();
        }
        else if (onBGSound == 0)
        {
            textSoundBG.text = ScriptLocalization.Get("On");
            AudioManager.UnmuteBGS();
        }
    }

    public void ButtonFXSound()
    {
        if (onFXSound == 1)
        {
            AudioManager.UnmuteSFX();
            onFXSound = 0;
        }
        else
        {
            AudioManager.MuteSFX();
            onFXSound = 1;
        }

        PlayerPrefs.SetInt("SoundFX", onFXSound);
        UpdateTextFX();
    }

    void UpdateTextFX()
    {
        if (onFXSound == 1)
        {
            textSoundFX.text = ScriptLocalization.Get("Off");
            AudioManager.MuteSFX();
        }
        else if (onFXSound == 0)
        {
            textSoundFX.text = ScriptLocalization.Get("On");
            AudioManager.UnmuteSFX();
        }
    }

    public void ChangeNick()
    {
        FindObjectOfType<LoginPopup>().ChangeNickname();
        // While the nickname panel is open, a back press closes only that panel.
        Singleton<PhoneBackButton>.Instance.onBackPressed = CloseNickChange;
    }

    public void CloseNickChange()
    {
        changeNick.SetActive(false);
        RefreshBack();
    }

    public void CreditsPanel(bool show)
    {
        if (show)
        {
            creditsPanel.SetActive(true);
        }
        else
        {
            creditsPanel.SetActive(false);
        }

        // Whatever the value of show, back is pointed at CloseCredits.
        Singleton<PhoneBackButton>.Instance.onBackPressed = CloseCredits;
    }

    public void CloseCredits()
    {
        creditsPanel.SetActive(false);
        RefreshBack();
    }

    public void RefreshBack()
    {
        StartCoroutine(RefreshBackRoutine());
    }

    IEnumerator RefreshBackRoutine()
    {
        // Until the end of this frame, the back handler still points at the sub-panel closer; only
        // then does it go back to CloseConfig.
        yield return new WaitForEndOfFrame();
        Singleton<PhoneBackButton>.Instance.onBackPressed = CloseConfig;
    }

    public void ChangeAIM()
    {
        // Flips 0 to 1; any other value, including one loaded from PlayerPrefs, becomes 0.
        if (onAIM == 0)
        {
            onAIM = 1;
            PlayerPrefs.SetInt("AIMON", onAIM);
        }
        else
        {
            onAIM = 0;
            PlayerPrefs.SetInt("AIMON", onAIM);
        }
        UpdateTextAIM();
    }
    void UpdateTextAIM()
    {
        // Only the label changes here; ChangeAIM's other effect is the saved "AIMON" pref.
        if (onAIM == 1)
        {
            textAIM.text = ScriptLocalization.Get("Off");
        }
        else
        {
            textAIM.text = ScriptLocalization.Get("On");
        }
    }

    public void RestorePurchase()
    {

        // Forwards the restore request to the IAPManager singleton.
        Singleton<IAPManager>.Instance.RestorePurchases();

    }
}
