/*
 * Scene marker for a level zone that draws a translucent cube gizmo colored by its spawn style,
 * red for enemy spawn, yellow for neutral and green for rewards, sized through SetZone.
 */
using UnityEngine;

public class MapZone : MonoBehaviour
{
    Vector3 zoneSize, zonePositionModifier;
    public LevelZoneSpawnType zoneStyle;
    public LevelZoneSize zoneScale;
    public ZoneRarity rarity;
    public LevelCategory category;
	float[] scalesValues = new float[] {2,10,20,40,80,160} ;
    public void OnDrawGizmos()
    {
		Color color;
		color = new Color();
        switch (this.zoneStyle)
        {
            case LevelZoneSpawnType.ENEMY_SPAWN: color = Color.red; break;
            case LevelZoneSpawnType.NEUTRAL: color = Color.yellow; break;
            case LevelZoneSpawnType.REWARDS: color = Color.green; break;
        }
		
        color.a = 0.2f;
        Gizmos.color = color;

        Gizmos.DrawCube(this.transform.position, zoneSize);
    }

    public void SetZone(int zoneScaleIndex)
    {
        
        if (this.gameObject != null)
        {
            // The index picks a square footprint 5 units high: index 2 gives a 20 by 5 by 20 cube,
            // and indexes past 5 throw.
            this.zoneSize = new Vector3(scalesValues[zoneScaleIndex], 5, scalesValues[zoneScaleIndex]);
        }
    }
   
}
