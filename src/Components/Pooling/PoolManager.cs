using System.Collections.Generic;
using System.Diagnostics;

namespace NORLAFEN.Components.Pooling
{
    /// <summary>The spawn pools by name, and the preloading of their prefab pools, spread over frames.</summary>
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        /// <summary>How many milliseconds of a frame preloading may take; at least one instance is made each frame.</summary>
        public static float BalancingBudgetMS = 10;

        private static bool _isBalancing;
        private static int _lastBalancedFrame = -1;

        /// <summary>True from BeginBalancing until every prefab pool holds its preloadAmount.</summary>
        public static bool Working
        {
            get { return _isBalancing; }
        }

        public static void BeginBalancing()
        {
            _isBalancing = true;
        }

        /// <summary>Called by every spawn pool's Update; preloads once a frame, within the budget.</summary>
        internal static void Balance()
        {
            if (!_isBalancing || _lastBalancedFrame == UnityEngine.Time.frameCount)
            {
                return;
            }
            _lastBalancedFrame = UnityEngine.Time.frameCount;

            Stopwatch stopwatch = Stopwatch.StartNew();
            do
            {
                PrefabPool prefabPool = FindPrefabPoolToPreload();
                if (prefabPool == null)
                {
                    _isBalancing = false;
                    return;
                }
                prefabPool.Preload();
            }
            while (stopwatch.Elapsed.TotalMilliseconds < BalancingBudgetMS);
        }

        private static PrefabPool FindPrefabPoolToPreload()
        {
            foreach (SpawnPool spawnPool in Pools.Values)
            {
                PrefabPool prefabPool = spawnPool.FindPrefabPoolToPreload();
                if (prefabPool != null)
                {
                    return prefabPool;
                }
            }
            return null;
        }
    }

    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        /// <summary>A new spawn pool, on a new GameObject of that name.</summary>
        public SpawnPool Create(string poolName)
        {
            SpawnPool spawnPool = new UnityEngine.GameObject(poolName).AddComponent<SpawnPool>();
            this[poolName] = spawnPool;
            return spawnPool;
        }
    }
}
