/*
 * Randomly picks a bot's hero, hero skin, weapon and weapon skin, and applies the same picks on
 * every client. SetUp draws the indices, with the weapon range set by the BotLVL difficulty. In
 * offline mode it applies them locally; online, only the owner sends them as buffered Photon RPCs,
 * so every client, including players who join later, applies the same indices. The RPC handlers
 * dispatch on difficulty to per-level methods that write the body, skins and weapon id into
 * CharControler, CharModel and the weapon data. Awake must run first so the cached components are
 * set.
 */
using UnityEngine;

public class BotShuffle : MonoBehaviour
{

    [Header("Bot Names")]
    public string[] botNicknames;

    [Header("Heroes")]
    public string[] heroesNames;
    /// <summary>
    /// Each per-hero skin array needs at least three entries, because skin indices are drawn from 0
    /// to 2 at every difficulty and index these arrays directly.
    /// </summary>
    public string[] skinMike;
    public string[] skinJenny;
    public string[] skinTessa;
    public string[] skinClaude;

    [Header("Weapons")]
    public string[] weaponID;
    /// <summary>
    /// Like the hero skins, each weapon skin array needs at least three entries.
    /// </summary>
    public string[] skinPistol;
    public string[] skinShotgun;
    public string[] skinAssault;
    public string[] skinBazooka;
    public string[] skinGrenade;
    public string[] skinMinigun;
    
    CharControler charControl;
    BotControl botControl;
    BotLVL botLvl;


    /// <summary>
    /// Public record of the hero name and skin key written by the shuffle methods.
    /// </summary>
    public string chosenHero;
    public string chosenHeroSkin;
    public string chosenWeapon;
    public string chosenWeaponSkin;

    /// <summary>
    /// Hold the draws between SetUp and the apply step; receiving clients get them as RPC
    /// arguments, so only the sender's fields hold them.
    /// </summary>
    int randomChosenHero;
    int randomChosenSkin;
    int randomWeapons;
    int randomSkinsWeapons;

    /// <summary>
    /// Decides which client sends the RPCs; it is fetched in Awake through PUN's GetPhotonView
    /// extension.
    /// </summary>
    PhotonView photonView;


