/*
 * Sets up a survival-mode bot from a given hero name, skin and SurvivalWeapons value, then swaps
 * its weapon over a timed coroutine. SetupWhichBot applies the body and skins and calls
 * ChangeWeapon. IEChangeWeapon removes the old weapon visual, loads survival weapon data, and
 * rebuilds the weapon visual and projectile pool. It then starts the hero and finally hands
 * control to BotControl as an enemy or a survival ally, depending on enemybot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BotSurvival : MonoBehaviour
{

    [HideInInspector]
    public CharControler charControl;
    BotControl botControl;

    public string chosenHero;
    public string chosenHeroSkin;
    public string chosenWeapon;
    public string chosenWeaponSkin;

    [Header("Weapons")]
    public string[] weaponID;
    public string[] skinPistol;
    public string[] skinShotgun;
    public string[] skinAssault;
    public string[] skinBazooka;
    public string[] skinGrenade;
    public string[] skinMinigun;

    /// <summary>
    /// Chooses between SetupEnemy and SetupSurvival at the end of the weapon swap.
    /// </summary>
    public bool enemybot;

    int randomWeapons;
    int randomSkinsWeapons;

    private void Awake()
    {
        charControl = GetComponent<CharControler>();
        botControl = GetComponent<BotControl>();

    }

    public void SetupWhichBot(string _botName, string _botSkinName, SurvivalWeapons weaponPower)
    {
        charControl.charView.ChangeBody(_botName);
        charControl.charView.RPCSetupSkins(_botName, _botSkinName);
        chosenHero = _botName;
        chosenHeroSkin = _botSkinName;
        randomWeapons = Random.Range(0, weaponID.Length);
        randomSkinsWeapons = Random.Range(0, 3);
        ChangeWeapon(weaponPower);
    }

    public void ChangeWeapon(SurvivalWeapons weaponPower)
    {
        // StartCoroutine runs the coroutine up to its first yield before returning. The old weapon
        // is therefore already scheduled for destruction, and the spawn effect placed, before the
        // agent is enabled. The remaining steps follow over about 0.4 seconds.
        StartCoroutine(IEChangeWeapon(weaponPower));
        botControl.charControler.agent.enabled = true;
    }

    IEnumerator IEChangeWeapon(SurvivalWeapons weaponPower)
    {

        // Destroy waits 0.1 s, and the reference is nulled at 0.2 s, after the object is gone.
        Destroy(charControl.charView.weaponAppearence, 0.1f);
        charControl.charModel.weapon.Muzzle.parent = null;
        charControl.portalFXName = "FX_revive_respawn";
        charControl.charView.charCustomization.footSmoke.fxName = "WalkSmoke";
        Ez.Pooly.Pooly.Spawn(charControl.portalFXName, charControl.charModel.transform.position, Quaternion.identity);

        yield return new WaitForSeconds(0.2f);
        charControl.charModel.weapon.weaponData.LoadDataSurvival(weaponPower, charControl.charModel.weapon);
        charControl.charView.weaponAppearence = null;
        charControl.charView.SetupWeaponAppearence(charControl.charModel.weapon.weaponData);
        yield return new WaitForSeconds(0.1f);

        charControl.charModel.weapon.FillPoolSurvival(charControl.charModel.weapon.weaponData);

        charControl.charView.SetAnimaGun();
        charControl.HeroStartMatch();

        yield return new WaitForSeconds(0.1f);
        if (enemybot == true)
        {
            botControl.SetupEnemy();
        }
        else
        {
            botControl.SetupSurvival();
        }
    }
}
