/*
 * On SpawnZombie, starts a pooled spawner after a real-time delay and sets its minimum random
 * interval. When tied to a gate, it marks the gate as started and, for a short window, links the
 * death of each spawned zombie of the listed types to the gate's AddTick, so kills count the gate
 * down.
 */
using System.Collections;
using Ez.Pooly;
using UnityEngine;

public class SpawnTrigger : MonoBehaviour
{
    public PoolySpawner poolySpawner;
    public float delayStart;
    public float spawnInterval;

    public bool onGate;
    public Gate gate;

    void SetupGate()
    {
        Pooly.OnPoolySpawned += OnEnemySpawned;
    }

    void OnEnemySpawned(Transform enemy, string prefabName)
    {
        // Only these five prefab names are linked; other pool spawns are ignored.
        if (prefabName == "Zombie" || prefabName == "ZombieSlow" || prefabName == "ZombieFast" ||
            prefabName == "FatZombie" || prefabName == "BodyBuilderZombie")
        {
            enemy.gameObject.GetComponent<Health>().onDeath += gate.AddTick;
        }
    }

    IEnumerator IESpawn()
    {
        if (gate != null)
        {
            gate.gateStart = true;
        }

        yield return new WaitForSecondsRealtime(delayStart);
        poolySpawner.StartSpawn();
        poolySpawner.spawnAtRandomIntervalMinimum = spawnInterval;

        // Listening ends five seconds after the spawner starts, so zombies spawned later do not
        // tick the gate.
        yield return new WaitForSecondsRealtime(5);
        if (Pooly.OnPoolySpawned != null)
        {
            Pooly.OnPoolySpawned -= OnEnemySpawned;
        }
    }

    public void SpawnZombie()
    {
        StartCoroutine(IESpawn());

        if (onGate)
        {
            // Each call adds another subscription. Two calls within the window make each zombie's
            // death tick the gate twice, and each coroutine removes one subscription.
            SetupGate();
        }
    }
}
