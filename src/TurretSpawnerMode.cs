/*
 * Serializable entry pairing a turret prefab with its spawn transform and a delay.
 */
using UnityEngine;

[System.Serializable]
public class TurretSpawnerMode
{
    public Transform prefab;
    public Transform spawnerTransform;
    public float delay;
}
