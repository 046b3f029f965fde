/*
 * Holds a region's list of zone objects and fills them with prefabs loaded from Resources. Start
 * calls LoadAllZones, which clears each zone's children and instantiates a random prefab chosen by
 * the zone's scale, style and category and a rolled rarity. AddZone instead picks a random prefab
 * from a folder for each size and adds the spawned copy to the list. OrganizeObjects gathers every
 * child not tagged Zone under a child named Scenario Objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapRegion : MonoBehaviour
{
    public List<GameObject> spawnedZones;

    private Object[] tinyZones, smallZones, mediumZones, largeZones, hugeZones;
    private GameObject scenarioParent;
    public LevelCategory category;

    //Rarity Chances
    int[] rarityChance = new int[]
    {
        1,
        5,
        25,
        50
    }; 

	void Start () 
    {
        LoadAllZones();
	}

    //Add empty zones
    public void AddEmptyZone(GameObject zonePrefab)
    {
        // Creating the list here lets zones be added when it was never assigned.
        if (spawnedZones == null)
        {
           spawnedZones = new List<GameObject>();
        } 
        this.spawnedZones.Add(zonePrefab);
    }

    //Count zones
    public int ZoneCount()
    {
        return this.spawnedZones.Count;
    }	

    //Add Zones In Play mode with auto placement
	public void AddZone(LevelZoneSize type, Transform zonePlacement)
    {
        // OTHER returns without loading or spawning anything.
        if(type == LevelZoneSize.OTHER)
        {
            return;
        }

        switch (type)
        {
            case LevelZoneSize.TINY:
                // The folder name comes from the enum name, so TINY loads every GameObject under
                // TINY_ZONES.
                tinyZones = Resources.LoadAll(type.ToString() + "_ZONES", typeof(GameObject));
                SpawnZone( ShuffledZone(tinyZones), zonePlacement.position ); 
                break;
            case LevelZoneSize.SMALL:
                smallZones =  Resources.LoadAll(type.ToString() + "_ZONES", typeof(GameObject));
                SpawnZone( ShuffledZone(smallZones), zonePlacement.position ); 
                break;
            case LevelZoneSize.MEDIUM:
                mediumZones = Resources.LoadAll(type.ToString() + "_ZONES", typeof(GameObject)); 
                SpawnZone( ShuffledZone(mediumZones), zonePlacement.position ); 
                break;
            case LevelZoneSize.LARGE:
                largeZones = Resources.LoadAll(type.ToString() + "_ZONES", typeof(GameObject));
                SpawnZone( ShuffledZone(largeZones), zonePlacement.position ); 
                break;
            case LevelZoneSize.HUGE:
                hugeZones =  Resources.LoadAll(type.ToString() + "_ZONES", typeof(GameObject));
                SpawnZone( ShuffledZone(hugeZones), zonePlacement.position ); 
                break;
            default:
                break;
        }
    }

    GameObject ShuffledZone(Object[] zones)
    {
        // The int upper bound is exclusive, so every element can be chosen; an empty array makes
        // the lookup throw.
        return (zones[Random.Range(0, zones.Length)] as GameObject);
    }

    void SpawnZone(Object toSpawn, Vector3 position)
    {     
        GameObject spawned = Instantiate(toSpawn, position, Quaternion.identity) as GameObject;
        this.spawnedZones.Add(spawned);
    }

    //Load All Zones
	public void LoadAllZones()
	{
        //Clean the region every time this is called
        foreach (GameObject zone in spawnedZones)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during the
            // loop and every old child is removed.
            for (int i = 0; i < zone.transform.childCount; i++)
            {
                Destroy(zone.transform.GetChild(i).gameObject);
            }
        }

        foreach (GameObject spawnedZone in spawnedZones)
        {
            LoadZone(spawnedZone.transform, spawnedZone.GetComponent<MapZone>());
        }
	}	

    void LoadZone(Transform zoneTransform, MapZone zone)
    {
        int raritySeed = Random.Range(0,100); //0-100% for the zone chance

        ZoneRarity rarity = ZoneRarity.COMMON; //Default

        //Goes from 3 - 0, but Defines the arrays from 0 - 3
        for(int i = (rarityChance.Length - 1); i >=0; i--)
        {
            // Thresholds are tested from highest to lowest, and the first one exceeded picks
            // rarity index 3 minus i: a seed of 70 exceeds 50 and gives 0, 30 exceeds 25 and gives
            // 1, and 3 exceeds 1 and gives 3, while 0 or 1 matches none and keeps COMMON.
            if(raritySeed > rarityChance[i])
            {
                rarity = (ZoneRarity)((rarityChance.Length - 1) - i);
                Debug.Log("Zone Rarity Choosen: "+rarity);
                break;
            }
        }

        // The folder's asset count sets the index range, and the prefab is then loaded by name as
        // zone followed by an index below that count.
        string path = "Zones/"+zone.zoneScale.ToString()+"/"+zone.zoneStyle.ToString()+"/"+zone.category.ToString()+"/"+rarity.ToString(); 
        
        int arrayCount = Resources.LoadAll(path).Length;
        Debug.Log("Zone quantity "+arrayCount+" "+path+"/zone"+Random.Range(0,arrayCount)+".prefab");
        GameObject zoneLoaded = Instantiate(Resources.Load(path+"/zone"+Random.Range(0,arrayCount),typeof(GameObject))) as GameObject;

        zoneLoaded.transform.parent = zoneTransform;
        // The loaded prefab is parented to the zone and moved to the zone's position.
        zoneLoaded.transform.position = zoneTransform.position;
    }

	public void OrganizeObjects()
	{
        bool newCreated = false;
		if(scenarioParent == null)
		{
            newCreated = true;
            this.scenarioParent = Instantiate<GameObject>(new GameObject(), this.transform.parent);
		}

        scenarioParent.transform.parent = this.transform;
        this.scenarioParent.name = "Scenario Objects";



		List<Transform> objectOnScene = new List<Transform>();

        if(!newCreated)
		{
			for(int i =0; i <scenarioParent.transform.childCount; i ++)
		{
			this.scenarioParent.transform.GetChild(i).parent = this.transform;
		}		
		}


		for(int i =0; i < this.transform.childCount; i ++)
		{
            objectOnScene.Add(this.transform.GetChild(i));
		}

        if(!newCreated)
		{
			for(int i =0; i < this.scenarioParent.transform.childCount; i ++)
		{
            objectOnScene.Add(this.scenarioParent.transform.GetChild(i));
		}
		}
        // Scenario Objects is itself a child of the region, so it is taken out of the list to keep
        // it from being parented to itself.
        objectOnScene.Remove(this.scenarioParent.transform);



		for(int i =0; i < objectOnScene.Count; i ++)
		{
			// Objects tagged Zone stay directly under the region; everything else moves under
			// Scenario Objects.
			if(!objectOnScene[i].tag.Equals("Zone"))
			{
				objectOnScene[i].parent = this.scenarioParent.transform;
			}
		}
	}
}
