/// <summary>
/// One survival wave; enemies are Pooly item names, spawned in order; xxStars and xxxStars are the star times.
/// </summary>
[System.Serializable]
public class Wave
{
    public string[] enemies;
    public float delayNextEnemy;
    public float xxStars;
    public float xxxStars;
}
