/*
 * Spawns networked zombies in repeating waves from the master client. A wave starts on match start
 * when auto is set, or otherwise when a Player-tagged collider enters the trigger, and an RPC
 * disables the trigger on every client. Each wave places amount scene objects at random spawn
 * points, waits five seconds and starts the next, stopping once the match state is ENDED. Match
 * end destroys this object, and OnDestroy then unsubscribes from the match events.
 */
using System.Collections;
using UnityEngine;

public class SpawnZombieOnline : MonoBehaviour
{
    public bool auto;
    public Transform[] spawnPoints;
    public GameObject zombie;
    public int amount;
    public float delaySpawn;
    public Collider collider;
    public PhotonView photonView;
    private bool stopSpawn;

    void Start()
    {
        if (auto == true)
        {
            MatchFSM.OnMatchStarted += StartSpawn;
        }

        MatchFSM.OnMatchEnded += StopSpawn;
    }

    private void OnDestroy()
    {
        MatchFSM.OnMatchStarted -= StartSpawn;
        MatchFSM.OnMatchEnded -= StopSpawn;
    }

    IEnumerator IESpawn()
    {
        // Clients that are not master wait here, checking once a second; a client that becomes
        // master later continues from this point.
        while (PhotonNetwork.isMasterClient == false)
        {
            yield return new WaitForSeconds(1f);
        }

        for (int i = 0; i < amount; i++)
        {
            // The match state is checked before each spawn, so a wave stops partway through once
            // the match ends.
            if (MatchFSM.state == MatchState.ENDED)
            {
                yield break;
            }

            int random = Random.Range(0, spawnPoints.Length);

            PhotonNetwork.InstantiateSceneObject(zombie.name, spawnPoints[random].position, Quaternion.identity, 0, null);

            yield return new WaitForSeconds(delaySpawn);
        }

        yield return new WaitForSeconds(5);

        // Each finished wave calls StartSpawn again, which starts a new coroutine and resends the
        // RPC.
        StartSpawn();
    }

    void StartSpawn()
    {
        StartCoroutine(IESpawn());
        photonView.RPC("EnabledTrigger", PhotonTargets.All); 
    }

    void StopSpawn()
    {
        stopSpawn = true;
        // Destroying the object ends its running coroutines and triggers the unsubscribe in
        // OnDestroy.
        Destroy(gameObject);
    }

    [PunRPC]
    void EnabledTrigger()
    {
        // This runs on every client and turns the trigger collider off, so players cannot restart
        // spawning through it.
        collider.enabled = false;
    }

    void OnTriggerEnter(Collider collision)
    {
        // Only spawners without auto react to players entering.
        if (collision.tag == "Player" && auto == false)
        {
            StartSpawn();
        }
    }
}
