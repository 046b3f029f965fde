/*
 * Relays trigger enters and exits to whoever subscribes to its two Action events. The collider is
 * disabled in Awake unless isActivated was already set, and StartCollider turns it on. When
 * destroyWaypoint is set, a collider carrying WayPoints has its waypoint removed and is not
 * forwarded.
 */
using UnityEngine;

public class ZoneDetect : MonoBehaviour
{
    public bool isActivated;

    public System.Action<Collider> onCollisionEnter;
    public System.Action<Collider> onCollisionExit;

    public bool destroyWaypoint;

    void Awake()
    {
        if (!isActivated)
            this.GetComponent<Collider>().enabled = false;
    }

    public void StartCollider()
    {
        isActivated = true;
        this.GetComponent<Collider>().enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // With no enter listener attached nothing happens, not even waypoint removal;
        // OnTriggerExit follows the same rule.
        if (onCollisionEnter != null)
        {
            if (destroyWaypoint && other.GetComponent<WayPoints>() != null)
            {
                other.GetComponent<WayPoints>().RemoveWaypoint();
            }
            else
                onCollisionEnter(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (onCollisionExit != null)
        {
            if (destroyWaypoint && other.GetComponent<WayPoints>() != null)
            {
                other.GetComponent<WayPoints>().RemoveWaypoint();
            }
            else
                onCollisionExit(other);
        }
    }
}
