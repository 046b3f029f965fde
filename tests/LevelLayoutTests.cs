/*
 * Drives LevelCreator through a scene built on the fly. It registers a small city zone prefab and
 * one layout resource per ZoneRarity, then loads a scene holding a MapRegion and the creator. The
 * test then checks, in order: created zones get running names, a destroyed zone is dropped and the
 * rest renumbered, loading fills each zone with exactly one layout child, and organizing twice
 * gathers the loose region objects under a single holder. Debug.rethrow is set for the test and
 * cleared in Dispose.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelLayoutTests : EngineTest, System.IDisposable
{
    public LevelLayoutTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    [Fact]
    public void ZonesAreAddedDeletedRenumberedFilledAndTheRegionsObjectsOrganizedOnce()
    {
        HeroControlTests.StartToMainMenu();
        var zone = Scene.Object("Zone", null, false).Also(z => z.tag = "Zone");
        zone.AddComponent<MapZone>().Also(z => { z.zoneScale = LevelZoneSize.SMALL; z.category = LevelCategory.CITY; });
        EngineLoop.RegisterResource("Zone", zone);
        // One layout per rarity under the path built from SMALL, ENEMY_SPAWN, CITY and the rarity,
        // so whichever rarity LoadAllZones draws finds an object whose name starts with Layout.
        foreach (ZoneRarity rarity in System.Enum.GetValues(typeof(ZoneRarity)))
            EngineLoop.RegisterResource("Zones/SMALL/ENEMY_SPAWN/CITY/" + rarity + "/zone0", Scene.Object("Layout" + rarity, null, false));
        EngineLoop.RegisterScene("Layout", () =>
        {
            var region = Scene.Object("Region", null, false);
            region.AddComponent<MapRegion>().spawnedZones = new List<GameObject>();
            Scene.Object("Car", region);
            Scene.Object("Tree", region);
            Scene.Activate(region);
            Scene.Object("LevelCreator").AddComponent<LevelCreator>().zonePrefab = zone;
        });
        SceneManager.LoadScene("Layout");
        // One frame lets the scene's builder run and its objects wake before FindObjectOfType
        // looks them up.
        EngineLoop.Frame();
        var creator = Object.FindObjectOfType<LevelCreator>();
        var regionObject = Object.FindObjectOfType<MapRegion>();

        for (int i = 0; i < 3; i++) creator.CreateZone();
        Assert.Equal(new[] { "Zone 1", "Zone 2", "Zone 3" }, regionObject.spawnedZones.Select(z => z.name));
        // Destroy takes effect at the end of the frame, so the frame runs before CleanList; the
        // survivors then read Zone 1 and Zone 2, so the former Zone 3 was renamed.
        Object.Destroy(regionObject.spawnedZones[1]);
        EngineLoop.Frame();
        creator.CleanList();
        Assert.Equal(new[] { "Zone 1", "Zone 2" }, regionObject.spawnedZones.Select(z => z.name));

        regionObject.LoadAllZones();
        foreach (var z in regionObject.spawnedZones)
            Assert.StartsWith("Layout", Assert.Single(z.GetComponentsInChildren<Transform>(), t => t != z.transform).name);

        // Called twice on purpose: the region must still end with exactly its two zones plus one
        // Scenario Objects child, so the holder is made once and the objects moved once.
        creator.OrganizeRegionObjects();
        creator.OrganizeRegionObjects();
        var region = regionObject.transform;
        var holder = region.Find("Scenario Objects");
        Assert.Equal(new[] { "Zone 1", "Zone 2", "Scenario Objects" }, region.Cast<Transform>().Select(t => t.name));
        // Sorted because only membership under the holder is checked, not sibling order.
        Assert.Equal(new[] { "Car", "Tree" }, holder.Cast<Transform>().Select(t => t.name).OrderBy(n => n));
    }
}
