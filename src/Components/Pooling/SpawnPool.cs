using System.Collections.Generic;
using NORLAFEN.Components.Logging;
using UnityEngine;

namespace NORLAFEN.Components.Pooling
{
    /// <summary>Spawns instances of prefabs, reusing the despawned ones. A spawned instance is activated; a despawned one is
    /// deactivated and, unless dontReparent, put back under the pool.</summary>
    public class SpawnPool : MonoBehaviour
    {
        public bool dontReparent = false;

        private readonly List<PrefabPool> _prefabPools = new List<PrefabPool>();

        public T Spawn<T>(T prefab) where T : Component
        {
            return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
        }

        public T Spawn<T>(T prefab, Transform parent) where T : Component
        {
            Transform instance = TakeInstance(prefab.transform, parent);
            instance.localPosition = prefab.transform.localPosition;
            instance.localRotation = prefab.transform.localRotation;
            return Activate<T>(instance);
        }

        public T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
        {
            Transform instance = TakeInstance(prefab.transform, null);
            instance.SetPositionAndRotation(position, rotation);
            return Activate<T>(instance);
        }

        public void Despawn(Transform instance)
        {
            PrefabPool prefabPool = _prefabPools.Find(p => p.Contains(instance));
            if (prefabPool == null)
            {
                Log.PoolManager.LogErrorFormat("{0} was not spawned by the pool {1}.", instance.name, name);
                return;
            }
            instance.gameObject.SetActive(false);
            if (!dontReparent)
            {
                instance.SetParent(transform, false);
            }
            prefabPool.ReturnInstance(instance);
        }

        /// <summary>The pool of that prefab's instances; made, empty, when the prefab has none yet.</summary>
        public PrefabPool GetPrefabPool(Transform prefab)
        {
            PrefabPool prefabPool = _prefabPools.Find(p => p.prefab == prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(this, prefab);
                _prefabPools.Add(prefabPool);
            }
            return prefabPool;
        }

        /// <summary>Destroys every instance, spawned or not, and forgets the prefab pools.</summary>
        public void WipeSpawnPool()
        {
            foreach (PrefabPool prefabPool in _prefabPools)
            {
                prefabPool.DestroyInstances();
            }
            _prefabPools.Clear();
        }

        internal PrefabPool FindPrefabPoolToPreload()
        {
            return _prefabPools.Find(p => p.totalCount < p.preloadAmount);
        }

        private Transform TakeInstance(Transform prefab, Transform parent)
        {
            Transform instance = GetPrefabPool(prefab).TakeInstance();
            if (parent != null || !dontReparent)
            {
                instance.SetParent(parent != null ? parent : transform, false);
            }
            return instance;
        }

        private T Activate<T>(Transform instance)
        {
            instance.gameObject.SetActive(true);
            return instance.GetComponent<T>();
        }

        private void Update()
        {
            PoolManager.Balance();
        }

        private void OnDestroy()
        {
            if (PoolManager.Pools.ContainsValue(this))
            {
                PoolManager.Pools.Remove(name);
            }
        }
    }
}
