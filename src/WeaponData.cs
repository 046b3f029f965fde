/*
 * Holds one weapon's stats and keeps them in step across a Photon room. Stats come from MetaData's
 * weapon table (LoadData) or from a SurvivalWeapons entry (LoadDataSurvival), and each is written
 * through a property setter that clamps it. Online, the setter lets only the view's owner change
 * the value and forwards it in a buffered RPC to the matching RPCSet handler on the other clients.
 * StartWeapon drives loading: OnEnable and PlayerData's onWeaponsLoaded start it, and it waits for
 * player data and a GameSparks login before choosing a source by loadType. After a load, an
 * inventory request sets hasWeapon and raises onDataLoaded.
 */
using System;
using System.Collections;
using UnityEngine;
using GameSparks.Api.Requests;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using UnityEngine.UI;
using TMPro;

[Serializable]
public class WeaponData : MonoBehaviour
{
    /// <summary>
    /// Bots skip the PlayerData subscription and the refresh on enable, load their own id in
    /// EQUIPPED mode, and keep their skin during LoadData.
    /// </summary>
    public bool isBot;
    /// <summary>
    /// Key into MetaData's weapon table, used in METADATA mode and for bots in EQUIPPED mode;
    /// ClearData puts it back to "0".
    /// </summary>
    public string id = "0";
    /// <summary>
    /// Cached in Awake; while it is null, every setter writes its field locally with no ownership
    /// check and no RPC.
    /// </summary>
    PhotonView photonView;

    /// <summary>
    /// ID of the last LoadData run, compared on entry to skip a repeat load of the same weapon.
    /// </summary>
    string loadedID = string.Empty;

    public GameObject dataGO;

    /// <summary>
    /// Raised once the inventory check answers, and raised on other clients through RPCLoadedEvent.
    /// </summary>
    public Action<WeaponData> onDataLoaded;

    /// <summary>
    /// Set true at the end of LoadData, before the inventory response arrives, and set false by
    /// ClearData.
    /// </summary>
    public bool dataLoaded = false;

    /// <summary>
    /// True when the inventory request for this weapon came back without errors.
    /// </summary>
    public bool hasWeapon;

    [SerializeField]
    private string _weaponName;

    /// <summary>
    /// Chooses what StartWeapon loads: the player's equipped weapon, the id field, or nothing for
    /// SCRIPT.
    /// </summary>
    public WeaponLoadType loadType;
    /// <summary>
    /// Set only by LoadDataSurvival, which writes the field directly without an RPC.
    /// </summary>
    public string poolyName;

    [SerializeField]
    private int _damage;
    [SerializeField]
    private float _range;
    [SerializeField]
    private float _stability;
    [SerializeField]
    private float _handling;
    [SerializeField]
    private int _magSize;
    [SerializeField]
    private int _maxBullet;
    [SerializeField]
    private float _rateOfFire;
    [SerializeField]
    private float _reloadSpeed;
    [SerializeField]
    private float _bulletSpeed;
    [SerializeField]
    public float _criticalChance;
    [SerializeField]
    public int _bullets_per_shoot;
    [SerializeField]
    private int _softPrice;
    [SerializeField]
    private int _hardPrice;
    [SerializeField]
    private string _bulletResourceName;
    [SerializeField]
    private string _animationName;
    [SerializeField]
    private string _soundName;
    [SerializeField]
    private float _delayBetweenShoots;
    [SerializeField]
    private string _equippedWeaponSkin;


    /// <summary>
    /// Skin IDs listed for this weapon in metadata, replaced on each LoadData.
    /// </summary>
    public List<string> skins;

    /// <summary>
    /// Most stat setters below share this pattern. They clamp first. Online with a view, only the
    /// owner stores the value and sends it to the others as a buffered RPC, so players who join
    /// later get it too, and a write on a non-owner is dropped. Offline or without a view, the
    /// value is just stored. Example: Damage = -5 stores 1.
    /// </summary>
    public int Damage
    {
        get
        {
            return _damage;
        }
        set
        {
            if (value <= 0)
            {
                value = 1;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _damage = value;
                    photonView.RPC("RPCSetDamage", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _damage = value;
            }
        }
    }

    /// <summary>
    /// Zero or negative values become 1f, so 0 gives 1f and 0.3 is kept.
    /// </summary>
    public float DelayBetweenShots
    {
        get
        {
            return _delayBetweenShoots;
        }
        set
        {
            if (value <= 0f)
            {
                value = 1f;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    photonView.RPC("RPCSetDelayBetweenShots", PhotonTargets.OthersBuffered, value);
                    _delayBetweenShoots = value;
                }
            }
            else
            {
                _delayBetweenShoots = value;
            }
        }
    }

