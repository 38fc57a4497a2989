using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Components.Pooling
{
    /// <summary>The instances of one prefab in a spawn pool: every one made, and those despawned, ready for reuse.</summary>
    public class PrefabPool
    {
        public readonly Transform prefab;
        public int preloadAmount = 0;

        private readonly SpawnPool _spawnPool;
        private readonly List<Transform> _instances = new List<Transform>();
        private readonly Stack<Transform> _despawned = new Stack<Transform>();

        public PrefabPool(SpawnPool spawnPool, Transform prefab)
        {
            _spawnPool = spawnPool;
            this.prefab = prefab;
        }

        public int totalCount
        {
            get { return _instances.Count; }
        }

        internal bool Contains(Transform instance)
        {
            return _instances.Contains(instance);
        }

        internal Transform TakeInstance()
        {
            return _despawned.Count > 0 ? _despawned.Pop() : MakeInstance();
        }

        internal void ReturnInstance(Transform instance)
        {
            _despawned.Push(instance);
        }

        internal void Preload()
        {
            _despawned.Push(MakeInstance());
        }

        internal void DestroyInstances()
        {
            foreach (Transform instance in _instances)
            {
                Object.Destroy(instance.gameObject);
            }
            _instances.Clear();
            _despawned.Clear();
        }

        /// <summary>An inactive instance in the pool: it is made while the prefab is inactive, so its Awake waits for its first spawn.</summary>
        private Transform MakeInstance()
        {
            bool wasActive = prefab.gameObject.activeSelf;
            prefab.gameObject.SetActive(false);
            Transform instance = Object.Instantiate(prefab, _spawnPool.transform);
            prefab.gameObject.SetActive(wasActive);

            _instances.Add(instance);
            instance.name = prefab.name + _instances.Count.ToString("000");
            return instance;
        }
    }
}
