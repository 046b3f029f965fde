/*
 * Spawns networked enemies at this spawner's position, in online play only. In PROGRESSIVE mode,
 * each game-time tick from MatchFSM starts an endless spawn loop for every creature entry whose
 * timeFactor equals that time. In REPEATED mode, the match start begins a loop that keeps live
 * enemies from creature[0] topped up. Only the master client instantiates; other clients keep
 * waiting inside the same loops. Enemies are created as Photon scene objects, using their enum
 * values as prefab names. OnDestroy removes both MatchFSM handlers.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EnemySpawner : Photon.PunBehaviour
{
    //<summary>
    //This script is used to control the spawn cycle of each zombie in the game by their respective type and modes of the game with PHOTON.
    //</summary>

    //Private Variables
    private PhotonView photonView;

    //Public Variables
    public SpawnerType type;

    /// <summary>
    /// Each entry supplies enemy names, the spawn count per wave, the delay between spawns, random
    /// or in-order picking, and, in PROGRESSIVE mode, the trigger time.
    /// </summary>
    public SpawnMode[] creature;

    private int creatureTick;

    [Header("Apenas para Repeated")]
    public int countZombiesToSpawn;

    /// <summary>
    /// In REPEATED mode, a refill begins only when the tracked count is at or below this.
    /// </summary>
    public int countToStartRespawn;

    private List<GameObject> spawnedZombies;

    public float gizmoRadius = 1.5f;

    private void Start()
    {
        if (PhotonNetwork.offlineMode)
        {
            // Offline the component disables itself before subscribing to any event.
            enabled = false;
            return;
        }

        photonView = gameObject.GetPhotonView();

        if (type == SpawnerType.PROGRESSIVE)
        {
            MatchFSM.onGameTimeCount += CheckSpawnTime;
        }

        if (type == SpawnerType.REPEATED)
        {
            MatchFSM.OnMatchStarted += StartCycle;
        }
    }

    private void StartCycle()
    {
        StartCoroutine(CycleSpawnTimer());
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added has no effect in C#, so both removals are done
        // regardless of mode.
        MatchFSM.onGameTimeCount -= CheckSpawnTime;
        MatchFSM.OnMatchStarted -= StartCycle;
    }

    private IEnumerator StartSpawnCycle(int tick)
    {
        spawnedZombies = new List<GameObject>();
        // Never ends: after a wave of amount spawns the next begins at once, so the spawn rate is
        // set only by delayToNextSpawn.
        while (true)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Reset every wave, so in-order picking restarts at the first name. With amount 3
                // and enemies A and B, each wave spawns A, B, A.
                int lastCreatureIndex = 0;
                for (int i = 0; i < creature[tick].amount; i++)
                {
                    if (creature[tick].isRandom)
                    {
                        PhotonNetwork.InstantiateSceneObject(creature[tick].enemies[UnityEngine.Random.Range(0, creature[tick].enemies.Length)].ToString(), this.transform.position, Quaternion.identity, 0, null);
                    }
                    else
                    {
                        PhotonNetwork.InstantiateSceneObject(creature[tick].enemies[lastCreatureIndex].ToString(), this.transform.position, Quaternion.identity, 0, null);

                        if (lastCreatureIndex + 1 < creature[tick].enemies.Length)
                        {
                            lastCreatureIndex++;
                        }
                        else
                        {
                            lastCreatureIndex = 0;
                        }
                    }
                    yield return new WaitForSeconds(creature[tick].delayToNextSpawn);
                }
            }
            else
            {
                // Non-master clients check again every real-time second, so this loop starts
                // spawning if the client becomes master.
                yield return new WaitForSecondsRealtime(1);
            }
        }
    }

    private void CheckSpawnTime(int time)
    {
        for (int i = 0; i < creature.Length; i++)
        {
            // Every entry with a matching timeFactor starts its own loop, and a time reported
            // twice starts a second loop for the same entry.
            if (creature[i].timeFactor == time)
            {
                StartCoroutine(StartSpawnCycle(i));
            }
        }
    }

    private IEnumerator CycleSpawnTimer()
    {
        spawnedZombies = new List<GameObject>();
        // Clamps the first entry's spawn delay to at least 0.2 seconds by writing into the shared
        // creature array.
        if (creature[0].delayToNextSpawn < 0.2f)
            creature[0].delayToNextSpawn = 0.2f;

        if (creature[0].delayToNextSpawn < 0.2f)
            creature[0].delayToNextSpawn = 0.2f;

        while (true)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Reset on each pass, so in-order picking restarts at the first name with every
                // refill.
                int lastCreatureIndex = 0;
                // With a target of 5 and a threshold of 2, a refill begins once the tracked count
                // drops to 2 and spawns until the list holds 5.
                if (spawnedZombies.Count <= countToStartRespawn)
                {
                    GameObject go = null;

                    // Runs one more time than the target, but the check below stops spawning once
                    // the list is full, so only the gap gets filled.
                    for (int i = 0; i <= countZombiesToSpawn; i++)
                    {
                        if (spawnedZombies.Count < countZombiesToSpawn)
                        {

                            if (creature[0].isRandom)
                            {
                                go = PhotonNetwork.InstantiateSceneObject(creature[0].enemies[UnityEngine.Random.Range(0, creature[0].enemies.Length)].ToString(), this.transform.position, Quaternion.identity, 0, null);
                            }
                            else
                            {
                                go = PhotonNetwork.InstantiateSceneObject(creature[0].enemies[lastCreatureIndex].ToString(), this.transform.position, Quaternion.identity, 0, null);

                                if (lastCreatureIndex + 1 < creature[0].enemies.Length)
                                {
                                    lastCreatureIndex++;
                                }
                                else
                                {
                                    lastCreatureIndex = 0;
                                }
                            }

                            // Tracked so that destroyed enemies, which Unity compares equal to
                            // null, can be removed during the cleanup below.
                            spawnedZombies.Add(go);
                            yield return new WaitForSeconds(creature[0].delayToNextSpawn);
                        }
                    }
                }

                for (int i = 0; i < spawnedZombies.Count; i++)
                {
                    if (spawnedZombies[i] == null)
                    {
                        // Removing destroyed entries lowers the count, and a low count is what
                        // allows the next refill.
                        spawnedZombies.Remove(spawnedZombies[i]);
                    }
                }

                yield return new WaitForSeconds(1f);
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