    public float Range
    {
        get
        {
            return _range;
        }
        set
        {
            if (value <= 0f)
            {
                value = 1f;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _range = value;
                    photonView.RPC("RPCSetRange", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _range = value;
            }
        }
    }

    public float Stability
    {
        get
        {
            return _stability;
        }
        set
        {
            if (value <= 0f)
            {
                value = 1f;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _stability = value;
                    photonView.RPC("RPCSetStability", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _stability = value;
            }
        }
    }

    public float Handling
    {
        get
        {
            return _handling;
        }
        set
        {
            if (value <= 0f)
            {
                value = 1f;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _handling = value;
                    photonView.RPC("RPCSetHandling", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _handling = value;
            }
        }
    }

    public int MagSize
    {
        get
        {
            return _magSize;
        }
        set
        {
            if (value <= 0)
            {
                value = 1;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _magSize = value;
                    photonView.RPC("RPCSetMagSize", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _magSize = value;
            }
        }
    }

    public float ReloadSpeed
    {
        get
        {
            return _reloadSpeed;
        }
        set
        {
            if (value <= 0f)
            {
                value = 1f;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _reloadSpeed = value;
                    photonView.RPC("RPCSetReloadSpeed", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _reloadSpeed = value;
            }
        }
    }

    /// <summary>
    /// The floor here is 0.01 rather than 1: 0 or 0.005 becomes 0.01, while 0.5 is kept.
    /// </summary>
    public float RateOfFire
    {
        get
        {
            return _rateOfFire;
        }
        set
        {
            if (value <= 0.01f)
            {
                value = 0.01f;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _rateOfFire = value;
                    photonView.RPC("RPCSetRateOfFire", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _rateOfFire = value;
            }
        }
    }

    public float BulletSpeed
    {
        get
        {
            return _bulletSpeed;
        }
        set
        {
            if (value <= 0.01f)
            {
                value = 0.01f;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _bulletSpeed = value;
                    photonView.RPC("RPCSetBulletSpeed", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _bulletSpeed = value;
            }
        }
    }

    /// <summary>
    /// String stats have no clamp; only the ownership rule applies.
    /// </summary>
    public string WeaponName
    {
        get
        {
            return _weaponName;
        }
        set
        {
            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _weaponName = value;
                    photonView.RPC("RPCSetWeaponName", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _weaponName = value;
            }
        }
    }

    public string AnimationName
    {
        get
        {
            return _animationName;
        }
        set
        {
            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _animationName = value;
                    photonView.RPC("RPCSetAnimationName", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _animationName = value;
            }
        }
    }

    public string SoundName
    {
        get
        {
            return _soundName;
        }
        set
        {
            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _soundName = value;
                    photonView.RPC("RPCSetSoundName", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _soundName = value;
            }
        }
    }

    /// <summary>
    /// The same 0.01 floor applies, with no upper bound, so a value above 1 is stored as given.
    /// </summary>
    public float CriticalChance
    {
        get
        {
            return _criticalChance;
        }
        set
        {
            if (value <= 0.01f)
            {
                value = 0.01f;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _criticalChance = value;
                    photonView.RPC("RPCSetCriticalChance", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _criticalChance = value;
            }
        }
    }

    public string BulletResourceName
    {
        get
        {
            return _bulletResourceName;
        }
        set
        {

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _bulletResourceName = value;
                    photonView.RPC("RPCSetBulletResourceName", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _bulletResourceName = value;
            }
        }
    }

    public int BulletsPerShot
    {
        get
        {
            return _bullets_per_shoot;
        }
        set
        {
            if (value > 0)
            {
                _bullets_per_shoot = value;
            }
            else
            {
                _bullets_per_shoot = 1;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _bullets_per_shoot = value;
                    photonView.RPC("RPCSetBulletsPerShot", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _bullets_per_shoot = value;
            }
        }
    }

    public int SoftPrice
    {
        get
        {
            return _softPrice;
        }
        set
        {
            if (value < 0)
            {
                _softPrice = value;
            }
            else
            {
                _softPrice = 0;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _softPrice = value;
                    photonView.RPC("RPCSetSoftPrice", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _softPrice = value;
            }
        }
    }

    public int HardPrice
    {
        get
        {
            return _hardPrice;
        }
        set
        {
            if (value < 0)
            {
                _hardPrice = value;
            }
            else
            {
                _hardPrice = 0;
            }

            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    _hardPrice = value;
                    photonView.RPC("RPCSetHardPrice", PhotonTargets.OthersBuffered, value);
                }
            }
            else
            {
                _hardPrice = value;
            }
        }
    }

    /// <summary>
    /// Online, the owner does not write the field here. The RPC goes buffered to all clients, the
    /// sender included, so RPCSetEquippedWeaponSkin sets it everywhere. Offline, the value is
    /// stored at once.
    /// </summary>
    public string EquippedWeaponSkin
    {
        get
        {
            return _equippedWeaponSkin;
        }
        set
        {
            if (!PhotonNetwork.offlineMode && photonView != null)
            {
                if (photonView.isMine)
                {
                    photonView.RPC("RPCSetEquippedWeaponSkin", PhotonTargets.AllBuffered, value);
                }
            }
            else
            {
                _equippedWeaponSkin = value;
            }
        }
    }

    /// <summary>
    /// Reads weapon ID from MetaData's weapon table and applies every stat through the setters, so
    /// the clamps and the ownership rule still apply. A repeat call with the ID already loaded
    /// returns early unless overrideProtection is true.
    /// </summary>
    public void LoadData(string ID, bool overrideProtection = false)
    {
        if (loadedID == ID && !overrideProtection)
            return;

        // Both IDs are recorded before any data is read, so a later call with the same ID is
        // skipped even if this one stops partway.
        id = ID;
        loadedID = ID;

        GameSparks.Core.GSData data = Singleton<MetaData>.Instance.weapons[ID];

        // On a client that does not own the view, these writes are dropped, and its values arrive
        // from the owner's buffered RPCs instead.
        WeaponName = data.BaseData["weapon_name"].ToString();
        Damage = (int)data.GetInt("damage");
        SoftPrice = (int)data.GetInt("soft_price");
        HardPrice = (int)data.GetInt("hard_price");
        Stability = (float)data.GetFloat("stability");
        // Range goes through Convert.ToInt32, so a fractional numeric value is rounded to a whole
        // number before it is stored as a float, e.g. 12.7 becomes 13.
        Range = Convert.ToInt32(data.BaseData["range"]);
        Handling = (float)data.GetFloat("handling");
        MagSize = Convert.ToInt32(data.BaseData["mag_size"]);
        RateOfFire = (float)data.GetFloat("rate_of_fire");
        ReloadSpeed = (float)data.GetFloat("reload_speed");
        BulletSpeed = (float)data.GetFloat("bullet_speed");
        BulletResourceName = data.BaseData["bullet_resource"].ToString();
        CriticalChance = (float)data.GetFloat("critical_chance");
        BulletsPerShot = Convert.ToInt32(data.BaseData["bullets_per_shoot"]);
        AnimationName = data.GetString("weapon_animation");
        SoundName = data.GetString("weapon_sound");
        DelayBetweenShots = (float)data.GetFloat("delay_between_shoots");
        // Bots keep the skin they already have; players take theirs from PlayerData.
        if (!isBot)
        {
            EquippedWeaponSkin = Singleton<PlayerData>.Instance.equippedWeaponSkin;
        }
        skins = new List<string>();
        skins = data.GetStringList("skins");

        // Asks GameSparks whether this item is in the inventory. The callback runs later, after
        // LoadData has returned.
        new LogEventRequest().SetEventKey("REQUEST_INVENTORY_ITEM").SetEventAttribute("ITEM_ID", id).SetEventAttribute("TYPE", "WEAPON").Send(response =>
        {

            // Any error in the response counts as not owned.
            if (response.HasErrors)
            {
                hasWeapon = false;
            }
            else
            {
                hasWeapon = true;
            }



            // The event goes to other clients only when a local listener exists, and only online
            // with a view.
            if (onDataLoaded != null)
            {
                onDataLoaded(this);
                if (photonView != null && !PhotonNetwork.offlineMode)
                {
                    photonView.RPC("RPCLoadedEvent", PhotonTargets.OthersBuffered);
                }
            }

        });





        // This is set before the inventory callback, so dataLoaded being true does not mean
        // hasWeapon is final.
        dataLoaded = true;
    }

    /// <summary>
    /// Copies the stats from a SurvivalWeapons entry through the same setters, then calls
    /// ResetStats on the weapon only after every stat is in place. No inventory request or
    /// onDataLoaded event happens here.
    /// </summary>
    public void LoadDataSurvival(SurvivalWeapons _survivalWeapons, Weapon _weapon)
    {
        
        WeaponName = _survivalWeapons.WeaponName;
        Damage = _survivalWeapons.Damage;
        SoftPrice = _survivalWeapons.SoftPrice;
        HardPrice = _survivalWeapons.HardPrice;
        Stability =_survivalWeapons.Stability;
        Range = _survivalWeapons.Range;
        Handling = _survivalWeapons.Handling;
        MagSize = _survivalWeapons.MagSize;
        RateOfFire = _survivalWeapons.RateOfFire;
        ReloadSpeed =_survivalWeapons.ReloadSpeed;
        BulletSpeed = _survivalWeapons.BulletSpeed;
        BulletResourceName = _survivalWeapons.BulletResourceName;
        CriticalChance = _survivalWeapons.CriticalChance;
        BulletsPerShot = _survivalWeapons.BulletsPerShot;
        AnimationName = _survivalWeapons.AnimationName;
        SoundName = _survivalWeapons.SoundName;
        DelayBetweenShots = _survivalWeapons.DelayBetweenShots;
        poolyName = _survivalWeapons.poolyName;
        // Unlike LoadData, this sets the skin for bots too.
        EquippedWeaponSkin = _survivalWeapons.WeaponSkinName;
        _weapon.ResetStats(this);
        
    }

    /// <summary>
    /// Runs on other clients when the owner's load finished and had listeners. It is buffered, so
    /// players who join later also raise it.
    /// </summary>
    [PunRPC]
    void RPCLoadedEvent()
    {
        if (onDataLoaded != null)
        {
            onDataLoaded(this);
        }
    }

    /// <summary>
    /// Non-player weapons do not follow PlayerData reloads. The view cached here is used by the
    /// setters and by StartWeapon.
    /// </summary>
    public void Awake()
    {
        if(!isBot)
            Singleton<PlayerData>.Instance.onWeaponsLoaded += RefreshData;

        photonView = this.gameObject.GetPhotonView();
    }

    /// <summary>
    /// A coroutine cannot start on an inactive object, so inactive weapons are skipped, and
    /// OnEnable calls this again for players once they are active.
    /// </summary>
    public void RefreshData()
    {
        if (this.gameObject.activeInHierarchy)
            StartCoroutine(StartWeapon());
    }
    /// <summary>
    /// Works like RefreshData but forces overrideProtection to true, so LoadData reloads even when
    /// the ID is the same.
    /// </summary>
    public void Refresh(bool overrideProtection = false)
    {
        if (this.gameObject.activeInHierarchy)
            StartCoroutine(StartWeapon(true));
    }

    /// <summary>
    /// Removes the handler added in Awake; the check covers the case where no PlayerData instance
    /// exists.
    /// </summary>
    void OnDestroy()
    {
        if (Singleton<PlayerData>.Instance != null)
        {
            Singleton<PlayerData>.Instance.onWeaponsLoaded -= RefreshData;
        }
    }

    void OnEnable()
    {
        if(!isBot)
            RefreshData();
    }


    /// <summary>
    /// These receive the owner's buffered RPCs by method name. Each writes its field directly,
    /// skipping the clamp and the ownership check, so remote copies hold exactly what the owner
    /// sent.
    /// </summary>
    [PunRPC]
    void RPCSetDamage(int value)
    {
        _damage = value;
    }

    [PunRPC]
    void RPCSetRange(float value)
    {
        _range = value;
    }
    [PunRPC]
    void RPCSetStability(float value)
    {
        _stability = value;
    }
    [PunRPC]
    void RPCSetHandling(float value)
    {
        _handling = value;
    }
    [PunRPC]
    void RPCSetMagSize(int value)
    {
        _magSize = value;
    }
    [PunRPC]
    void RPCSetMaxBullet(int value)
    {
        _maxBullet = value;
    }
    [PunRPC]
    void RPCSetRateOfFire(float value)
    {
        _rateOfFire = value;
    }
    [PunRPC]
    void RPCSetReloadSpeed(float value)
    {
        _reloadSpeed = value;
    }
    [PunRPC]
    void RPCSetBulletSpeed(float value)
    {
        _bulletSpeed = value;
    }
    [PunRPC]
    void RPCSetCriticalChance(float value)
    {
        _criticalChance = value;
    }
    [PunRPC]
    void RPCSetBulletsPerShot(int value)
    {
        _bullets_per_shoot = value;
    }
    [PunRPC]
    void RPCSetDelayBetweenShots(float value)
    {
        _delayBetweenShoots = value;

    }
    [PunRPC]
    void RPCSetBulletResourceName(string value)
    {
        _bulletResourceName = value;
    }
    [PunRPC]
    void RPCSetAnimationName(string value)
    {
        _animationName = value;
    }
    [PunRPC]
    void RPCSetSoundName(string value)
    {
        _soundName = value;
    }
    [PunRPC]
    void RPCSetWeaponName(string value)
    {
        _weaponName = value;
    }
    [PunRPC]
    void RPCSetSoftPrice(int value)
    {
        _softPrice = value;
    }
    [PunRPC]
    void RPCSetHardPrice(int value)
    {
        _hardPrice = value;
    }
    [PunRPC]
    void RPCSetEquippedWeaponSkin(string value)
    {
        _equippedWeaponSkin = value;
    }

    /// <summary>
    /// Resets the stats through their setters, so the clamps still apply: Stability 0f is stored as
    /// 1f, RateOfFire 0f as 0.01f, and MagSize 0 as 1. Online, only the owner's values change and
    /// are sent on. loadedID is left as it is, so reloading the same ID afterwards still needs
    /// overrideProtection.
    /// </summary>
    public void ClearData()
    {
        id = "0";
        WeaponName = string.Empty;
        Stability = 0f;
        Range = 0f;
        Handling = 0f;
        MagSize = 0;
        RateOfFire = 0f;
        ReloadSpeed = 0f;
        BulletSpeed = 0f;
        BulletResourceName = string.Empty;
        CriticalChance = 0f;
        BulletsPerShot = 0;
        DelayBetweenShots = 0f;
        dataLoaded = false;
        SoftPrice = 0;
        HardPrice = 0;
    }

    /// <summary>
    /// Runs only for the owner: if another client owns the view, it ends at once, so each networked
    /// weapon is loaded by its owner alone.
    /// </summary>
    public IEnumerator StartWeapon(bool overrideProtection = false)
    {
        if (photonView != null)
        {
            if (!photonView.isMine)
            {
                yield break;
            }
        }
        // Polls every 0.1 s until PlayerData reports its data as loaded, with no timeout.
        while (!Singleton<PlayerData>.Instance.dataLoaded)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // Without a GameSparks login, nothing is loaded and the coroutine ends.
        if (GameSparks.Core.GS.Authenticated)
        {
            switch (loadType)
            {
                case WeaponLoadType.EQUIPPED:

                    if (!isBot)
                    {
                        if (PhotonNetwork.offlineMode)
                        {
                            LoadData(Singleton<PlayerData>.Instance.equippedWeapon, overrideProtection);
                        }
                        else
                        {
                            // Sends a buffered RPC to all clients, the sender included, so every
                            // copy runs LoadData with the owner's equipped ID. overrideProtection
                            // is not passed on, so a repeat of the same ID is skipped.
                            photonView.RPC("RPCLoadData", PhotonTargets.AllBuffered, Singleton<PlayerData>.Instance.equippedWeapon);
                        }
                    }
                    else
                    {
                        LoadData(id, overrideProtection);
                    }


                    break;
                // SCRIPT leaves all stats as they are.
                case WeaponLoadType.SCRIPT:
                    break;
                case WeaponLoadType.METADATA:

                    // METADATA loads the id field whether or not this is a bot.
                    LoadData(id, overrideProtection);

                    break;
                default:
                    break;
            }
        }
    }

    [PunRPC]
    void RPCLoadData(string _ID)
    {
        LoadData(_ID);
    }

}
