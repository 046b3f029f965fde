/*
 * Spawns networked bots and caches every active BotControl found in the scene, refreshing on
 * creation and when the match starts. RemoveWaypoint uses this cache to drop a waypoint from each
 * cached bot's patrol list.
 */
using UnityEngine;

public class MultiplayerBotHandler : MonoBehaviour
{

    #region Public

    public GameObject botPrefab;
    public SpawnHandler spawnHandler;

    public BotControl[] bots;

    #endregion

    // Use this for initialization
    void Start()
    {
        MatchFSM.OnMatchStarted += RefreshBots;
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the static event from calling a destroyed handler.
        MatchFSM.OnMatchStarted -= RefreshBots;
    }

    #region Public   

    public GameObject CreateBot()
    {
        // Get a random spawn position
        Transform randSpawn = spawnHandler.GetRandomSpawn();

        // Spawn the bot with PUN
        GameObject bot = PhotonNetwork.InstantiateSceneObject(botPrefab.name, randSpawn.position, randSpawn.rotation, 0, null);

        RefreshBots();

        return bot;
    }

    public void RefreshBots()
    {
        bots = FindObjectsOfType<BotControl>();
    }

    public void RemoveWaypoint(Transform waypoint)
    {
        // Only bots found at the last refresh are updated.
        foreach (BotControl bot in bots)
        {
            bot.wayPointList.Remove(waypoint);
        }
    }
    #endregion
}
