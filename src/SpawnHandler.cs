using UnityEngine;

/// <summary>
/// The map's spawn points: one per team, random ones for respawns and bots, and the care package
/// drone's start and drop points.
/// </summary>
public class SpawnHandler : MonoBehaviour
{
    public Transform[] teamSpawns;
    public Transform[] randomSpawns;
    public Transform[] droneSpawns;
    public Transform[] droneDropPoints;

    public Transform GetRandomSpawn()
    {
        return randomSpawns[Random.Range(0, randomSpawns.Length)];
    }

    public Transform GetDroneSpawn()
    {
        return droneSpawns[Random.Range(0, droneSpawns.Length)];
    }

    public Transform GetDroneDropPoint()
    {
        return droneDropPoints[Random.Range(0, droneDropPoints.Length)];
    }
}
