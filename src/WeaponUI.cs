/*
 * Binds the HUD ammo and reload display to the local character's weapon. SetUp, called from
 * StartUI's countdown, finds the HudManager, caches the character's controller, view and weapon,
 * and subscribes to the bullet, reload, shoot and weapon-data events. The melee button plays a 0.6
 * s melee window, either locally or through a Photon RPC to every client.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class WeaponUI : MonoBehaviour
{
    private CharControler charControler;
    private CharModel charModel;
    private CharView charView;
    private HudManager hudManager;

    public Weapon weapon;

    [Header("Weapon")]
    public Text ammo;
    public GameObject ammoUI;
    public GameObject iconReload;
    public Animator animatButtonReload;

    public void SetUp()
    {
        hudManager = FindObjectOfType<HudManager>();

        charModel = hudManager.charModel;
        charControler = charModel.CharControler;
        charView = charModel.CharView;
        weapon = charModel.weapon;

        // Each time the weapon data loads, SetupGun registers the bullet and reload handlers again
        // and replays the shoot animation.
        weapon.weaponData.onDataLoaded += SetupGun; //Atualizar Weapon na mão

        weapon.OnReloadChanged += ChangeReloadState;
        SetupWeaponEvents();
        // Seeds the ammo label before any bullets-changed event arrives.
        ChangeAmmoText(weapon.magSize, weapon.bullets_in_mag);

        weapon.onShootFired += AnimationUIBullets;

    }

    private void SetupGun(WeaponData data)
    {
        SetupWeaponEvents();
        charView.AnimaShoot();
    }

    public void SetupWeaponEvents()
    {
        weapon.OnBulletsChanged += ChangeAmmoText;
        weapon.OnReloadChanged += ChangeReloadState;
    }

    private void ChangeAmmoText(int magazine, int bullets)
    {
        ammo.text = bullets.ToString(); //Mostra a quantidade de balas do pent
    }

    private void ChangeReloadState(float progress, float duration, int magazine, int bullets)
    {
        // The fill is progress over duration, so 0.75 s of a 1.5 s reload fills half the bar.
        charView.reloadFeedback.fillAmount = progress / duration;
        ammo.text = bullets.ToString();
    }

    public void OnReloadUI()
    {
        charView.uiReload.SetActive(true);
        ammoUI.SetActive(false);
        iconReload.SetActive(true);
    }

    public void EndReloadUI()
    {
        charView.uiReload.SetActive(false);
        ammoUI.SetActive(true);
        iconReload.SetActive(false);
    }

    public void ButtomReload()
    {
        Debug.Log("Call Reload");
        weapon.Reload();
    }

    public void ButtonMelee()
    {
        //Função chamada ao pressionar o botão da melle weapon..

        if (!hudManager.charModel.melee.hiting)
        {
            // This runs only while no melee hit is already in progress.
            charModel.melee.onMeleeStarted.Invoke();

            if(charModel.wormsList.Count <= 0) StopShakeButtonMelee();

            // Stopping every coroutine on this component restarts the 0.6 s melee window instead
            // of overlapping an earlier one.
            StopAllCoroutines();
            StartCoroutine(ChangeMeleeforWeapon());
        }
    }


    #region New System
    public void ButtonMeleeUp()
    {
        charModel.enemyInMeleeRange = false;
    }

    IEnumerator ChangeMeleeforWeapon()
    {
        // Offline, the view is driven directly; online, the RPC runs StartMelee and EndMelee on
        // every client, this one included.
        if (PhotonNetwork.offlineMode)
            charView.StartMelee();
        else
            charModel.photonView.RPC("StartMelee", PhotonTargets.All);

        yield return new WaitForSeconds(0.6f);

        if (PhotonNetwork.offlineMode)
            charView.EndMelee();
        else
            charModel.photonView.RPC("EndMelee", PhotonTargets.All);
    }

    #endregion

    public void AnimationUIBullets()
    {
        //Bullets Ui...
        animatButtonReload.Play("ReloadAnima");
    }

    public void ShakeButtonMelee()
    {
    }

    void StopShakeButtonMelee()
    {
    }

}
