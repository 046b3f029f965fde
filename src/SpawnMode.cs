/// <summary>
/// One EnemySpawner entry; enemies are Photon prefab names.
/// </summary>
[System.Serializable]
public class SpawnMode
{
    public int timeFactor;
    public int amount;
    public bool isRandom;
    public float delayToNextSpawn;
    public string[] enemies;
}
