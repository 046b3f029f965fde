/*
 * Aims and fires a turret once Turret.onTurretStarted calls StartTurret, which loads the bullet
 * prefab by name. In targetFind mode the owning client scans every LateUpdate for the nearest
 * enemy-team BulletDetect, tracks it and fires through ShootIE. In autoRotateAndShoot mode
 * AutoTurretRoutine steps a target yaw by 45 degrees and fires on a timer. Shots go out as
 * RPCShoot through the server, so every client spawns the bullets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;
using System;

public class TurretControl : MonoBehaviour
{
    public bool activeTurret;
    public bool targetFind;
    public bool autoRotateAndShoot;
    public Turret turret;
    [Header("Turret Obj")]
    public GameObject headView;
    public Transform[] muzzle;
    GameObject bulletPrefab;
    Collider[] enemyDetect;
    public LayerMask mask;
    [Header("Bullet")]
    public string bulletName, flashName, shellName;
    public float autoShootSpeed = 1f, autoRotateSpeed = 1f;
    public float delayShot;
    public int bulletDamage, bulletSpeed, range, team;
    bool shooting;
    [Header("Detect Zombie")]
    public bool lookEnemy;
    public float rangeFoV;
    public Transform targeEnemy;
    public BulletDetect enemyBulletDetect;
    public Health enemyHealth;
    public Animator animaTurret;
    PlayerSelect playerSelect;
    StateControlEnemy stateControlEnemyNormal;
    public float delayFind;
    float timerDelayFind;
    public float dist;
    float distStart;
    PhotonView photonView;
    GameObject bulletExtension;
    public GameObject oldExtension;

    private void Start()
    {
        if (turret == null)
        {
            turret = GetComponent<Turret>();
        }
        photonView = gameObject.GetPhotonView();
        turret.onTurretStarted += StartTurret;
    }

    public void StartTurret()
    {
        Debug.Log("TURRET STARTED");
        bulletPrefab = Resources.Load(bulletName) as GameObject;
        activeTurret = true;

        if (autoRotateAndShoot)
        {
            StartCoroutine(AutoTurretRoutine());
            FillPool();
        }
    }

    void FillPool()
    {
        // The TurretAutoFireExtension is created only when no object tagged AutoExtension is
        // found.
        oldExtension = GameObject.FindWithTag("AutoExtension");

        if (oldExtension == null)
        {
            bulletExtension = Instantiate(Resources.Load("PoolyExtensions/TurretAutoFireExtension", typeof(GameObject)) as GameObject);
        }
    }

    [PunRPC]
    void RPCShoot()
    {
        StartCoroutine(IESHOT());
    }

    /// <summary>
    /// Fires one bullet per muzzle in order, waiting delayShot after each; three muzzles with
    /// delayShot 0.1 take about 0.3 s.
    /// </summary>
    IEnumerator IESHOT()
    {
        for (int i = 0; i < muzzle.Length; i++)
        {
            if (animaTurret != null) { animaTurret.Play("ShotTurret"); }
            Transform bullet = null;
            bullet = Pooly.Spawn(bulletPrefab.transform, muzzle[i].position, muzzle[i].rotation);
            Transform flashGun = Pooly.Spawn(flashName, muzzle[i].position, muzzle[i].rotation.eulerAngles);

            if (flashGun != null)
            {
                flashGun.parent = muzzle[i];
                flashGun.localPosition = Vector3.zero;
                flashGun.Rotate(new Vector3(UnityEngine.Random.Range(0, 360), -90, 0));
                flashGun.transform.localScale = new Vector3(1, 1, 1);
            }

            // Every turret bullet is sent as critical, with speed scaled by 20 and the owner's
            // CharModel as shooter; isMine tells the bullet whether this client owns the turret.
            bool isCritical = true;
            bool isMine = false;
            if (turret.photonView != null)
            {
                isMine = turret.photonView.isMine;
            }

            if (bullet != null)
            {
                bullet.GetComponent<BulletManager>().Fire(bulletDamage, isCritical, bulletSpeed * 20, range, turret.ownerCharModel, null, isMine);
            }

            yield return new WaitForSeconds(delayShot);
        }


    }

    void LateUpdate()
    {
        if (activeTurret)
        {
            if (targetFind)
            {
                IdentifyEnemy();
            }
            else
            {
                if(autoRotateAndShoot)
                {
                    // Vector3.Lerp clamps its t, so autoShootSpeed 1 moves the head halfway to
                    // rotationToLerp each frame and 2 or more snaps it there.
                    headView.transform.rotation = Quaternion.Euler(Vector3.Lerp(headView.transform.rotation.eulerAngles, rotationToLerp, autoShootSpeed / 2));
                }
            }
        }
    }

    void IdentifyEnemy()
    {
        // When online, targeting runs only on the owner of this PhotonView.
        if (!PhotonNetwork.offlineMode && !photonView.isMine)
        {
            return;
        }

        enemyDetect = Physics.OverlapSphere(transform.position, rangeFoV, mask);
        float closestDist = Mathf.Infinity;
        Vector3 currentPosition = transform.position;

        if (!lookEnemy)
        {
            // Squared distances keep the same order as plain ones; each closer enemy replaces the
            // previous choice, so the nearest one wins.
            foreach (Collider coll in enemyDetect)
            {
                Vector3 diff = coll.transform.position - currentPosition;
                float curD = diff.sqrMagnitude;
                if (curD < closestDist && coll.GetComponent<BulletDetect>() != null &&
                    coll.GetComponent<BulletDetect>().myTeam != turret.Team)
                {
                    closestDist = curD;
                    // This also stops every coroutine on the component, including ShootIE and any
                    // burst in progress.
                    ResetAllSelect();
                    targeEnemy = coll.transform;
                    enemyHealth = coll.GetComponent<Health>();
                    enemyBulletDetect = coll.GetComponent<BulletDetect>();

                    lookEnemy = true;
                    timerDelayFind = 0;
                    distStart = Vector3.Distance(targeEnemy.position, transform.position);
                    this.dist = Vector3.Distance(targeEnemy.position, transform.position);
                }
            }
        }
        else if (lookEnemy)
        {
            if (targeEnemy != null)
            {
                dist = Vector3.Distance(targeEnemy.position, transform.position);
                // The aim height is fixed at 1.3 rather than the target's own y.
                Vector3 aimPoint = new Vector3(targeEnemy.position.x, 1.3f, targeEnemy.position.z);
                headView.transform.LookAt(aimPoint);

                if (!shooting)
                {
                    StartCoroutine(ShootIE());
                }

                TimerEnemyFind();
                // Example with rangeFoV 10 and delayFind 2: a target at 10.5 is kept, while one
                // beyond 11 is dropped after more than 2 s outside 10.
                if (dist > rangeFoV + 1 && timerDelayFind > delayFind)
                {
                    ResetAllSelect();
                }

                // Coming back inside rangeFoV restarts that grace period.
                if (dist < rangeFoV)
                {
                    timerDelayFind = 0;
                }

                if (enemyHealth.hp <= 0)
                {
                    ResetAllSelect();
                }
            }
            else
            {
                ResetAllSelect();
            }
        }
        else
        {
            ResetAllSelect();
        }

    }

    void TimerEnemyFind()
    {
        // timerDelayFind grows each frame a target is tracked, so one out of range is dropped after delayFind.
        timerDelayFind += Time.deltaTime;
    }

    public void ResetAllSelect()
    {
        // The selection marker is hidden only when a marker, a target and an enemy state are all
        // known.
        if (playerSelect != null && targeEnemy != null && stateControlEnemyNormal != null)
        {
            playerSelect.selectObj.SetActive(false);
        }
        // targeEnemy stays set; clearing lookEnemy is what makes the next IdentifyEnemy call
        // search again.
        lookEnemy = false;
        StopAllCoroutines();
        enemyDetect = null;
        stateControlEnemyNormal = null;
        playerSelect = null;
        shooting = false;
    }

    Vector3 rotationToLerp;

    IEnumerator AutoTurretRoutine()
    {
        // On non-owning clients the routine exits at once, so their rotationToLerp keeps its zero
        // default.
        if(!photonView.isMine)
        {
            yield break;
        }

        while (true)
        {
            Vector3 headviewRotation = headView.transform.rotation.eulerAngles;
            float yValue = headviewRotation.y + 45;

            // Example: a head at 320 degrees gives 365, which resets to 0 rather than 5; a head at
            // 300 gives 345.
            if (yValue > 359)
            {
                yValue = 0;
            }

            if (yValue < 0)
            {
                yValue = 0;
            }

            rotationToLerp = new Vector3(0, yValue , 0);
            // With a wait before and after the shot, RPCShoot goes out once every 2 ×
            // autoShootSpeed seconds.
            yield return new WaitForSeconds(autoShootSpeed);


            if (!PhotonNetwork.offlineMode)
            {
                photonView.RPC("RPCShoot", PhotonTargets.AllViaServer);
            }
            else
            {
                RPCShoot();
            }

            yield return new WaitForSeconds(autoShootSpeed);
        }
    }

    IEnumerator ShootIE()
    {
        if (!photonView.isMine)
        {
            yield break;
        }

        // shooting stops IdentifyEnemy from starting a second loop; ResetAllSelect clears it after
        // stopping this one.
        shooting = true;
        while (targeEnemy != null)
        {
            yield return new WaitForSeconds(autoShootSpeed);

            if (!PhotonNetwork.offlineMode)
            {
                photonView.RPC("RPCShoot", PhotonTargets.AllViaServer);
            }
            else
            {
                RPCShoot();
            }
        }
        shooting = false;
    }
}
