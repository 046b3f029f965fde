/*
 * Fires pooled bullets in offline or Photon networked play, tracks the magazine and reload, and
 * computes damage with coin scaling and critical hits. ShootWeapon only raises a flag; LateUpdate
 * turns it into a Shoot call each time the cooldown expires. Shoot spends a round, rolls spread
 * angles and runs the Shooting coroutine locally or on every client through an RPC. The coroutine
 * spawns a muzzle flash, a bullet and a shell for each pellet. Stats are copied from WeaponData
 * when its data loads, and stat modifiers are stacked on a fresh copy each time the list changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon : MonoBehaviour, IWeapon
{
	[Header("Scripts")]
	public WeaponData weaponData;
	#region Stats
	[SerializeField]
	private int _damage;
	[SerializeField]
	private float _range;
	[SerializeField]
	private float _stability;
	[SerializeField]
	private float _handling;
	public int magSize;
	[SerializeField]
	private int _maxBullet;
	[SerializeField]
	private float _rateOfFire;
	[SerializeField]
	private float _shootCooldown;
	[SerializeField]
	private float _delayBetweenShoots;
	[SerializeField]
	private float _reloadSpeed;
	[SerializeField]
	private float _bulletSpeed;
	[SerializeField]
	private float _criticalChance;
	[SerializeField]
	private int _bullets_per_shoot;
	public int bullets_in_mag;
	public bool isFiring;
	#endregion
	[Header("Object")]
	public bool shooting;
	public bool canShoot;
	public bool reloading;
	/// <summary>
	/// Grows with each non-rifle shot and decays over time, so the spread widens under sustained
	/// fire and narrows again when firing stops.
	/// </summary>
	public float aimVariation;
    public float rifleDamage;

    float reloadTime;

	public Transform shellMuzzle;

	// Objects
	public Transform Muzzle;
	public Transform muzzleReference;
	public GameObject bulletPrefab;
	GameObject aimPrefab;
	string flashName;
	public bool onRifle;
	[HideInInspector]
	public bool onShotgun;
	public bool isDataLoaded;

	public System.Action<int, int> OnBulletsChanged;
	public System.Action<float, float, int, int> OnReloadChanged;
	public System.Action onShootStarted;
	public System.Action onShootFired;
	public System.Action onReloadStart;
	public System.Action onReloadEnd;

	public CharModel shooter;
	public Transform shooterTransform;
	[HideInInspector]
	public int _lastMuzzle = 0;

	[HideInInspector]
	public PhotonView photonView;

	bool offlineMode;

	public AudioSource aSource;

	public AudioClip reloadAudio;
	public AudioClip weaponAudio;


	public int team;
	[HideInInspector]
	public GameObject oldBulletExtension;
	float compensate;
	RifleLine rifleLine;
	/// <summary>
	/// Each 10 coins add the full base damage again: 10 coins doubles it and 20 coins triples it.
	/// </summary>
	public const float coinDamageDivider = 10f;

    /// <summary>
    /// Modifiers applied in list order on top of the WeaponData values; duplicates are allowed and
    /// each one counts.
    /// </summary>
    private List<WeaponStatsModifiers> weaponStatsModifiers;

	void SetupRange(WeaponData _data)
	{
		// A weapon range of 40 gives a rangeFoV of 10.
		shooter.CharControler.charPhysics.rangeFoV = _data.Range / 4f;
	}

	void SetupSound(WeaponData _data)
	{
		string audioName = _data.SoundName;
		weaponAudio = Resources.Load(audioName) as AudioClip;
			
	}

	void WeaponSound()
	{
		aSource.volume = Random.Range(0.8f, 1.2f);
		aSource.pitch = Random.Range(0.6f, 1.2f);
		AudioManager.PlaySFXSource(aSource, weaponAudio);
	}
	/// <summary>
	/// weaponData and shooter must already be assigned here. Handlers on a multicast delegate run
	/// in subscription order, so FillPool sets weaponData before ResetStats reads it.
	/// </summary>
	void Awake()
	{
		onShootFired += WeaponSound;
		weaponData.onDataLoaded += FillPool;
		weaponData.onDataLoaded += SetupSound;
		weaponData.onDataLoaded += SetupRange;
		weaponData.onDataLoaded += ResetStats;
		photonView = gameObject.GetPhotonView();
        weaponStatsModifiers = new List<WeaponStatsModifiers>();

        // Only players get the reload UI hooks, which requires a WeaponUI in the scene.
        if(!shooter.isBot) {
            onReloadStart += FindObjectOfType<WeaponUI>().OnReloadUI;
            onReloadEnd += FindObjectOfType<WeaponUI>().EndReloadUI;
        }
    }

	void Start()
	{
		offlineMode = PhotonNetwork.offlineMode;
	}

	#region Shoot
	/// <summary>
	/// Spends one round per trigger pull, however many pellets the weapon fires. While a reload
	/// runs, canShoot is false, so the call does nothing.
	/// </summary>
	public void Shoot()
	{
		if (canShoot)
		{
			if (bullets_in_mag > 0)
			{

				bullets_in_mag--;

				if (OnBulletsChanged != null)
					OnBulletsChanged(magSize, bullets_in_mag);
            }
            else
            {
				// Reload 
				if (!reloading)
					Reload();

				if (OnBulletsChanged != null)
					OnBulletsChanged(magSize, bullets_in_mag);
				return;
            }



			// Adds 0.25 per shot while below 1. A value of 0.9 still passes the check, so it can
			// reach 1.15.
			if (aimVariation < 1f && !onRifle)
			{
				aimVariation += 0.25f;
			}



			List<float> variations = new List<float>();
			if (!onRifle)
			{
				for (int i = 0; i < _bullets_per_shoot; i++)
				{
					// With _stability 50 and aimVariation 0.5, each pellet gets a yaw between -1.5
					// and 1.5 degrees. Higher stability narrows the cone.
					variations.Add(Random.Range((150f / -_stability) * aimVariation, (150f / _stability) * aimVariation));
				}
			}
			else
			{
				variations.Add(Random.Range((-aimVariation), (aimVariation)));
			}
			
			

			// Only the owning client rolls the spread. AllViaServer sends it back to every client,
			// including the sender, so every client spawns pellets with the same angles.
			if (PhotonNetwork.offlineMode)
			{
				StartCoroutine(Shooting(variations.ToArray()));
			}
			else
			{
				if (photonView.isMine)
				{
					int teamID = shooter.team;
					photonView.RPC("RPCShooting", PhotonTargets.AllViaServer, variations.ToArray(), teamID);
				}
			}
		}
	}
	[PunRPC]
	private void RPCShooting(float[] variations, int _teamID)
	{
		team = _teamID;
		StartCoroutine(Shooting(variations));
	}

	/// <summary>
	/// Runs once per pellet with a 0.05 s realtime lead-in before each one. Magazine and reload
	/// state are checked after each bullet.
	/// </summary>
	IEnumerator Shooting(float[] variations)
	{
		for(int i = 0; i < _bullets_per_shoot; i++)
		{
			if (onShootFired != null)
				onShootFired();

			yield return new WaitForSecondsRealtime(0.05f);
			if (Muzzle != null)
			{
				Muzzle.transform.position = muzzleReference.position;
				Muzzle.parent = shooter.gameObject.transform;
				Muzzle.localRotation = Quaternion.identity;
				// The muzzle is reparented under the shooter and rotated from identity, so the
				// pellet's yaw is its roll plus compensate, relative to the shooter.
				Muzzle.Rotate(new Vector3(muzzleReference.transform.localRotation.x, variations[i] + compensate, muzzleReference.transform.localRotation.z), Space.Self);
				

				// Muzzle Fire
				Transform muzzleFlash = Ez.Pooly.Pooly.Spawn(flashName, Muzzle.position, Muzzle.rotation.eulerAngles);
				if (muzzleFlash != null)
				{
					muzzleFlash.parent = Muzzle;
					muzzleFlash.localPosition = Vector3.zero;
					muzzleFlash.Rotate(new Vector3(Random.Range(0, 360), -90, 0));
					muzzleFlash.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			else
			{
				// Without a muzzle the coroutine ends, so no further pellets or shells are
				// spawned.
				yield break;
			}

			// Bullet
			Transform bullet = Ez.Pooly.Pooly.Spawn(bulletPrefab.transform, Muzzle.position, Muzzle.rotation);

			// Each pellet rolls its own critical hit, and that result sets both the damage and the
			// crit flag passed to the bullet.
			bool isCritical = IsCritical;
            if (onRifle)
            {
                bullet.GetComponent<BulletManager>().Fire(DamageRifle(isCritical), isCritical, _bulletSpeed * 20f, _range, shooter, shooterTransform, photonView.isMine);
            }

            if (!onRifle) {
                bullet.GetComponent<BulletManager>().Fire(Damage(isCritical), isCritical, _bulletSpeed * 20f, _range, shooter, shooterTransform, photonView.isMine);
            }

			ShellSpawn();
			// Starts the reload as soon as the last round has been fired, without waiting for
			// another trigger pull.
			if (bullets_in_mag <= 0 && !reloading)
				Reload();

			yield return new WaitForSecondsRealtime(_delayBetweenShoots);
		}
	}
	private void ShellSpawn()
    {
		if (weaponData.AnimationName == "Pistol 1" || weaponData.AnimationName == "Pistol 2" || weaponData.AnimationName == "LightGun")
		{
			Ez.Pooly.Pooly.Spawn("bulletShellHandGuns", shellMuzzle.position, shellMuzzle.rotation);
		}
		else if (weaponData.AnimationName == "Shotgun")
		{
			Ez.Pooly.Pooly.Spawn("bulletShellHotGun", shellMuzzle.position, shellMuzzle.rotation);
		}
		else if (weaponData.AnimationName == "Bazooka")
		{
			Ez.Pooly.Pooly.Spawn("bulletShellBazzoka", shellMuzzle.position, shellMuzzle.rotation);
		}
		else
		{
			Ez.Pooly.Pooly.Spawn("bulletShell", shellMuzzle.position, shellMuzzle.rotation);
		}
    }

	public void ShootWeapon()
    {
		// Only raises the flag. LateUpdate performs the actual firing, so holding the trigger
		// repeats shots at the _rateOfFire interval.
		if (shooting || _shootCooldown > 0)
			return;
        else
        {
			shooting = true;
        }
    }

	public void StopShooting()
    {
		shooting = false;
    }

	public void LateUpdate()
	{
		// When the trigger is held and the cooldown has run out, the cooldown is restarted before
		// firing. With _rateOfFire 0.2, shots come about every 0.2 s.
		if (shooting && _shootCooldown <= 0)
        {
			_shootCooldown = _rateOfFire;
			Shoot();
        }

		if (_shootCooldown > 0)
			_shootCooldown -= Time.deltaTime;


		// Spread shrinks at 0.7 per second. From 1, it takes about 1.4 s to fall back to zero.
		if (aimVariation > 0 && !onRifle)
			aimVariation -= 0.7f * Time.deltaTime;
    }
    #endregion

	public void Reload()
	{
		StartCoroutine(ReloadRoutine());
	}

	/// <summary>
	/// Blocks shooting and counts reloadTime down in 0.1 s realtime steps, reporting progress on
	/// each step. A _reloadSpeed of 1.5 gives about 16 updates before the magazine is refilled.
	/// </summary>
	IEnumerator ReloadRoutine()
	{
		
		if(onReloadStart != null)
			onReloadStart();

		AudioManager.PlaySFXSource(shooter.aSource, reloadAudio);
		canShoot = false;
		int bulletsToLoad = 0;
        reloadTime = _reloadSpeed;
		reloading = true;
		while (reloadTime >= 0)
		{
			reloadTime -= 0.1f;
			if (OnReloadChanged != null)
				OnReloadChanged(reloadTime, _reloadSpeed, magSize, bullets_in_mag);


			yield return new WaitForSecondsRealtime(0.1f);
		}

		// Rifles do not get canShoot restored here, so they stay unable to fire after a reload
		// unless other code sets it back.
		if (!onRifle)
		{
			canShoot = true;
		}
		reloading = false;
		bullets_in_mag = magSize;

		if(onReloadEnd != null)
			onReloadEnd();
		if (OnReloadChanged != null)
			OnReloadChanged(reloadTime, _reloadSpeed, magSize, bullets_in_mag);
	}

	public int Damage(bool isCritical)
    {
		float critMultiplier = 1;

		if(isCritical)
        {
			critMultiplier = 1.5f;
		}

		// With _damage 20 and 5 coins, the value is floor(20 × 1.5) = 30. A critical hit then
		// gives ceil(30 × 1.5) = 45.
		int damageCoins = Mathf.FloorToInt(_damage * (1 + (shooter.Coins / coinDamageDivider)));


		return Mathf.CeilToInt(damageCoins* critMultiplier);
    }

    public int DamageRifle(bool isCritical)
    {
        float critMultiplier = 1;

        if (isCritical)
        {
            critMultiplier = 1.5f;
        }

        int damageCoins = Mathf.FloorToInt(rifleDamage * (1 + (shooter.Coins / coinDamageDivider)));

        return Mathf.CeilToInt(damageCoins * critMultiplier);
    }

	public bool IsCritical
    {
		get
        {
			// Random.Range with ints returns 0 to 99, and the check includes the limit: a
			// _criticalChance of 25 hits 26 of 100 rolls.
			return Random.Range(0, 100) <= _criticalChance;
        }
    }

	/// <summary>
	/// Swaps in the equipped skin's bullet prefab and its muzzle flash name. It replaces the
	/// previous extension object and refills the magazine.
	/// </summary>
	public void FillPool(WeaponData _data)
	{
		// Destroy weapon extra
		if(oldBulletExtension != null)
			Destroy(oldBulletExtension);

		weaponData = _data;

		string bulletResource = Singleton<MetaData>.Instance.weaponSkin[weaponData.EquippedWeaponSkin].GetString("bullet_resource");

        bulletPrefab = Resources.Load(bulletResource) as GameObject;


        flashName = bulletPrefab.GetComponent<BulletManager>().flashPrefab.name;

        // The extension object is kept in oldBulletExtension, so the next call destroys it before
        // creating a new one.
        oldBulletExtension = Instantiate(Resources.Load("Projectiles/Extension/" + bulletResource, typeof(GameObject)) as GameObject);


        canShoot = true;

		magSize = _data.MagSize;

		bullets_in_mag = magSize;

		// The pistol bullet types use the alternate aim IK position; all other types use the
		// default one.
		if (_data.BulletResourceName == "Pistol1" || _data.BulletResourceName == "Pistol2" || _data.BulletResourceName == "Pistol3")
        {
			shooter.CharView.aimIK.ChangeIKPosition(true);
        }
        else
        {
			shooter.CharView.aimIK.ChangeIKPosition(false);
		}
	}

	public void FillPoolSurvival(WeaponData _data)
	{
		SetupSound(_data);

		weaponData = _data;

		string pool = _data.poolyName;

        bulletPrefab = Resources.Load(pool) as GameObject;


        flashName = bulletPrefab.GetComponent<BulletManager>().flashPrefab.name;

        // Relies on Unity's "(Clone)" suffix to detect an extension object already made for this
        // pool. When one exists, the method returns before the IK update and before creating a
        // second one.
        GameObject existPool = GameObject.Find(pool + "(Clone)");

		canShoot = true;

		magSize = _data.MagSize;

		bullets_in_mag = magSize;

        if(existPool != null)
        {
			return;
        }

        if (_data.BulletResourceName == "Pistol1" || _data.BulletResourceName == "Pistol2" || _data.BulletResourceName == "Pistol3")
        {
            shooter.CharView.aimIK.ChangeIKPosition(true);
        }
        else
        {
            shooter.CharView.aimIK.ChangeIKPosition(false);
        }

        Instantiate(Resources.Load("Projectiles/Extension/" + pool, typeof(GameObject)) as GameObject);
    }

	public void DisableWeapon()
	{
        // Drops every subscriber to both events, not only the caller's handler. Reload start and
        // end hooks are kept.
        OnBulletsChanged = null;
        OnReloadChanged = null;
	}

	public void EnableWeapon()
	{
		// Pushes the current magazine and reload state so newly attached listeners start in sync.
		if (OnReloadChanged != null)
			OnReloadChanged(reloadTime, _reloadSpeed, magSize, bullets_in_mag);
		if (OnBulletsChanged != null)
			OnBulletsChanged(magSize, bullets_in_mag);
	}

    public void AddStatsModifier(WeaponStatsModifiers[] modifiers)
    {
        foreach (WeaponStatsModifiers modifier in modifiers)
        {
            weaponStatsModifiers.Add(modifier);
        }

        ApplyStatsModifier();
    }

    public void RemoveStatsModifier(WeaponStatsModifiers[] modifiers)
    {
        foreach (WeaponStatsModifiers modifier in modifiers)
        {
            weaponStatsModifiers.Remove(modifier);
        }

        ApplyStatsModifier();
    }

    /// <summary>
    /// Rebuilds the stats from WeaponData before applying modifiers, so removing a modifier cannot
    /// leave its effect behind.
    /// </summary>
    private void ApplyStatsModifier()
    {
        ResetStats(weaponData);
        foreach (WeaponStatsModifiers weaponStatsModifier in weaponStatsModifiers)
        {
            switch (weaponStatsModifier.weaponStat)
            {
                case WeaponStatsModifiers.WeaponStats.CRITICAL:
                    _criticalChance += weaponStatsModifier.valueIncrease;
                    _criticalChance *= weaponStatsModifier.multiplier;
                    break;

                case WeaponStatsModifiers.WeaponStats.DAMAGE:
                    _damage += weaponStatsModifier.valueIncrease;
                    // Damage 20 with +5 and ×1.2 gives floor(25 × 1.2) = 30. Later modifiers
                    // compound on this result.
                    _damage = Mathf.FloorToInt(weaponStatsModifier.multiplier * _damage);
                    break;

                case WeaponStatsModifiers.WeaponStats.FIRERATE:
                    // Fire rate and reload speed multiply first and then add, the opposite order
                    // to damage and critical chance.
                    _rateOfFire *= weaponStatsModifier.multiplier;
                    _rateOfFire += weaponStatsModifier.valueIncrease;
                    break;

                case WeaponStatsModifiers.WeaponStats.RELOADSPEED:
                    _reloadSpeed *= weaponStatsModifier.multiplier;
                    _reloadSpeed += weaponStatsModifier.valueIncrease;
                    break;
            }
        }
    }
    
    public void ResetStats(WeaponData data)
    {
        // The argument is used only when no data is set yet; otherwise the current weaponData is
        // reread. Any active modifiers are dropped until the next Add or Remove call.
        if(weaponData == null)
            weaponData = data;
		_damage = weaponData.Damage;
		_range = weaponData.Range;
		_stability = weaponData.Stability;
		_handling = weaponData.Handling;
		magSize = weaponData.MagSize;
		_rateOfFire = weaponData.RateOfFire;
		_delayBetweenShoots = weaponData.DelayBetweenShots;
		_reloadSpeed = weaponData.ReloadSpeed;
		_bulletSpeed = weaponData.BulletSpeed;
		_criticalChance = weaponData.CriticalChance;
		_bullets_per_shoot = weaponData.BulletsPerShot;
	}

	public void ChangeHandStatsGun(int _damageValor)
    {
		// Overwrites base damage directly; the next ResetStats or modifier change replaces it with
		// the data value.
		_damage = _damageValor;
    }
}
