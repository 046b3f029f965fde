/*
 * Runs survival mode on the HUD object. Start gathers sibling components, finds the WaveSpawner,
 * subscribes to HUD events, sets up the shop and loads the best star and wave counts from
 * PlayerPrefs. The countdown start gives the hero the shop's first weapon, a failed game marks
 * game over, and a survival failure grants coins. Weapon swaps tear down the old appearance, load
 * new stats, rebuild the appearance and refill the bullet pool, with short waits between steps.
 * Restarting goes through a rewarded video whose callback respawns the player and restores the
 * HUD.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;


public class SurvivalMode : MonoBehaviour
{
    [HideInInspector]
    public int cycleShop = -1;
    #region COMPONENTS
    [HideInInspector] public HudManager hudManager;
    [HideInInspector] public SurvivalShop surivalShop;
    [HideInInspector] public SurvivalEvent survivalEvent;
    [HideInInspector] public WaveSpawner waveSpawner;
    [HideInInspector] public WaveUI waveUI; 


    /// <summary>
    /// Set by IEStartChangeWeapon; ChangeWeapon and RestartPlayer use it, so they rely on that
    /// coroutine having run.
    /// </summary>
    CharModel charModel;
    #endregion

    #region NUMBERS
    public int tickNextShop;
    public int tickNextEvent;
    public int cycleEvent;
    public int waveBest;
    public int starBest;
    int coinValorReward;
    #endregion

    #region EVENTS
    public System.Action onEndEvent;
    #endregion
    [Header("MULTIPLY REWARD COIN")]
    public int multiplyReward;

    // Start is called before the first frame update
    void Start()
    {
        hudManager = GetComponent<HudManager>();
        surivalShop = GetComponent<SurvivalShop>();
        survivalEvent = GetComponent<SurvivalEvent>();
        waveUI = GetComponent<WaveUI>();
        waveSpawner = (WaveSpawner)GameObject.FindObjectOfType(typeof(WaveSpawner));
        hudManager.countStart += ChangeHeroWeapon;
        hudManager.gameFalied += EndGame;
        hudManager.gameFailedSurvival += RewardSurvival;
        surivalShop.SetupSHOP();

        starBest = PlayerPrefs.GetInt("BestStar", 0);
        waveBest = PlayerPrefs.GetInt("BestWave", 0);
    }

    void ChangeHeroWeapon()
    {
        StartCoroutine(IEStartChangeWeapon());
    }

    IEnumerator IEStartChangeWeapon()
    {
             
        yield return new WaitForSeconds(0.1f);
        charModel = hudManager.charControler.charModel;
        Destroy(hudManager.charView.weaponAppearence);
        // Destroy is deferred to the end of the frame, so unparenting the muzzle here keeps it
        // alive if it sat under the destroyed appearance.
        hudManager.charControler.charModel.weapon.Muzzle.parent = null;
        if (surivalShop.onRemoveWeapon != null)
        {
            surivalShop.onRemoveWeapon();
        }
        yield return new WaitForSeconds(0.2f);
        // The first entry of weaponsStats is the weapon every survival run starts with.
        charModel.weapon.weaponData.LoadDataSurvival(surivalShop.weaponsStats[0], charModel.weapon);
        hudManager.charView.weaponAppearence = null;
        hudManager.charView.SetupWeaponAppearence(charModel.weapon.weaponData);
        yield return new WaitForSeconds(0.1f);
        charModel.weapon.FillPoolSurvival(charModel.weapon.weaponData);
        hudManager.charControler.charView.SetAnimaGun();

        var skinPlayer = Singleton<MetaData>.Instance.heroesSkin[Singleton<PlayerData>.Instance.equippedHeroSkin];
        var dataHero = Singleton<MetaData>.Instance.heroes[Singleton<PlayerData>.Instance.equippedHero];

        // Loads from Resources at hero_name/skin_name_Skin; Resources.Load returns null when no
        // asset matches that path.
        hudManager.charView.textureChange.matSkin = Resources.Load<Material>(dataHero.GetString("hero_name") + "/" + skinPlayer.GetString("skin_name") + "_Skin");

        charModel.cursor.GetComponent<SpriteRenderer>().color = hudManager.charModel.teamColors[2];
        hudManager.charModel.textureChange.InvisibleHero(true);

        hudManager.iconSpecial.SetIcon(Singleton<PlayerData>.Instance.equippedHero);
        hudManager.iconTurret.SetIcon(Singleton<PlayerData>.Instance.equippedHeroSkin);
    }

    public void ChangeWeapon(SurvivalWeapons weaponPower)
    {
        StartCoroutine(IEChangeWeapon(weaponPower));


    }
    IEnumerator IEChangeWeapon(SurvivalWeapons weaponPower)
    {
        if (surivalShop.onRemoveWeapon != null)
        {
            surivalShop.onRemoveWeapon();
        }
        // Delayed 0.15 seconds, so the old appearance stays until after the new one is built at
        // about 0.05 seconds.
        Destroy(hudManager.charView.weaponAppearence, 0.15f);
        hudManager.charControler.charModel.weapon.Muzzle.parent = null;
        Pooly.Spawn(hudManager.charControler.portalFXName, charModel.transform.position, Quaternion.identity);
        // Only this weapon name sets onRifle; this method does not clear it for other weapons.
        if (weaponPower.WeaponName=="gun04_Sniper")
        {
            hudManager.charControler.charModel.weapon.onRifle = true;
        }
        yield return new WaitForSeconds(0.05f);
        hudManager.charControler.charModel.weapon.weaponData.LoadDataSurvival(weaponPower, charModel.weapon);
        hudManager.charView.weaponAppearence = null;
        hudManager.charView.SetupWeaponAppearence(charModel.weapon.weaponData);
        yield return new WaitForSeconds(0.05f);
        charModel.weapon.FillPoolSurvival(charModel.weapon.weaponData);
        hudManager.charControler.charView.SetAnimaGun();
    }

    void EndGame()
    {
        survivalEvent.survivalTimer.gameOver = true;
        survivalEvent.waveUI.UpdateTextGameOver();
    }
    public void ButtonRestartGame()
    {
        // Cleared first so only RestartPlayer runs when the video reward fires.
        Singleton<AdsManager>.Instance.onVideoRewarded = null;
        Singleton<AdsManager>.Instance.onVideoRewarded += RestartPlayer;
        AdsManager.WatchRewardedVideo();
    }

    void RestartPlayer()
    {
        hudManager.charControler.Respawn(charModel);
        hudManager.gameHud.SetActive(true);
        hudManager.panelFinalGameOver.SetActive(false);
        hudManager.faliedScreen.SetActive(false);
        hudManager.charView.animaChar.SetLayerWeight(1, 1);
        hudManager.oneTimeSurvival = true;
        survivalEvent.survivalTimer.gameOver = false;
        hudManager.charView.animaChar.SetBool("Death", false);
        hudManager.charView.SetAnimaGun();


    }

    public void RewardSurvival()
    {
        Debug.Log("PREMIO FINAL DO SURVIVAL");
        // Stars earned times multiplyReward, granted as coins.
        coinValorReward =  waveUI.currentStarts * multiplyReward;

        Singleton<CurrencyManager>.Instance.GrantCurrency(coinValorReward, CurrencyType.COIN);
    }
}
