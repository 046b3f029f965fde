/*
 * Runs the HUD for two ability buttons and a dash cooldown bar. The special button refills on a
 * timer in LateUpdate over charModel.ultimateCooldown. The ultimate button shows
 * charModel.specialCharge whenever onSpecialChargeTake or OnFillUltimate fires. Dash input goes
 * through charModel.onDash, which for a non-bot character starts both the dash and the refill of
 * the dash bar. Setup links all of these and must run before the timers matter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class SpecialUI : MonoBehaviour {



    private CharControler charControler;
    private CharModel charModel;
    [Header("Buttons Special")]
    public Image buttonSpecialReload;
    public Button buttonSpecial;
    public float currentFillSpecial;
    bool reloadFill;
    float fillButtonSpecial;
    [Header("Buttom Ultimate")]
    public Image buttonUltimateReload;
    public Button buttonUltimate;
    [Header("Dash")]
    public Image reloadDashFeedback;
    private float reloadDash;
    [Header("Sounds")]
    public AudioClip turrentSound;
    public AudioClip specialSound;

    public Action OnInvisible;
    public Action ActiveUltimate;
    public Action OnFillUltimate;

    public IconChanger specialIconChanger;
    public IconChanger ultimateIconChanger;

    public bool survivalMode;

    private void Start()
    {
        // Both icons start hidden. Setup turns them back on only outside Photon offline mode.
        if (ultimateIconChanger != null)
        {
            ultimateIconChanger.gameObject.SetActive(false);
        }
        if (specialIconChanger != null)
        {
            specialIconChanger.gameObject.SetActive(false);
        }
    }

    public void Setup(HudManager _hudManager) {

        if (!PhotonNetwork.offlineMode)
        {
            ultimateIconChanger.gameObject.SetActive(true);
            specialIconChanger.gameObject.SetActive(true);
        }
        
        OnFillUltimate += FillButtonUltimate;
        reloadFill = true;
        // Icons come from the local PlayerData, so a bot's model keeps the default icons.
        if(ultimateIconChanger != null && specialIconChanger != null && !_hudManager.charModel.isBot)
        {
            ultimateIconChanger.SetIcon(PlayerData.Instance.equippedWeaponSkin);
            specialIconChanger.SetIcon(PlayerData.Instance.equippedHero);
        }
        
        charControler = _hudManager.charControler;
        charModel = _hudManager.charModel;
        charModel.onSpecialChargeTake += FillButtonUltimate;
        // Bots get no dash handlers, so ButtonDash and the dash bar work only for a
        // player-controlled model.
        if (!charModel.isBot)
        {
            charModel.onDash += charControler.DashStart;
            charModel.onDash += ReloadCoroutine;
        }
    }

    void LateUpdate() {
        
        // reloadFill is false until Setup sets it, which keeps LateUpdate from reading charModel
        // before it is assigned.
        if (reloadFill) {
            if (!survivalMode)
            {
                FillButtonSpecial();
            }
        }
    }

    /// <summary>
    /// Disables the button and empties its fill, then sets reloadFill so LateUpdate refills it over
    /// the cooldown.
    /// </summary>
    public void InokeSpecial() {

        if (charModel.health.hp > 0)
        {
            reloadFill = true;
            buttonSpecial.interactable = false;
            buttonSpecialReload.fillAmount = 0;
            if (specialSound != null)
            {
                AudioManager.PlaySFX(specialSound);
            }
            MatchFSM.localPlayer.CharControler.StartUltimate();
        }
    }

    private void FillButtonSpecial() {

        currentFillSpecial += Time.deltaTime;
        // For example, with ultimateCooldown 10, after 5 seconds the fill is 0.5. Once more than
        // 10 seconds have passed, the button is enabled and the counter resets.
        fillButtonSpecial = currentFillSpecial / charModel.ultimateCooldown;
        buttonSpecialReload.fillAmount = fillButtonSpecial;
        if (currentFillSpecial > charModel.ultimateCooldown) {
            buttonSpecial.interactable = true;
            reloadFill = false;
            currentFillSpecial = 0;
        }   
    }

    public void InokeUltimate() {
        if (charModel.health.hp > 0)
        {
            buttonUltimate.interactable = false;
            // Zeroing the charge and then calling FillButtonUltimate empties the bar at once.
            charModel.specialCharge = 0;
            FillButtonUltimate();
            if (turrentSound != null)
            {
                AudioManager.PlaySFX(turrentSound);
            }
            MatchFSM.localPlayer.CharControler.StartSpecial();

        }
    }

    private void FillButtonUltimate() {

        const float readyFill = 1f;

        float fill = charModel.specialCharge;

        // The button is enabled only here, once the charge reaches 1. InokeUltimate is what
        // disables it again.
        if (fill >= readyFill) {
            buttonUltimate.interactable = true;
           
        }
        
        buttonUltimateReload.fillAmount = fill / readyFill;
    }

    public void ButtonDash() {
        // Going through onDash means that for a player both DashStart and ReloadCoroutine run.
        charControler.charModel.onDash.Invoke();
    }

    private void ReloadCoroutine() {
        // A new refill starts only while canDash is false.
        if (!charModel.canDash) {
            StartCoroutine(ReloadDashRoutine());
        }
    }

    private IEnumerator ReloadDashRoutine() {
        reloadDash = 0;
        // Each step adds 0.05 and waits 0.1 seconds of real time, unaffected by timeScale. For
        // example, with delayDash 1 this takes about 20 steps, roughly 2 seconds.
        while (reloadDash <= charModel.delayDash) {
            // canDash stays true while the bar fills and is set back to false after the loop ends.
            charModel.canDash = true;
            reloadDash += 0.05f;
            ChangeReloadDash(reloadDash, charModel.delayDash);
            yield return new WaitForSecondsRealtime(0.1f);
        }
        charModel.canDash = false;
    }

    private void ChangeReloadDash(float progress, float duration) {
        // The fill is the share of the dash delay that has passed so far.
        reloadDashFeedback.fillAmount = progress / duration;
    }
}
