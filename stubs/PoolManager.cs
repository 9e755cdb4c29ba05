// Stand-in for PoolManager (PathologicalGames): named pools that reuse despawned instances and build new
// ones from the prefabs the scene gives them. Despawn only deactivates.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        /// <summary>Each prefab is the builder of one instance, by the prefab's name.</summary>
        public Dictionary<string, Func<Transform>> prefabs = new Dictionary<string, Func<Transform>>();
        readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();
        readonly List<(string prefab, Transform instance)> despawned = new List<(string, Transform)>();

        void Awake() => PoolManager.Pools[poolName] = this;

        void OnDestroy() => PoolManager.Pools.Remove(poolName);

        public Transform Spawn(string prefabName)
        {
            int index = despawned.FindIndex(d => d.prefab == prefabName);
            Transform instance;
            if (index >= 0)
            {
                instance = despawned[index].instance;
                despawned.RemoveAt(index);
                instance.gameObject.SetActive(true);
            }
            else
            {
                instance = Host.Build(prefabs[prefabName]);
                instance.parent = transform;
            }
            spawned[instance] = prefabName;
            return instance;
        }

        public bool IsSpawned(Transform instance) => spawned.ContainsKey(instance);

        public void Despawn(Transform instance)
        {
            spawned.Remove(instance, out string prefabName);
            despawned.Add((prefabName, instance));
            instance.gameObject.SetActive(false);
        }
    }
}
