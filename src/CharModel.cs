/*
 * Holds a networked hero's state (team, nickname, coins, skin, stealth, damage reduction and
 * special charge) and sends each change either through a Photon RPC or, offline, straight into the
 * same handler method. Each setter chooses its own RPC target, and buffered targets replay the
 * latest value to players who join later. Stat modifiers are kept in a list and rebuilt from base
 * values whenever one is added or removed, with the resulting resistance pushed out through
 * DamageReduction. Several Action fields act as change notifications. Movement speed is derived
 * from the running flag, zombieHolding and the weapon's handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CharModel : MonoBehaviour
{
    public bool isBot;
    public bool isOnline;
    public bool winner;

    public Action onSpecialChargeTake; //ACTION AO RECEBER CHARGE ULTIMATE
    public float ultimateCooldown;
    public float ultimateCharge;
    private float _specialCharge;
    /// <summary>
    /// The setter invokes onSpecialChargeTake after every assignment, even when the value does not
    /// change.
    /// </summary>
    public float specialCharge //ACTION AO RECEBER CHARGE ULTIMATE
    {
        get { return _specialCharge; }
        set
        {
            _specialCharge = value;
            if (onSpecialChargeTake != null)
            {
                onSpecialChargeTake();
            }
        }
    }

    [Header("Control Rewired")]
    public int playerId;
    /// <summary>
    /// OnDestroy unregisters CharControler's input handlers from this Rewired player for non-bot
    /// heroes.
    /// </summary>
    public Rewired.Player player;

    [Header("Status Character")]
    public Health health;

    public float zombieHolding;
    public float moveSpeed;
    public float delayDash;
    public bool moveHero;
    [HideInInspector]
    public string explosionParticle;

    [Header("Buff")]
    public bool immortalChar;

    private CharView _charView;

    public int _team;
    
    private PhotonPlayer _photonPlayer;

    public Buff ultimate;
    public Buff special;
    public BuffControl buffController;

    public Color[] teamColors;

    public GameObject cursor;

    public GameObject hpBar;

    public Action<CharModel, Transform> onDetectShoot;
    [HideInInspector]
    public bool canDash = true;
    private bool _isStealth = false;
    private bool _isBuffStealth = false;

    /// <summary>
    /// Only stores the flag; the IsStealth setter also writes the field locally and sends no RPC.
    /// </summary>
    [PunRPC]
    void RPCSetStealth(bool value)
    {
        _isStealth = value;
    }

    public bool IsStealth
    {
        get { return _isStealth; }
        set { _isStealth = value; }
    }

    [SerializeField]
    private string _nickName;

    private int _coin;

    /// <summary>
    /// Besides storing the flag, this tells CharView to switch its stealth look, so every client
    /// that receives the RPC updates the visuals.
    /// </summary>
    [PunRPC]
    void RPCSetBuffStealth(bool value)
    {
        CharView.SetStealth(value);

        _isBuffStealth = value;
    }

    public bool IsBuffStealth
    {
        get { return _isBuffStealth; }
        set
        {
            // Offline, only the field is set and CharView.SetStealth is not called here.
            if (PhotonNetwork.offlineMode) _isBuffStealth = value;
            else photonView.RPC("RPCSetBuffStealth", PhotonTargets.AllViaServer, value);
            
        }
    }

    [PunRPC]
    void RPCSetNickname(string value)
    {
        _nickName = value;
    }

    public string NickName
    {

        // Online human heroes take their name from their PhotonPlayer; bots and offline heroes use
        // the stored _nickName.
        get
        {
            if (!PhotonNetwork.offlineMode && !isBot && photonPlayer != null) return photonPlayer.NickName;
            else return _nickName;
        }
        set
        {
            if (photonView != null && !PhotonNetwork.offlineMode) photonView.RPC("RPCSetNickname", PhotonTargets.All, value);
            else RPCSetNickname(value);
            // The GameObject is renamed on the calling client only, e.g. value "7" gives "Hero7",
            // or "HeroBot7" for a bot.
            if (isBot) this.name = "HeroBot" + value;
            else this.name = "Hero" + value;
        }

    }

    public Action<Health, Health> onCharKilled;
    public Action onCoinChanged;
    public float DamageReduction
    {
        get { return health.resistence; }
        // Unlike most setters, this one checks the isOnline flag rather than
        // PhotonNetwork.offlineMode, and buffers via the server so late joiners receive the latest
        // resistance.
        set
        {
            if (isOnline)
                photonView.RPC("RPCSetDamageReduction", PhotonTargets.AllBufferedViaServer, value);
            else
                RPCSetDamageReduction(value);
        }
    }

    public PhotonPlayer photonPlayer
    {
        // The owner is looked up lazily by matching photonView.owner in the player list; if
        // nothing matches, the value stays null and the search runs again on the next read.
        get
        {
            if (_photonPlayer == null)
            {
                for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
                {
                    if (PhotonNetwork.playerList[i] == photonView.owner)
                    {
                        _photonPlayer = PhotonNetwork.playerList[i];
                    }
                }
            }
            return _photonPlayer;
        }
        set
        {
            // Only the player ID travels over the network, and each client resolves it back to its
            // own PhotonPlayer in RPCSetPhotonPlayer.
            photonView.RPC("RPCSetPhotonPlayer", PhotonTargets.AllBufferedViaServer, value.ID);
        }
    }

    [PunRPC]
    void RPCSetCoin(int value)
    {
        _coin = value;
        if (onCoinChanged != null)
        {
            onCoinChanged();
        }
    }

    public int Coins
    {
        get
        {
            return _coin;
        }
        set
        {
            // The caller applies the value locally first because OthersBuffered never delivers the
            // RPC back to the sender; the buffer lets players who join later receive the latest count.
            RPCSetCoin(value);
            photonView.RPC("RPCSetCoin", PhotonTargets.OthersBuffered, value);

        }
    }


    /// <summary>
    /// On the owning human client, the team is also written into the player's custom property
    /// "Team", which the online team getter reads, so both stores agree.
    /// </summary>
    [PunRPC]
    void RPCSetTeam(int _teamID)
    {

        if (photonView.isMine && !isBot) //SE FOR EU
        {

            ExitGames.Client.Photon.Hashtable properties = PhotonNetwork.player.CustomProperties;
            properties["Team"] = _teamID;
            PhotonNetwork.player.SetCustomProperties(properties, null, false);

        }
        _team = _teamID;
        // BulletDetect, when present, is given the team too, so its team check matches this hero.
        if (GetComponent<BulletDetect>() != null)
        {
            GetComponent<BulletDetect>().myTeam = _teamID;
        }


    }

    public int team
    {
        get
        {
            // Online human heroes read the team from the synced "Team" custom property; bots and
            // offline heroes use _team.
            if (!PhotonNetwork.offlineMode && !isBot)
            {
                return (int)photonPlayer.CustomProperties["Team"];
            }
            else return _team;
        }
        set
        {
            if (!PhotonNetwork.offlineMode)
            {
                photonView.RPC("RPCSetTeam", PhotonTargets.AllBuffered, value);
            }

            else
            {
                // Offline, this mirrors RPCSetTeam without touching custom properties.
                _team = value;
                if (GetComponent<BulletDetect>() != null) GetComponent<BulletDetect>().myTeam = value;
            }
        }
    }

    private void Update()
    {


        // Debug aid: pressing T logs each connected player's team.
        if (Input.GetKeyDown(KeyCode.T))
        {
            foreach (var p in PhotonNetwork.playerList)
            {
                Debug.Log(p + ": " + p.GetTeam());
            }

        }
    }

    public CharView CharView
    {
        // The CharView component is cached on first successful lookup; the property returns null
        // while the object has none.
        get { if (_charView == null && GetComponent<CharView>() != null) { _charView = GetComponent<CharView>(); } return _charView; }
    }

    private CharControler _charControler;
    public CharControler CharControler
    {
        get
        {
            if (_charControler == null)
            {
                _charControler = GetComponent<CharControler>();
            }

            return _charControler;
        }
    }

    public float charSpeed
    {
        get
        {

            if (running)
            {
                // While running, speed scales by zombieHolding; otherwise it scales by weapon
                // handling as a percentage, e.g. moveSpeed 5 and Handling 80 give 5 × 0.8 = 4.
                return moveSpeed * zombieHolding;
            }
            else
            {
                return moveSpeed * (weapon.weaponData.Handling / 100f);
            }
        }


    }

    private string _equippedHeroSkin;

  
    [PunRPC]
    void RPCSetPhotonPlayer(int id)
    {
        // If no player has the ID, the previous _photonPlayer is kept.
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i].ID == id)
            {
                this._photonPlayer = PhotonNetwork.playerList[i];
            }
        }
    }

    [PunRPC]
    void RPCSetEquippedHeroSkin(string value)
    {
        _equippedHeroSkin = value;
    }


    [PunRPC]
    void RPCSetDamageReduction(float value)
    {
        Debug.Log("BUFF SHIELD: "+ value);
        this.health.resistence = value;
    }

    public string EquippedHeroSkin
    {
        get
        {
            return _equippedHeroSkin;
        }
        set
        {

            // Online, only the owning client broadcasts the skin; assignments on other clients are
            // ignored.
            if (PhotonNetwork.offlineMode)
            {
                _equippedHeroSkin = value;
            }
            
            else if (photonView.isMine)
            {
                photonView.RPC("RPCSetEquippedHeroSkin", PhotonTargets.AllBuffered, value);
            }
        }
    }

    public float animationSpeedPercent = 1f;
    public bool running = false;

    public bool enemyInMeleeRange = false;
    public bool lookEnemy = false;


    private List<CharStatsModifiers> charStatsModifiers;
    private float baseMoveSpeed;
    private int baseMaxHP;
    private float baseResistence;

    public Weapon weapon;
    public MeleeWeapon melee;
    public System.Action onStartMelee;
    public System.Action onStopMelee;
    public System.Action onStartFiring;

    public void AddStatsModifier(CharStatsModifiers[] modifiers)
    {
        // The first call snapshots moveSpeed, maxHP and resistance before any modifier is applied;
        // these snapshots are the base values ResetStats and ApplyStatsModifier restore for bots
        // and remote heroes.
        if (charStatsModifiers == null)
        {
            charStatsModifiers = new List<CharStatsModifiers>();
            baseMoveSpeed = moveSpeed;
            baseMaxHP = health.maxHP;
            baseResistence = health.resistence;
        }

        foreach (CharStatsModifiers modifier in modifiers)
        {
            charStatsModifiers.Add(modifier);
        }

        ApplyStatsModifier();

        // HEALTH modifiers heal once, when they are added, and fractional values are floored, so
        // 2.9 heals 2.
        foreach (CharStatsModifiers modifier in modifiers)
        {
            if (modifier.charStat == CharStatsModifiers.CharStatsType.HEALTH)
                health.Heal(Mathf.FloorToInt(modifier.valueIncrease));
        }
    }

    /// <summary>
    /// List.Remove drops one matching entry per element, so a modifier added twice needs two
    /// removals.
    /// </summary>
    public void RemoveStatsModifier(CharStatsModifiers[] modifiers)
    {
        foreach (CharStatsModifiers modifier in modifiers)
        {
            // Removing a HEALTH modifier does not take back the healing it gave when it was added.
            charStatsModifiers.Remove(modifier);
        }

        ApplyStatsModifier();
    }

    /// <summary>
    /// Stats are reset before applying so repeated calls rebuild from base values instead of
    /// stacking. Example: resistance starts from 1, a RESISTENCE modifier of 0.2 gives 1.2.
    /// </summary>
    private void ApplyStatsModifier()
    {
        ResetStats();
        // Resistance is summed from its base and sent once, never read back from the local value,
        // which online may still wait for an earlier RPC. Bots and other players' characters start
        // from the resistance they had before their first modifier.
        float resistence = isBot || !photonView.isMine ? baseResistence : 1f;

        foreach (CharStatsModifiers modifier in charStatsModifiers)
        {
            switch (modifier.charStat)
            {
                case CharStatsModifiers.CharStatsType.HEALTH:
                    // HEALTH modifiers heal in AddStatsModifier, once.
                    break;
                case CharStatsModifiers.CharStatsType.MOVESPEED:
                    // MOVESPEED and MAX_HEALTH add onto the values ResetStats has just restored,
                    // so each rebuild starts clean; MAX_HEALTH is floored, e.g. 10.7 adds 10.
                    moveSpeed += modifier.valueIncrease;
                    break;
                case CharStatsModifiers.CharStatsType.RESISTENCE:
                    resistence += modifier.valueIncrease;
                    break;
                case CharStatsModifiers.CharStatsType.MAX_HEALTH:
                    health.maxHP += Mathf.FloorToInt(modifier.valueIncrease);
                    break;
            }
        }

        // Goes through the DamageReduction setter, which sends the RPC when online.
        DamageReduction = resistence;
    }

    private void ResetStats()
    {
        // The local player's hero takes base speed and max HP from the equipped hero's metadata
        // entry; bots and other players' characters go back to what they had before their first
        // modifier.
        if (isBot || !photonView.isMine)
        {
            moveSpeed = baseMoveSpeed;
            health.maxHP = baseMaxHP;
            return;
        }
        // Both values come from the equipped hero's entry in MetaData, keyed by
        // PlayerData.Instance.equippedHero.
        moveSpeed = MetaData.Instance.heroes[PlayerData.Instance.equippedHero].GetFloat("speed").Value;
        health.maxHP = MetaData.Instance.heroes[PlayerData.Instance.equippedHero].GetInt("max_hp").Value;

    }

    public System.Action<CharModel> onRespawn;

    public Action onWeaponChanged;

    public Action onDash;

    public System.Action onStopFiring;
    public PhotonView photonView;
    public TextureChange textureChange;
    public CharacterHealthBar characterHealthBar;

    [Header("Enemy")]
    public List<WormControl> wormsList;
    public Transform targetedEnemy;

    public PlayerSelect playerSelect;

    void OnDestroy()
    {
        // Removes the same three CharControler handlers from the Rewired player and clears
        // onRespawn so no listener is called after the hero is gone.
        if (!isBot)
        {
            player.RemoveInputEventDelegate(this.CharControler.OnAimReceived);
            player.RemoveInputEventDelegate(this.CharControler.OnMoveReceived);
            player.RemoveInputEventDelegate(this.CharControler.OnMoveEnded);
            onRespawn = null;
        }
    }

    public GameObject[] conditionsFX;

    public AudioSource aSource;
    public AudioClip deathAudio;
    public AudioClip explosionAudio;
    public AudioClip hiddenGrassAudio;

    public AudioClip[] hitAudio;
    public void AudioHit(int damage,bool isCritical)
    {

        if (hitAudio== null)
            return;

        // Each hit randomizes volume between 0.8 and 1.2 and pitch between 0.4 and 1.2, so
        // repeated hits sound different.
        aSource.volume = UnityEngine.Random.Range(0.8f, 1.2f);
        aSource.pitch = UnityEngine.Random.Range(0.4f, 1.2f);
        // The integer overload of Random.Range excludes its upper bound, so the index stays within
        // the array.
        AudioClip sound = hitAudio[UnityEngine.Random.Range(0, hitAudio.Length)];
        AudioManager.PlaySFXSource(aSource, sound, 1f);

    }

    [PunRPC]
    public void RPCDash()
    {
        if (onDash != null)
        {
            onDash();
        }
    }

    /// <summary>
    /// A dead hero (hp 0 or below) does not dash; online, AllViaServer sends the RPC to the caller
    /// as well, so onDash runs on every client including this one.
    /// </summary>
    public void CharacterDash()
    {
        if (health.hp > 0)
        {
            if (PhotonNetwork.offlineMode)
            {
                RPCDash();
            }
            else
            {
                photonView.RPC("RPCDash", PhotonTargets.AllViaServer);
            }
        }
    }

    public void CalculatedDashTime()
    {
        // The dash delay falls as speed rises, e.g. moveSpeed 5 gives 10 / 5 = 2; because this is
        // float division, a speed of 0 gives infinity rather than an exception.
        delayDash = 10f / moveSpeed;
    }

}
