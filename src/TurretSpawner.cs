/*
 * A turret that releases a set series of spawns. On the owning client with autoStart, it spawns
 * each spawnerMode prefab at that entry's transform, in order. When its buff ends, it has every
 * client destroy its copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretSpawner : Turret
{
    public TurretSpawnerMode[] spawnerMode;
    public bool setupTeamProjectile;
    PhotonView photonView;
    public bool autoStart;
    public float timeToDisapear;

    private void Start()
    {
        photonView = gameObject.GetPhotonView();

        if (photonView.isMine)
        {
            buff.onBuffEnded += DestroySpawner; 
        }

        if (autoStart && photonView.isMine)
        {
            StartCoroutine(StartSpawnRoutine());
        }
    }

    IEnumerator StartSpawnRoutine()
    {
        for (int i = 0; i < spawnerMode.Length; i++)
        {
            // Spawns come from the local Pooly pool on the owner only; with setupTeamProjectile
            // each SkillProjectile gets this turret's team and owner.
            var prefabInstance = Ez.Pooly.Pooly.Spawn(spawnerMode[i].prefab, spawnerMode[i].spawnerTransform.position, spawnerMode[i].spawnerTransform.rotation);

            if (setupTeamProjectile && prefabInstance != null)
            {
                var skillProjectile = prefabInstance.GetComponent<SkillProjectile>();
                skillProjectile.teamID = Team;
                skillProjectile.shooterModel = ownerCharModel;
            }

            // Each entry's delay is waited after its own spawn, so the last delay only ends the
            // routine.
            yield return new WaitForSeconds(spawnerMode[i].delay);
        }
    }

    void DestroySpawner()
    {
        photonView.RPC("RPCDestroySpawner", PhotonTargets.All);
    }

    [PunRPC]
    void RPCDestroySpawner()
    {
        // Each client removes its own copy locally rather than through PhotonNetwork.Destroy.
        Destroy(gameObject);
    }
}
