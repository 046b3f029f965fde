/*
 * A turret that explodes rather than shoots, either at Start or when its buff ends, depending on
 * type. The owning client, or the local game when offline, spawns an explosion that carries the
 * owner's team and CharModel. It then removes the turret 0.1 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretExplosion : Turret
{
    public enum TurretExplosionType
    {
        ON_TIME,
        ON_COLLISION,
        ON_BUFF_ENDED
    }

    public TurretExplosionType type;
    public GameObject explosionPrefab;

    private void Start()
    {
        if (type == TurretExplosionType.ON_TIME)
        {
            StartExplode();
        }

        if (type == TurretExplosionType.ON_BUFF_ENDED)
        {
            buff.onBuffEnded += StartExplode;
        }
    }

    IEnumerator Explode()
    {
        if (PhotonNetwork.offlineMode)
        {
            Transform explosion = Ez.Pooly.Pooly.Spawn(explosionPrefab.name, transform.position, transform.rotation);
            var explosionManager = explosion.GetComponent<ExplosionManager>();
            explosionManager.myTeam = ownerCharModel.team;
            explosionManager.shooterModel = ownerCharModel;
        }
        else
        {
            // Online, the explosion is network-instantiated so every client sees it; offline it
            // comes from the Pooly pool.
            var explosion = PhotonNetwork.Instantiate(explosionPrefab.name, transform.position, Quaternion.identity, 0);
            var explosionManager = explosion.GetComponent<ExplosionManager>();
            explosionManager.myTeam = ownerCharModel.team;
            explosionManager.shooterModel = ownerCharModel;
        }

        yield return new WaitForSeconds(.1f);

        if (PhotonNetwork.offlineMode)
        {
            Destroy(gameObject);
        }
        else
        {
            // Online only the owner gets here, as StartExplode checks.
            PhotonNetwork.Destroy(gameObject);
        }
    }

    void StartExplode()
    {
        // Start runs on every client, so without this check each one would spawn its own
        // explosion.
        if (PhotonNetwork.offlineMode || gameObject.GetPhotonView().isMine)
            StartCoroutine(Explode());
    }
}
