/*
 * Lays the level out as a stream of chunks placed ahead of the player and removes those left
 * behind. Initialize creates the pools, builder and entity manager once. Prepare runs per level:
 * it clears the old layout, queues the theme load and pool preloading on the WorkerQueue, seeds
 * the level random and picks the first section. Process, called with the observer position, cleans
 * up passed content and keeps one coroutine queued that places chunks 500 units ahead once the
 * theme has loaded. Each placed chunk is logged with its z for GetChunk and GetLastChunks.
 */
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Pooling;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/Systems/Level Generator")]
    public class RepeatingLevelGeneratorSystem : ScriptableObjectSystem
    {
        const string ChunkPoolName = "Chunks";
        /// <summary>
        /// Record of one placed chunk: the z of the placed instance, and the prefab it came from
        /// rather than the instance.
        /// </summary>
        public class ChunkSpawnLog
        {
            public float Z;
            public Chunk Chunk;
        }

        const int MaxExecutionIterationCount = 100;
        const float DefaultLookAheadDistance = 500f;
        const float DefaultCleanupDistance = 10f;

        [SerializeField] private EntityContainer _entityContainer;
        [SerializeField] private bool _unloadThemeAfterRun;

        /// <summary>
        /// Holds the pools, builder, entity manager, level random and current LevelConfig that
        /// every step below shares.
        /// </summary>
        WorldContext _worldContext = new WorldContext();
        /// <summary>
        /// Used only by LoadTheme to reset theme spawn states, so loading a theme draws nothing
        /// from the seeded level random.
        /// </summary>
        NorlafenRandom _assetSpawnRandom = new NorlafenRandom();
        Scheduler _scheduler;
        Section _currentSection;
        List<ChunkSpawnLog> _spawnedChunkPrefabs = new List<ChunkSpawnLog>();
        /// <summary>
        /// Process queues a new spawn pass only when this is null or Done, so at most one pass it
        /// started is pending.
        /// </summary>
        WorkerQueue.Task _spawnJob;
        QuickPlayChunkManager _quickPlayChunk;
        QuickPlaySectionManager _quickPlaySection;
        /// <summary>
        /// Only x changes, flipped by x = 3000 - x on each Prepare and ExtendRun. It starts at 0,
        /// then goes 3000, 0, 3000, so each new layout sits apart from the previous one.
        /// </summary>
        Vector3 _origin;
        /// <summary>
        /// Set by Prepare and cleared at the end of LoadTheme; spawning waits while it is true.
        /// </summary>
        bool _isLoadingWorldTheme;
        RunnerCoreThemeAdapter _currentThemeAdapter;
        BundledAssetInstance<WorldThemeConfig> _worldConfig;

        public List<ChunkSpawnLog> SpawnedChunkPrefabs => _spawnedChunkPrefabs;
        public Vector3 Origin => _origin;
        /// <summary>
        /// True when the current section has no chunks left, and also when there is no current
        /// section.
        /// </summary>
        public bool DidSpawnAllChunks => _currentSection != null ? !_currentSection.HasNextChunk() : _currentSection == null;

        private const float WorldOffsetX = 3000f;
        /// <summary>
        /// Must run before Prepare, Process or the cleanup methods, since it creates the pools,
        /// builder and entity manager they all use.
        /// </summary>
        public void Initialize()
        {
            _worldContext.ChunkPool = PoolManager.Pools.Create(ChunkPoolName);
            _worldContext.ChunkBuilder = new ChunkBuilder(_worldContext.ChunkPool);
            var entityPool = PoolManager.Pools.Create("Entities");
            _entityContainer.InitializeEntityPreloadAmounts(entityPool);
            _worldContext.EntityManager = new EntityManager(entityPool);
            _worldContext.LevelRandom = new NorlafenRandom();
            _worldContext.BlockPool = PoolManager.Pools.Create("Blocks");
            _quickPlayChunk = QuickPlayManager<Chunk, QuickPlayChunkManager>.GetOrCreateInstance();
            _quickPlaySection = QuickPlayManager<Section, QuickPlaySectionManager>.GetOrCreateInstance();
            _spawnedChunkPrefabs.Clear();
        }

        /// <summary>
        /// Returns the position of the next chunk after the given position. When there is none, it
        /// logs a warning and returns the position moved 10 up and 30 ahead, so (x, y, z) becomes
        /// (x, y + 10, z + 30).
        /// </summary>
        public Vector3 FindReviveSpot(Vector3 position) 
        {
            var chunk = _worldContext.ChunkBuilder.FindNextChunk(position);
            if (chunk == null)
            {
                Debug.LogWarning("Unable to find revive chunk");
                return position + new Vector3(0, DefaultCleanupDistance, 30f);
            }
            else
            {
                return chunk.transform.position;
            }
        }

        public void Prepare(uint seed, LevelConfig levelConfig)
        {
            // The previous run's chunks and entities are cleared before any state is reset.
            CleanUpLevel();
            _spawnedChunkPrefabs.Clear();
            _isLoadingWorldTheme = true;
            if (levelConfig.WorldTheme == null)
            {
                Debug.LogError($"FATAL: Missing theme for level {levelConfig}. Aborting level preparation");
                return;
            }

            _origin.x = WorldOffsetX - _origin.x;
            // A reload is needed only on the first level or when the theme's guid differs from the
            // last level's. LoadTheme still reloads every time when _unloadThemeAfterRun is set.
            bool shouldChangeTheme = _worldContext.LevelConfig == null || _worldContext.LevelConfig.WorldTheme.LastValidGuid != levelConfig.WorldTheme.LastValidGuid;
            // Queued, not run here; spawn passes wait on _isLoadingWorldTheme until it finishes.
            WorkerQueue.Instance.Enqueue(LoadTheme(levelConfig, shouldChangeTheme));

            _worldContext.LevelConfig = levelConfig;
            // Later level randomness (colour groups, sections, chunk picks) all draws from this
            // generator, seeded here.
            _worldContext.LevelRandom.SetGenerator(new MTRandomGen(seed, 0));
            _worldContext.ChunkBuilder.Prepare(_origin);
            _worldContext.ColorGroupManager.Prepare(levelConfig.AvailableColors, _worldContext.LevelRandom);

            _scheduler = levelConfig.EndlessLevelScheduler;
            List<Chunk> chunksToPreload = null;
            // Two instances per chunk prefab by default. The scheduler branch lowers this to 1
            // while preloading every chunk prefab the scheduler can return.
            int preloadAmount = 2;

            // The section comes from the quick-play section if one is set, else the level's
            // endless scheduler, else the level's fixed section.
            if (_quickPlaySection.QuickPlayAsset != null)
            {
                _currentSection = _quickPlaySection.QuickPlayAsset;
                chunksToPreload = _currentSection.GetChunkPrefabs();
            }
            else if (_scheduler != null)
            {
                _scheduler.OnPrepare(_worldContext.LevelRandom);
                _currentSection = _scheduler.GetNextSection(0, _worldContext.LevelRandom);
                chunksToPreload = _scheduler.GetAllChunkPrefabs();
                preloadAmount = 1;
            }
            else
            {
                _currentSection = _worldContext.LevelConfig.Section;
                chunksToPreload = _currentSection.GetChunkPrefabs();
            }
            // Whichever branch chose it, the section is prepared without a null check, so it must
            // not be null.
            _currentSection.PrepareSection(_worldContext.LevelRandom);

            _worldContext.EntityManager.CleanupAllEntities();

            // Preloading calls _currentThemeAdapter, which LoadTheme assigns, so an adapter must
            // exist by the time this task runs.
            WorkerQueue.Instance.Enqueue(PreloadSpawnPools(chunksToPreload, preloadAmount));
        }

        public void CleanUpLevel()
        {
            _worldContext.ChunkBuilder.CleanAllChunks();
            _worldContext.EntityManager.CleanupAllEntities();
        }

        /// <summary>
        /// Wipes the chunk spawn pool, and also the block pool and the theme bundle when
        /// _unloadThemeAfterRun is set.
        /// </summary>
        public void UnloadLevel()
        {
            _worldContext.ChunkPool.WipeSpawnPool();

            if (_unloadThemeAfterRun)
            {
                UnloadTheme();
            }
        }

        /// <summary>
        /// Reads _worldConfig's bundle name directly, so a theme must have been loaded first.
        /// </summary>
        public void UnloadTheme()
        {
            _worldContext.BlockPool.WipeSpawnPool();
            Abs.Instance.UnloadAssetBundle(_worldConfig.AssetBundleName, true, false);
        }

        private System.Collections.IEnumerator LoadTheme(LevelConfig levelConfig, bool changeTheme)
        {
            // On a reload it unloads any previous theme, polls the async load once per frame and
            // builds a new adapter. Otherwise the existing theme is kept.
            if (changeTheme || _unloadThemeAfterRun)
            {
                if (_worldConfig != null)
                {
                    UnloadTheme();
                }

                AbsRequest req = Abs.Instance.LoadAssetAsync<WorldThemeConfig>(levelConfig.WorldTheme.AssetBundleName, levelConfig.WorldTheme.AssetName);
                while (!req.IsDone())
                {
                    yield return null;
                }

                // On failure it logs and stops before the adapter, spawn states and render
                // settings are set.
                if (!req.IsSuccess())
                {
                    Debug.LogError($"Failed to load the \"{levelConfig.WorldTheme.AssetName}\" asset from the \"{levelConfig.WorldTheme.AssetBundleName}\" AssetBundle.");
                    yield break;
                }
                _worldConfig = req.GetBundledAssetInstance<WorldThemeConfig>();
                req = null;

                _currentThemeAdapter = new RunnerCoreThemeAdapter(_worldConfig.Asset.Theme);
            }

            // Runs on both paths, so a reused theme also starts its spawn states fresh for the new
            // level.
            _currentThemeAdapter.ResetSpawnStates(_assetSpawnRandom);
            _worldConfig.Asset.ApplyRenderSettings();
            _isLoadingWorldTheme = false;
        }

        /// <summary>
        /// Sets the preload count of each non-null chunk prefab's pool and the theme's block
        /// preload counts. It then has PoolManager balance with a budget of 10, yielding each frame
        /// until balancing stops.
        /// </summary>
        private System.Collections.IEnumerator PreloadSpawnPools(List<Chunk> chunkPrefabs, int preloadAmount)
        {
            foreach (var chunkPrefab in chunkPrefabs)
            {
                if (chunkPrefab == null)
                {
                    continue;
                }
                _worldContext.ChunkPool.GetPrefabPool(chunkPrefab.transform).preloadAmount = preloadAmount;
            }

            PoolManager.BalancingBudgetMS = 10;
            _currentThemeAdapter.SetBlockPreloadAmounts(_worldContext.BlockPool);
            PoolManager.BeginBalancing();
            while (PoolManager.Working)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Removes chunks and entities behind the observer, then queues a spawn pass if none is
        /// pending. For example, an observer at z = 120 fills chunks until the next anchor reaches
        /// z = 620.
        /// </summary>
        public void Process(Vector3 observerPosition)
        {
            _worldContext.ChunkBuilder.CleanupPassedChunks(observerPosition);
            _worldContext.EntityManager.CleanupEntities(observerPosition.z);

            if (_currentSection != null)
            {
                if (_spawnJob == null || _spawnJob.State == WorkerQueue.Task.TaskState.Done)
                {
                    _spawnJob = WorkerQueue.Instance.Enqueue(SpawnChunksUpToDistance(observerPosition.z + DefaultLookAheadDistance));
                }
            }
        }
        
        /// <summary>
        /// Switches the run to the given section on a fresh layout. It flips the origin x, clears
        /// all chunks and entities, re-prepares the builder and resets spawn states from the level
        /// random rather than _assetSpawnRandom.
        /// </summary>
        public void ExtendRun(Section section)
        {
            _spawnedChunkPrefabs.Clear();
            _origin.x = WorldOffsetX - _origin.x;
            _worldContext.ChunkBuilder.CleanupAll();
            _worldContext.EntityManager.CleanupAllEntities();
            _worldContext.ChunkBuilder.Prepare(_origin);
            _currentThemeAdapter.ResetSpawnStates(_worldContext.LevelRandom);
            _currentSection = section;
            _currentSection.PrepareSection(_worldContext.LevelRandom);

            _worldContext.EntityManager.CleanupAllEntities();

            // An observer at zero gives a target of 500. If a pass is still pending, none is
            // queued, and that pass goes on with the new section and builder state.
            Process(Vector3.zero);
        }

        /// <summary>
        /// Places chunks at the builder's next anchor until the anchor's z reaches targetDistance,
        /// yielding a frame after each chunk so the work is spread over frames.
        /// </summary>
        private System.Collections.IEnumerator SpawnChunksUpToDistance(float targetDistance)
        {
            while (_isLoadingWorldTheme)
            {
                yield return null;
            }

            while (_worldContext.ChunkBuilder.NextAnchorPosition.z < targetDistance)
            {
                // When the section runs out, the scheduler supplies one for this distance. Without
                // a scheduler the quick-play section is reused, and when that is null the pass
                // ends.
                if (!_currentSection.HasNextChunk())
                {
                    if (_scheduler != null)
                    {
                        _currentSection = _scheduler.GetNextSection((int)targetDistance, _worldContext.LevelRandom);
                    }
                    else
                    {
                        _currentSection = _quickPlaySection.QuickPlayAsset;
                    }
                    if (_currentSection == null)
                    {
                        // The scheduler might not have a next level to spawn if we're in free/endless mode
                        break;
                    }
                    _currentSection.PrepareSection(_worldContext.LevelRandom);
                    yield return null;
                }

                // A quick-play chunk, when set, replaces every pick, and the section is not asked
                // for a chunk.
                var chunkPrefab = _quickPlayChunk.QuickPlayAsset ?? _currentSection.GetNextChunkPrefab(_worldContext.LevelRandom);
                // A null prefab is logged and the pass yields a frame before asking again. Nothing
                // is placed and the anchor does not move.
                if (chunkPrefab == null)
                {
                    Debug.LogErrorFormat(_currentSection, "LevelGenerator: Section {0} returned null chunk", _currentSection.name);
                    yield return null;
                    continue;
                }

                var anchorPosition = _worldContext.ChunkBuilder.NextAnchorPosition;
                // Floored before placement and used below as the start z for block spawning, so
                // 512.7 becomes 512.
                int currentSpawnPosition = Mathf.FloorToInt(anchorPosition.z);
                var chunk = _worldContext.ChunkBuilder.BeginChunkPlacement(chunkPrefab);

                // Logged in spawn order; GetChunk and GetLastChunks scan this list taking Z to
                // rise with index.
                var chunkLog = new ChunkSpawnLog();
                chunkLog.Z = chunk.transform.position.z;
                chunkLog.Chunk = chunkPrefab;
                _spawnedChunkPrefabs.Add(chunkLog);
                chunk.Theme = _currentThemeAdapter;

                // Chunks with a VenusChunk re-randomize the colors of their possible groups and
                // spawn with the world context before the generic chunk spawn.
                var venusChunk = chunk.GetComponent<VenusChunk>();
                if (venusChunk != null)
                {
                    _worldContext.ColorGroupManager.RandomizeColorsInActiveGroups(_worldContext.LevelRandom, venusChunk.PossibleColorGroups, _worldContext.LevelConfig.KeepOneColorWhenRandomizing);
                    venusChunk.Spawn(_worldContext);
                }

                chunk.Spawn(_worldContext.LevelRandom);
                _worldContext.ChunkBuilder.FinishChunkPlacement(chunk);
                yield return null;
                
                // Block assets are queued as a separate task after a frame, starting from the
                // floored anchor z.
                WorkerQueue.Instance.Enqueue(chunk.ChunkBlockRenderer.SpawnBlockAssets(_currentThemeAdapter, _worldContext.BlockPool, currentSpawnPosition, _worldContext.LevelRandom));
            }
        }

        /// <summary>
        /// Finds the first log with Z &gt; z and steps back one. With logs at 0, 100 and 200, z =
        /// 150 gives index 1. A z below the first Z gives index 0, a z past the last Z gives the
        /// last log, and an empty log returns null.
        /// </summary>
        public Chunk GetChunk(float z)
        {
            int index = _spawnedChunkPrefabs.Count - 1;
            for (int i = 0; i < _spawnedChunkPrefabs.Count; i++)
            {
                if (_spawnedChunkPrefabs[i].Z > z)
                {
                    index = Mathf.Max(0, i - 1);
                    break;
                }
            }

            return index >= 0 ? _spawnedChunkPrefabs[index].Chunk : null;
        }

        /// <summary>
        /// Uses the same lookup as GetChunk, then walks back to index - maxChunkCount, giving up to
        /// maxChunkCount + 1 prefabs, nearest first. For example, index 5 with a maximum of 2 gives
        /// logs 5, 4 and 3. An empty log returns an empty list.
        /// </summary>
        public List<Chunk> GetLastChunks(float z, int maxChunkCount)
        {
            var logs = _spawnedChunkPrefabs;
            int index = logs.Count - 1;
            int i;
            for (i = 0; i < logs.Count; i++)
            {
                if (logs[i].Z > z)
                {
                    index = Mathf.Max(0, i - 1);
                    break;
                }
            }

            int lastIndex = Mathf.Max(0, index - maxChunkCount);
            var chunks = new List<Chunk>();
            for (i = index; i >= lastIndex; i--)
            {
                chunks.Add(logs[i].Chunk);
            }
            return chunks;
        }

        /// <summary>
        /// Returns the builder's next anchor, where the next chunk will be placed.
        /// </summary>
        public Vector3 GetLastChunkPosition()
        {
            return _worldContext.ChunkBuilder.NextAnchorPosition;
        }
    }
}
