/*
 * Marks a bot waypoint, drawn as a wire sphere in the editor; removing it notifies the multiplayer
 * bot handler found at start when online, then destroys it.
 */
using UnityEngine;

public class WayPoints : MonoBehaviour
{
    MultiplayerBotHandler botHandler;

    public float gizmoRadius = 1.5f;

    void Start()
    {
        if (!PhotonNetwork.offlineMode)
        {
            botHandler = FindObjectOfType<MultiplayerBotHandler>();
        }
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(this.transform.position, gizmoRadius);
    }
    public void RemoveWaypoint()
    {
        botHandler.RemoveWaypoint(this.transform);
        Destroy(this.gameObject);
    }
}
