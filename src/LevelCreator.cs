/*
 * Builds a MapRegion's zone list: it looks up the region on demand, instantiates empty zone
 * prefabs parented to the region, compacts and renames the list, and passes organize and category
 * calls on to the region.
 */
using UnityEngine;

public class LevelCreator : MonoBehaviour 
{
    public GameObject zonePrefab;
    public MapRegion region;
    public LevelCategory category;

    void OnEnable()
    {
        if(region==null)
        {
            region = FindObjectOfType<MapRegion>();
        }
    }

    public void CreateZone()
    {
        if(region==null)
        {
            region = FindObjectOfType<MapRegion>();
        }

        CleanList();

       // Cleaning before adding keeps ZoneCount free of destroyed entries, so a third live zone is
       // named Zone 3.
       GameObject  zoneCreated = Instantiate(zonePrefab, Vector3.zero, Quaternion.identity);

        region.AddEmptyZone(zoneCreated);
        zoneCreated.transform.parent = this.region.transform;

        zoneCreated.name = "Zone " + region.ZoneCount();
    }

    public void CleanList()
    {
         if(region==null)
        {
            region = FindObjectOfType<MapRegion>();
        }

        for(int i=0; i<region.spawnedZones.Count; i ++)
            {
                if(region.spawnedZones[i] == null)
                {
                    region.spawnedZones.Remove(region.spawnedZones[i]);
                    // Removing shifts later entries down one slot, so the index steps back to test
                    // the entry that moved into slot i.
                    i--;
                }
            }
        
        region.spawnedZones.TrimExcess();

        for(int i =0; i<region.spawnedZones.Count; i++)
            {
                if(region.spawnedZones[i] != null)
                {
                    // Renumbers from 1 by list position, so names stay consecutive after gaps are
                    // removed.
                    region.spawnedZones[i].name = "Zone " + (i + 1);
                }
            }
    }

    public void ResetRegion()
    {
        foreach(GameObject zone in region.spawnedZones)
        {
            Destroy(zone);
        }
    }

    public void ResetHeroPrefab()
    {
    }

    public void OrganizeRegionObjects()
    {
         if(region==null)
        {
            region = FindObjectOfType<MapRegion>();
        }

        region.OrganizeObjects();
    }

    public void SetRegionCategory()
    {
        region.category = category;
    }

    void Update()
    {
        
    }
}
