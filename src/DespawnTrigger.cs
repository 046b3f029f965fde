using System.Collections;
using UnityEngine;

public class DespawnTrigger : MonoBehaviour
{
    // <summary>
    // This script generated to call when some object is despawned
    // </summary>

    // Private Variables
    private HudManager hudManager;

    public float delayStart;

    private void Awake()
    {
        hudManager = FindObjectOfType<HudManager>();
        StartCoroutine(IEDespawn());
    }

    /// <summary>
    /// Uses a realtime wait, so time scale does not delay it. Kill listeners are notified before
    /// the object is destroyed.
    /// </summary>
    private IEnumerator IEDespawn()
    {
        yield return new WaitForSecondsRealtime(delayStart);
        if (hudManager.onKillZombies != null)
        {
            hudManager.onKillZombies();
        }
        Destroy(this.gameObject);
    }
}
