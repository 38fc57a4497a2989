/*
 * Indexes a Theme's boundary-slot prefabs and picks boundary assets while enforcing a per-prefab
 * spawn-distance cooldown. The constructor builds one spawn state per boundary prefab.
 * ResetSpawnStates sets each state's first eligible distance. GetBoundaryAsset filters states by
 * side, depth and distance, picks one at random and pushes its next eligible distance forward.
 * Other theme entries are used only for pool preload sizes and forwarded asset requests.
 */
using UnityEngine;
using System.Collections.Generic;
using NORLAFEN.Components.Pooling;
 
 namespace NORLAFEN.RunnerCore.BuildingBlocks
 {
	[System.Serializable]
	public class RunnerCoreThemeAdapter
	{
        /// <summary>
        /// Pairs a candidate state with its slot during one GetBoundaryAsset call; SpawnState is a
        /// class reference, so writing through it updates the stored state.
        /// </summary>
        private struct BoundaryAssetCacheEntry
        {
            public BoundarySlotAssetType Slot;
            public BoundaryAssetSpawnState SpawnState;
        }


        /// <summary>
        /// A class rather than a struct, so the slot entry array and the candidate cache share one
        /// mutable NextSpawn.
        /// </summary>
        private class BoundaryAssetSpawnState
        {
            public ThemedAsset Prefab;
            public BoundaryAssetConfig Config;
            /// <summary>
            /// Distance from which this prefab may be chosen; it starts at 0, and ResetSpawnStates
            /// sets it to -1 when the prefab has no config.
            /// </summary>
            public int NextSpawn;
        }

        public struct BoundaryAssetResult
        {
            public BoundarySlotAssetType Slot;
            public ThemedAsset Prefab;
        }

        [System.Serializable]
        private struct BoundarySlotEntry
        {
            public BoundarySlotAssetType Type;
            public BoundaryAssetSpawnState[] SpawnStates;
        }

        private Theme _theme;
		private List<BoundarySlotEntry> _boundaryAssets = new List<BoundarySlotEntry>();
        /// <summary>
        /// Scratch list that is cleared at the start of each GetBoundaryAsset call, so it only ever
        /// holds that call's candidates.
        /// </summary>
        private List<BoundaryAssetCacheEntry> _availableBoundaryAssetCache = new List<BoundaryAssetCacheEntry>();
        
        public RunnerCoreThemeAdapter(Theme theme)
		{
			_theme = theme;

			// store boundary fast-lookup structures
			foreach(var typeAssetPair in theme.Entries)
			{
				// Only keys of type BoundarySlotAssetType are indexed; other theme entries are
				// skipped here.
				var boundarySlotType = typeAssetPair.Key as BoundarySlotAssetType;

				if(boundarySlotType != null)
				{
					var boundaryAssetPrefabs = typeAssetPair.Value;

                    var spawnStates = new BoundaryAssetSpawnState[boundaryAssetPrefabs.Length];
                    for(int i = 0; i < boundaryAssetPrefabs.Length; ++i)
                    {
                        var prefab = boundaryAssetPrefabs[i];
                        // Config is null when the prefab has no BoundaryAssetConfig, and later
                        // code then applies no cooldown to it.
                        spawnStates[i] = new BoundaryAssetSpawnState
                        {
                            Prefab = prefab,
                            Config = prefab.GetComponent<BoundaryAssetConfig>(),
                            NextSpawn = 0
                        };
                    }

					_boundaryAssets.Add(new BoundarySlotEntry { 
						Type = boundarySlotType,
                        SpawnStates = spawnStates,
						});
				}
			}
		}

        public void ResetSpawnStates(NorlafenRandom random)
        {
            foreach(var boundaryEntry in _boundaryAssets)
            {
                foreach(var spawnState in boundaryEntry.SpawnStates)
                {
                    var config = spawnState.Config;
                    // Example: FirstSpawn 50 with a jitter drawn as 5 gives 55, so the prefab is
                    // not offered before distance 55.
                    spawnState.NextSpawn = config != null ? config.FirstSpawn + random.Range(0, config.FirstSpawnJitter) : -1;
                }
            }
        }

		public void SetBlockPreloadAmounts(SpawnPool spawnPool)
		{
            foreach (var entry in _theme.Entries)
            {
                var poolAmount = entry.Key.PreloadAmount;
                var prefabArray = entry.Value;
                foreach (var prefab in prefabArray)
                {
                    // Every prefab in the entry, boundary or not, gets the entry key's
                    // PreloadAmount.
                    spawnPool.GetPrefabPool(prefab.transform).preloadAmount = poolAmount;
                }
            }
        }
		
		public BoundaryAssetResult GetBoundaryAsset(ChunkBoundarySlot.SideType side, 
			int maxDepth,
            int currentDistance,
            NorlafenRandom random)
		{
            _availableBoundaryAssetCache.Clear();
			for(int i = 0; i < _boundaryAssets.Count; ++i)
			{
                var boundaryEntry = _boundaryAssets[i];
				var depth = boundaryEntry.Type.CellDepth;
				var entrySide = boundaryEntry.Type.Side;
				if(side == entrySide && depth <= maxDepth)
				{
                    foreach(var spawnState in boundaryEntry.SpawnStates)
                    {
                        if(spawnState.NextSpawn <= currentDistance)
                        {
                            var cacheEntry = new BoundaryAssetCacheEntry { Slot = boundaryEntry.Type, SpawnState = spawnState };
                            _availableBoundaryAssetCache.Add(cacheEntry);
                        }
                    }
				}
			}

            // With no candidate, both fields of the result are null, and callers must check for
            // that.
            if (_availableBoundaryAssetCache.Count == 0)
            {
                return new BoundaryAssetResult { Slot = null, Prefab = null };
            }
            else
            {
                var chosenEntry = random.RandomElement(_availableBoundaryAssetCache);
                // Example: a prefab chosen at distance 100 with SpawnCooldown 20 and a jitter
                // drawn as 3 gets NextSpawn 123; with no config it stays 100 and can be picked
                // again at once.
                chosenEntry.SpawnState.NextSpawn = currentDistance;
                if(chosenEntry.SpawnState.Config != null)
                {
                    chosenEntry.SpawnState.NextSpawn += chosenEntry.SpawnState.Config.SpawnCooldown + 
                        random.Range(0, chosenEntry.SpawnState.Config.SpawnCooldownJitter);
                }

                return new BoundaryAssetResult { Prefab = chosenEntry.SpawnState.Prefab, Slot = chosenEntry.Slot };
            }
		}

        public ThemedAsset[] RequestAssets(ThemedAssetType type)
        {
            return _theme.RequestAssets(type);
        }
	}
 }
