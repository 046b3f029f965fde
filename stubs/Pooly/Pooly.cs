// Replacement for Ez.Pooly: a small object pool; Spawn reuses a despawned copy or instantiates one, Despawn deactivates it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ez.Pooly
{
    public static class Pooly
    {
        class Item
        {
            public GameObject prefab;          // null: Resources.Load(name) supplies it
            public PoolyExtension owner;
            public readonly List<Transform> clones = new List<Transform>();
        }

        static readonly Dictionary<string, Item> items = new Dictionary<string, Item>();

        /// <summary>Called after every spawn with the clone and its item name.</summary>
        public static Action<Transform, string> OnPoolySpawned;

        /// <summary>Host: the prefab that Spawn(itemName, ...) copies (kept as an asset, out of the scene).</summary>
        public static void Register(string itemName, GameObject prefab) { Register(itemName, prefab, null); }

        internal static void Register(string itemName, GameObject prefab, PoolyExtension owner)
        {
            EngineLoop.RegisterResource("Pooly/" + itemName, prefab);
            var item = Get(itemName);
            item.prefab = prefab;
            if (owner != null) item.owner = owner;
        }

        /// <summary>Forgets every item and clone (for a fresh engine).</summary>
        internal static void ResetState() { items.Clear(); OnPoolySpawned = null; }

        static Item Get(string name)
        {
            if (!items.TryGetValue(name, out var item)) items[name] = item = new Item();
            return item;
        }

        public static Transform Spawn(string itemName, Vector3 position, Quaternion rotation)
        {
            return Spawn(itemName, null, position, rotation);
        }

        public static Transform Spawn(string itemName, Vector3 position, Vector3 rotation)
        {
            return Spawn(itemName, null, position, Quaternion.Euler(rotation));
        }

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            if (prefab == null) return null;
            return Spawn(prefab.name, prefab.gameObject, position, rotation);
        }

        static Transform Spawn(string itemName, GameObject prefab, Vector3 position, Quaternion rotation)
        {
            if (string.IsNullOrEmpty(itemName)) return null;
            var item = Get(itemName);
            item.clones.RemoveAll(c => c == null);
            var clone = item.clones.Find(c => !c.gameObject.activeSelf);
            if (clone != null)
            {
                clone.SetParent(null);
                clone.position = position;
                clone.rotation = rotation;
                clone.gameObject.SetActive(true);
            }
            else
            {
                var source = item.prefab != null ? item.prefab : prefab != null ? prefab : Resources.Load<GameObject>(itemName);
                clone = UnityEngine.Object.Instantiate(source, position, rotation).transform;
                clone.gameObject.SetActive(true);
                item.clones.Add(clone);
            }
            clone.gameObject.SendMessage("OnPoolySpawned", SendMessageOptions.DontRequireReceiver);
            OnPoolySpawned?.Invoke(clone, itemName);
            return clone;
        }

        public static void Despawn(Transform clone)
        {
            if (clone == null || !clone.gameObject.activeSelf) return;
            clone.gameObject.SendMessage("OnPoolyDespawned", SendMessageOptions.DontRequireReceiver);
            clone.gameObject.SetActive(false);
        }

        public static void DespawnAllClones() { DespawnWhere(i => true); }

        public static void DespawnAllClonesOfPrefab(string itemName)
        {
            if (items.TryGetValue(itemName, out var item)) DespawnWhere(i => i == item);
        }

        public static void DespawnAllClonesFromPoolExtension(PoolyExtension extension)
        {
            if (extension != null) DespawnWhere(i => i.owner == extension);
        }

        static void DespawnWhere(Predicate<Item> match)
        {
            foreach (var item in new List<Item>(items.Values))
                if (match(item))
                    foreach (var clone in item.clones.ToArray()) Despawn(clone);
        }
    }

    /// <summary>Adds its prefabs to the pool (item name = prefab name) when it wakes.</summary>
    public class PoolyExtension : MonoBehaviour
    {
        public GameObject[] prefabs = new GameObject[0];

        void Awake()
        {
            foreach (var prefab in prefabs) if (prefab != null) Pooly.Register(prefab.name, prefab, this);
        }
    }

    /// <summary>StartSpawn spawns spawnCount items, one after each random interval, at random spawn points.</summary>
    public class PoolySpawner : MonoBehaviour
    {
        public string[] itemNames = new string[0];
        public Transform[] spawnPoints = new Transform[0];
        public int spawnCount = 1;
        public float spawnAtRandomIntervalMinimum;
        public float spawnAtRandomIntervalMaximum;

        public void StartSpawn() { StartCoroutine(SpawnRoutine()); }

        IEnumerator SpawnRoutine()
        {
            for (int i = 0; i < spawnCount; i++)
            {
                float min = spawnAtRandomIntervalMinimum;
                float wait = UnityEngine.Random.Range(min, Mathf.Max(min, spawnAtRandomIntervalMaximum));
                if (wait > 0f) yield return new WaitForSeconds(wait);
                if (itemNames.Length == 0) yield break;
                var point = spawnPoints.Length > 0 ? spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)] : transform;
                Pooly.Spawn(itemNames[UnityEngine.Random.Range(0, itemNames.Length)], point.position, point.rotation);
            }
        }
    }
}
