/*
 * Spawns amount drones at this position after a 0.3 second wait. Online, only the master client
 * creates them, as room scene objects by prefab name; offline, each is instantiated as a child of
 * this spawner.
 */
using System.Collections;
using UnityEngine;

public class DroneSpawner : MonoBehaviour
{

    public GameObject prefab;
    public int amount;
    public bool autoStart = true;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < amount; i++)
        {

            StartDrone();
        }
    }

    private void StartDrone()
    {
        if (!PhotonNetwork.offlineMode)
        {

            if (PhotonNetwork.isMasterClient)
            {

                PhotonNetwork.InstantiateSceneObject(prefab.name, transform.position, Quaternion.identity, 0, null);
            }

        }
        else
        {

            Instantiate(prefab, transform);
        }
    }
}
