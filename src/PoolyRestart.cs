/*
 * After a short real-time delay, spawns one instance of each named pool object at this position. A
 * tenth of a second later it despawns every clone from the given pool extension. Real-time waits
 * run even when time scale is zero.
 */
using UnityEngine;
using System.Collections;
using Ez.Pooly;

public class PoolyRestart : MonoBehaviour
{
    public PoolyExtension pooly;
    public string[] poolyObjects;

    void Start()
    {
        StartCoroutine(IEPooly());
    }

    IEnumerator IEPooly()
    {
        yield return new WaitForSecondsRealtime(0.4f);
        for (int i = 0; i < poolyObjects.Length; i++)
        {
            Pooly.Spawn(poolyObjects[i], transform.position, Quaternion.identity);
        }

        yield return new WaitForSecondsRealtime(0.1f);
        Pooly.DespawnAllClonesFromPoolExtension(pooly);
    }
}