    private void Awake()
    {
        charControl = GetComponent<CharControler>();
        botLvl = GetComponent<BotLVL>();
        photonView = gameObject.GetPhotonView();
        botControl = GetComponent<BotControl>();


    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound. EASY therefore draws weapon 0 or 1 (pistol or
    /// shotgun), MEDIUM draws 0 to 2 (adding assault), and HARD draws anywhere in weaponID. Skins
    /// are 0 to 2 at every level. A level outside these three leaves the indices at their previous
    /// values. Online, clients that do not own the view do nothing here.
    /// </summary>
    public void SetUp()
    {
        randomChosenHero = Random.Range(0, heroesNames.Length);

        if (botLvl.botLevel == BotDifficult.EASY)
        {
            randomChosenSkin = Random.Range(0, 3);
            randomWeapons = Random.Range(0, 2);
            randomSkinsWeapons = Random.Range(0, 3);
        }
        else if (botLvl.botLevel == BotDifficult.MEDIUM)
        {
            randomChosenSkin = Random.Range(0, 3);
            randomWeapons = Random.Range(0, 3);
            randomSkinsWeapons = Random.Range(0, 3);
        }
        else if (botLvl.botLevel == BotDifficult.HARD)
        {
            randomChosenSkin = Random.Range(0, 3);
            randomWeapons = Random.Range(0, weaponID.Length);
            randomSkinsWeapons = Random.Range(0, 3);

        }

        // With no network, the handlers are called directly.
        if (PhotonNetwork.offlineMode)
        {
            RPCShuffleHero(randomChosenHero, randomChosenSkin);
            RPCShuffleWeapon(randomWeapons, randomSkinsWeapons);
        }

        else if (photonView.isMine)
        {
            // AllBuffered runs the call on every client, the sender included, and keeps it
            // buffered for later joiners. The hero call is sent before the weapon call.
            photonView.RPC("RPCShuffleHero", PhotonTargets.AllBuffered, randomChosenHero, randomChosenSkin);
            photonView.RPC("RPCShuffleWeapon", PhotonTargets.AllBuffered, randomWeapons, randomSkinsWeapons);
        }

    }


    [PunRPC]
    void RPCShuffleHero(int random, int randomSkins)
    {
        if (botLvl.botLevel == BotDifficult.EASY)
        {
            ShuffleHeroEasy(random, randomSkins);
        }

        if (botLvl.botLevel == BotDifficult.MEDIUM)
        {
            ShuffleHeroMedium(random, randomSkins);
        }

        if (botLvl.botLevel == BotDifficult.HARD)
        {
            ShuffleHeroHard(random, randomSkins);
        }

    }

    /// <summary>
    /// Example: random 2 and randomSkins 1 call ChangeBody with heroesNames[2], then take entry 1
    /// of the third hero skin array as the skin key. That key is looked up in MetaData heroesSkin,
    /// and its "skin_name" string goes to RPCSetupSkins. The key is also stored in chosenHeroSkin
    /// and charModel.EquippedHeroSkin. An index above 3 changes only the body.
    /// </summary>
    void ShuffleHeroEasy(int random, int randomSkins)
    {
        charControl.charView.ChangeBody(heroesNames[random]);

        if (random == 0)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinMike[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinMike[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinMike[randomSkins];
        }

        if (random == 1)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinJenny[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinJenny[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinJenny[randomSkins];
        }

        if (random == 2)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinTessa[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinTessa[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinTessa[randomSkins];
        }

        if (random == 3)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinClaude[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinClaude[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinClaude[randomSkins];
        }
    }

    /// <summary>
    /// Same steps as the EASY version; the difficulty only changes the ranges drawn in SetUp.
    /// </summary>
    void ShuffleHeroMedium(int random, int randomSkins)
    {
        charControl.charView.ChangeBody(heroesNames[random]);

        if (random == 0)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinMike[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinMike[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinMike[randomSkins];
        }

        if (random == 1)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinJenny[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinJenny[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinJenny[randomSkins];
        }

        if (random == 2)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinTessa[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinTessa[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinTessa[randomSkins];
        }

        if (random == 3)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinClaude[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinClaude[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinClaude[randomSkins];
        }
    }


    /// <summary>
    /// Same steps as the EASY version; at every level the hero index is drawn from all of
    /// heroesNames.
    /// </summary>
    void ShuffleHeroHard(int random, int randomSkins)
    {
        charControl.charView.ChangeBody(heroesNames[random]);

        if (random == 0)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinMike[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinMike[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinMike[randomSkins];
        }

        if (random == 1)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinJenny[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinJenny[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinJenny[randomSkins];
        }

        if (random == 2)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinTessa[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinTessa[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinTessa[randomSkins];
        }

        if (random == 3)
        {
            charControl.charView.RPCSetupSkins(
                heroesNames[random], Singleton<MetaData>.Instance.heroesSkin[skinClaude[randomSkins]].GetString("skin_name"));
            chosenHero = heroesNames[random];
            chosenHeroSkin = skinClaude[randomSkins];
            botControl.charModel.EquippedHeroSkin = skinClaude[randomSkins];
        }
    }

    [PunRPC]
    void RPCShuffleWeapon(int randomWeapons, int randomSkinsWeapons)
    {
        if (botLvl.botLevel == BotDifficult.EASY)
        {
            ShuffleWeaponEasy(randomWeapons, randomSkinsWeapons);
        }

        if (botLvl.botLevel == BotDifficult.MEDIUM)
        {
            ShuffleWeaponMedium(randomWeapons, randomSkinsWeapons);
        }

        if (botLvl.botLevel == BotDifficult.HARD)
        {
            ShuffleWeaponHard(randomWeapons, randomSkinsWeapons);
        }

    }

    /// <summary>
    /// Maps weapon index 1 to the shotgun skins and index 2 to the assault skins, as weaponID does.
    /// </summary>
    void ShuffleWeaponEasy(int randomWeapons, int randomSkinsWeapons)
    {

        // Example: randomWeapons 1 and randomSkinsWeapons 2 set EquippedWeaponSkin to
        // skinShotgun[2] and id to weaponID[1]. Both are written before RefreshData is called.
        if (randomWeapons == 0)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinPistol[randomSkinsWeapons];
        }

        if (randomWeapons == 1)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinShotgun[randomSkinsWeapons];
        }

        if (randomWeapons == 2)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinAssault[randomSkinsWeapons];
        }

        if (randomWeapons == 3)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinBazooka[randomSkinsWeapons];
        }

        if (randomWeapons == 4)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinGrenade[randomSkinsWeapons];
        }

        if (randomWeapons == 5)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinMinigun[randomSkinsWeapons];
        }
        // The id is written whether or not a skin branch matched, and RefreshData is called last.
        charControl.charModel.weapon.weaponData.id = weaponID[randomWeapons];
        charControl.charModel.weapon.weaponData.RefreshData();
    }

    /// <summary>
    /// Same steps as the EASY version; MEDIUM can also reach index 2.
    /// </summary>
    void ShuffleWeaponMedium(int randomWeapons, int randomSkinsWeapons)
    {

        if (randomWeapons == 0)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinPistol[randomSkinsWeapons];
        }

        if (randomWeapons == 1)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinShotgun[randomSkinsWeapons];
        }

        if (randomWeapons == 2)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinAssault[randomSkinsWeapons];
        }

        if (randomWeapons == 3)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinBazooka[randomSkinsWeapons];
        }

        if (randomWeapons == 4)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinGrenade[randomSkinsWeapons];
        }

        if (randomWeapons == 5)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinMinigun[randomSkinsWeapons];
        }
        charControl.charModel.weapon.weaponData.id = weaponID[randomWeapons];
        charControl.charModel.weapon.weaponData.RefreshData();

    }

    /// <summary>
    /// Same steps as the EASY version; this is the only level whose draw can exceed index 5.
    /// </summary>
    void ShuffleWeaponHard(int randomWeapons, int randomSkinsWeapons)
    {

        if (randomWeapons == 0)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinPistol[randomSkinsWeapons];
        }

        if (randomWeapons == 1)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinShotgun[randomSkinsWeapons];
        }

        if (randomWeapons == 2)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinAssault[randomSkinsWeapons];
        }

        if (randomWeapons == 3)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinBazooka[randomSkinsWeapons];
        }

        if (randomWeapons == 4)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinGrenade[randomSkinsWeapons];
        }

        if (randomWeapons == 5)
        {
            charControl.charModel.weapon.weaponData.EquippedWeaponSkin = skinMinigun[randomSkinsWeapons];
        }
        charControl.charModel.weapon.weaponData.id = weaponID[randomWeapons];
        charControl.charModel.weapon.weaponData.RefreshData();

    }
}
