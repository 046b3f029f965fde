/*
 * Keeps a hit-point total clamped to 0..maxHP. Online with a PhotonView, each change is synced
 * over Photon; otherwise it is written locally. Damage and Heal scale or add the amount and raise
 * onDamageTaken or onHeal through RPCOnDamage, then write through the hp setter. The setter
 * notices the step to zero, raises death through RPCDeath with whether the hit had a shooter, and
 * calls the shooter's onCharKilled for player health.
 */
using UnityEngine;
using System;

public class Health : MonoBehaviour
{
    public int _hp;
    public int maxHP;
    public float resistence = 1;

    public Action<int, bool> onDamageTaken;
    public Action<int, bool> onHeal;
    public Action onDeath;
    public Action<Health, CharModel, bool> onDeathHealth;
    public PhotonView photonView;
    CharModel shooter;

    bool offlineMode;
    public AudioClip hitMark, hitMarkCritical;
    bool _hasShooter;
	public bool isPlayerHealth;
    /// <summary>
    /// Reads clamp the stored _hp, so a value outside 0..maxHP is never returned.
    /// </summary>
    public int hp
    {
        get
        {
            if (_hp < 0)
            {
                return 0;
            }
            if (_hp > maxHP)
            {
                return maxHP;
            }
            return _hp;

        }
        set
        {
            // While paused every write is discarded, including damage, healing and the reset in
            // Start or OnEnable.
            if(MatchFSM.IsPaused){
                return;
            }
            // Read from the clamped getter before the write, so only a change from above zero to
            // zero counts as a death.
            bool wasAlive = hp > 0;
            if (value > maxHP)
            {
                value = maxHP;
            }

            if (value < 0)
            {
                value = 0;
            }

            if (PhotonNetwork.offlineMode||photonView==null)
            {
                _hp = value;
            }
            else
            {
                // Online, the value reaches _hp only through RPCChangeHP, which every client runs,
                // including this one.
                photonView.RPC("RPCChangeHP", PhotonTargets.All, value);
            }

            // Death fires once, on the write that takes hp to zero.
            if (value <= 0 && wasAlive)
            {
                if (PhotonNetwork.offlineMode || photonView == null)
                {
                    RPCDeath(!hasShooter);
                }
                else
                {
                    photonView.RPC("RPCDeath", PhotonTargets.All, !hasShooter);
                }
                if (shooter != null && isPlayerHealth)
                {
                    if (shooter.onCharKilled!=null)
                    {
                        shooter.onCharKilled(this, shooter.health);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set through an RPC online, so every client holds the same flag that RPCDeath later receives.
    /// </summary>
    private bool hasShooter
    {
		get{
			return _hasShooter;
		}
		set{
			if (!PhotonNetwork.offlineMode&&photonView!=null)
				photonView.RPC ("RPCSetHasShooter", PhotonTargets.All, value);
			else {
				RPCSetHasShooter (value);
			}


		}
    }

	[PunRPC]
	void RPCSetHasShooter(bool value){
		_hasShooter = value;


	}

    [PunRPC]
    void RPCChangeHP(int value)
    {
        _hp = value;
    }

    void Start()
    {
        if (gameObject.GetPhotonView() != null)
        {
            photonView = gameObject.GetPhotonView();
            offlineMode = PhotonNetwork.offlineMode;
        }
        hp = maxHP;
    }

    void DebugDamage(int damage, bool isCritical)
    {
        Debug.Log("OnDamageTaken " + damage + " " + isCritical);
    }

    void OnEnable()
    {
        hp = maxHP;
    }

    public void Damage(int damage, bool isCritical = false, CharModel _shooter = null)
    {
        // Example: damage 25 with resistence 0.5 gives floor(12.5) = 12.
        int final = Mathf.FloorToInt(damage * resistence);
        // Both are set before the hp write below, so the death path sees who dealt this hit; a hit
        // without a shooter clears them.
        shooter = _shooter;
        hasShooter = _shooter != null;

        if (!offlineMode && photonView != null)
        {
            photonView.RPC("RPCOnDamage", PhotonTargets.All, final, isCritical, false);
        }
        else
        {
            RPCOnDamage(final, isCritical, false);
        }
        if (_shooter != null)
        {
            // The hit-mark sound plays only on the client that owns the shooter's PhotonView, and
            // never for bots.
            if (_shooter.photonView.isMine && hitMark != null)
            {
                if (!_shooter.isBot)
                {
                    if (!isCritical)
                        AudioManager.PlaySFX(hitMark, .25f);
                    else
                        AudioManager.PlaySFX(hitMarkCritical, .6f);
                }
            }
        }
        hp -= final;
    }

    [PunRPC]
    void RPCOnDamage(int damageValue, bool isCritical, bool isHeal)
    {
        if (isHeal)
        {
            if (onHeal!=null) {
				onHeal(damageValue, false);
			}
        }
        else
        {
			if(onDamageTaken!=null)
			onDamageTaken(damageValue, isCritical);
        }
    }

    [PunRPC]
    void RPCDeath(bool isStagedDeath)
    {
        if (onDeath!=null)
        onDeath();
        // onDeathHealth is raised only on the owning client, or locally without a PhotonView.
        if (onDeathHealth!=null&&(photonView==null||photonView.isMine))
        {
            onDeathHealth (this,shooter,isStagedDeath);
        }
        
    }

    public void Heal(int amount)
    {
        hp += amount;
        // Other clients get onHeal through RPCOnDamage, while this client calls it directly below;
        // the requested amount is passed, so healing 50 at 90 of 100 reports 50 while hp stops at
        // 100.
        if(!offlineMode && photonView != null) { photonView.RPC("RPCOnDamage", PhotonTargets.Others, amount, false, true); }
		if(onHeal!=null)
        onHeal(amount,false);

    }
}
