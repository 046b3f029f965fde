/*
 * Tracks whether the Player is inside this trigger: freeSpawn turns true on enter or stay and
 * false on exit.
 */
using UnityEngine;

public class DetectSpawn : MonoBehaviour
{
	public bool freeSpawn;

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            freeSpawn = true;
        }
    }

    void OnTriggerStay(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            freeSpawn = true;
        }
    }

    void OnTriggerExit(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            freeSpawn = false;
        }
    }
}
