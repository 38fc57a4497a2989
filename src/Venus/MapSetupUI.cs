/*
 * Loads the 3D model of the current map, places it under a root transform, and spawns a level
 * display on each of its display roots for the map's normal and bonus levels. Models are cached
 * per map config with an Unloaded, Loading, Loaded state, so returning to a map reuses its
 * instance and a second request waits on a load in progress. BuildMap starts the loading
 * coroutine; when it finishes, the displays are refreshed from the map system, the model scales
 * in, and OnMapLoaded fires. It also exposes navigation between configured maps and indices into
 * the combined display list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class MapSetupUI : MonoBehaviour
    {
        [Header("Systems")]
        [SerializeField] GameDataSystem _gameDataSystem = default;
        [SerializeField] MapSystem _mapSystem = default;
        
        [Header("Controls")]
        [SerializeField] Transform _mapRoot = default;
        [SerializeField] Camera _uiEventCamera = default;
        
        [Header("Display Prefabs")]
        [SerializeField] LevelDisplayUI _normalLevelDisplayPrefab = default;
        [SerializeField] LevelDisplayUI _bonusLevelDisplayPrefab = default;

        [Header("Settings")]
        [SerializeField] float _mapShowAnimationDuration = 0.5f;

        /// <summary>
        /// Cache entry currently shown; null until the first load completes.
        /// </summary>
        LoadedMapModel _activeMapModel;

        List<LevelInfo> _levelInfos = new List<LevelInfo>();
        List<LevelInfo> _bonusLevelInfos = new List<LevelInfo>();

        /// <summary>
        /// Per-type display lists kept parallel by index to _levelInfos and _bonusLevelInfos, which
        /// RefreshLevelDisplays relies on.
        /// </summary>
        List<LevelDisplayUI> _normalLevelDisplays = new List<LevelDisplayUI>();
        List<LevelDisplayUI> _bonusLevelDisplays = new List<LevelDisplayUI>();

        /// <summary>
        /// One entry per map config ever requested, kept until destruction so their instances and
        /// asset bundles can be released in OnDestroy.
        /// </summary>
        List<LoadedMapModel> _loadedMapModels = new List<LoadedMapModel>();

        public event Action OnMapLoaded;

        public MapModel MapModel { get; private set; } = null;
        /// <summary>
        /// False while a new map is loading, since MapModel is set to null at the start of a load.
        /// </summary>
        public bool HasLoadedMapModel => MapModel != null;
        /// <summary>
        /// Normal displays come first, then bonus displays, in the order AddLevels is called.
        /// </summary>
        public List<LevelDisplayUI> AllLevelDisplays { get; private set; }
        /// <summary>
        /// Position in AllLevelDisplays of the display whose level index and type match the map
        /// system's current level, or 0 when none matches.
        /// </summary>
        public int LatestPlayedLevelIndex
        {
            get
            {
                var activeLevelInfo = _mapSystem.CurrentLevelInfo;
                var activeLevelType = activeLevelInfo.LevelType;
                var activeLevelIndex = activeLevelInfo.LevelIndex;
                for (int i = 0; i < AllLevelDisplays.Count; i++)
                {
                    var levelInfo = AllLevelDisplays[i].LevelInfo;
                    if (levelInfo.LevelIndex == activeLevelIndex && levelInfo.LevelType == activeLevelType)
                    {
                        return i;
                    }
                }

                return 0;
            }
        }
        /// <summary>
        /// Clamped to the last display: with 3 levels completed and 10 displays the result is 2,
        /// with 15 completed it is 9, and with none completed it is -1.
        /// </summary>
        public int HighestUnlockedLevelIndex => Mathf.Min(_mapSystem.CurrentMapProgress.LevelsCompleted - 1, AllLevelDisplays.Count - 1);

        //Prepare our Map
        private void Awake()
        {
            AllLevelDisplays = new List<LevelDisplayUI>();
        }
        private void OnDestroy()
        {
            foreach (var loadedMapModel in _loadedMapModels)
            {
                if (loadedMapModel.ModelInstance != null)
                {
                    Destroy(loadedMapModel.ModelInstance.gameObject);
                }

                // During shutdown only the instance is destroyed; the asset bundle is not
                // unloaded.
                if (!SingletonMonoBehaviour.IsShuttingDown)
                {
                    Abs.Instance.UnloadAssetBundle(loadedMapModel.Map.MapModel.AssetBundleName, true, false);
                }
            }

            _loadedMapModels.Clear();
        }

        public void BuildMap()
        {
            StartCoroutine(DoLoadMap(_mapSystem.CurrentMapConfig));
        }
        private IEnumerator DoLoadMap(MapConfig mapConfig)
        {
            //Deactivate current, set to null
            if (_activeMapModel != null)
            {
                _activeMapModel.ModelInstance.gameObject.SetActive(false);
                MapModel = null;
            }

            //Determine our loaded model
            LoadedMapModel loadedModel = null;
            // Entries are added only when no match exists, so at most one entry per config is
            // found.
            foreach (var loadedMapModel in _loadedMapModels)
            {
                if (loadedMapModel.Map == mapConfig)
                {
                    loadedModel = loadedMapModel;
                }
            }

            //If not loaded - create cache entry
            if (loadedModel == null)
            {
                loadedModel = new LoadedMapModel
                {
                    Map = mapConfig,
                    ModelInstance = null,
                    State = LoadedMapModel.StateType.Unloaded
                };

                _loadedMapModels.Add(loadedModel);
            }


            //If already loading - just wait for our Map to finish loading
            if (loadedModel.State == LoadedMapModel.StateType.Loading)
            {
                // Another coroutine owns this load; if that load fails the entry returns to
                // Unloaded and this request stops without showing anything.
                while (loadedModel.State == LoadedMapModel.StateType.Loading)
                {
                    yield return null;
                }
                if (loadedModel.State != LoadedMapModel.StateType.Loaded)
                {
                    yield break;
                }
            }
            //If unloaded - load the map
            else if (loadedModel.State == LoadedMapModel.StateType.Unloaded)
            {
                loadedModel.State = LoadedMapModel.StateType.Loading;
                var req = Abs.Instance.LoadAssetAsync(mapConfig.MapModel);
                while (!req.IsDone())
                {
                    yield return null;
                }
                if (!req.IsSuccess())
                {
                    Debug.LogError("Unable to load MapModel for map " + mapConfig, mapConfig);
                    // Resetting to Unloaded lets a later BuildMap for the same map try again.
                    loadedModel.State = LoadedMapModel.StateType.Unloaded;
                    yield break;
                }
                
                loadedModel.ModelInstance = Instantiate(req.GetAsset<MapModel>(), _mapRoot);
                loadedModel.State = LoadedMapModel.StateType.Loaded;
            }

            //If current level doesn't match our load level - sometihng went wrong
            if (_mapSystem.CurrentMapConfig != mapConfig)
            {
                // The current map can change while loading, as MoveMapInDirection starts a new
                // BuildMap; the finished model is hidden and left cached, and the newer request
                // shows its own map.
                loadedModel.ModelInstance.gameObject.SetActive(false);
                yield break;
            }

            //Hook up the active model
            _activeMapModel = loadedModel;
            MapModel = _activeMapModel.ModelInstance;
            MapModel.gameObject.SetActive(true);
            // Reparented and reset on every activation so a cached instance always sits at the map
            // root's origin.
            MapModel.transform.SetParent(_mapRoot);
            MapModel.transform.localPosition = Vector3.zero;
            MapModel.transform.localRotation = Quaternion.identity;

            // The skybox follows the active map model.
            RenderSettings.skybox = MapModel.SkyboxMaterial;


            //Destroy displays
            foreach (var display in AllLevelDisplays)
            {
                Destroy(display.gameObject);
            }
            AllLevelDisplays.Clear();

            //Build Level Displays and LevelInfos
            _levelInfos = AddLevels(LevelType.Normal, _normalLevelDisplays);
            // Each call clears its own per-type list before adding, while AllLevelDisplays was
            // cleared above and receives both types.
            _bonusLevelInfos = AddLevels(LevelType.Bonus, _bonusLevelDisplays);

            //Refresh Level Displays
            RefreshLevelDisplays();

            yield return null;

            //Animate our Map Model root
            float timer = 0f;
            while (timer < _mapShowAnimationDuration)
            {
                var interp = timer / _mapShowAnimationDuration;
                // The interpolation factor rises from 0 toward 1 over the duration; the loop ends
                // just short of 1, so the scale is set to exactly one afterwards.
                MapModel.transform.localScale = Vector3.one * MathUtils.Berp(0f, 1f, interp);

                timer += Time.deltaTime;
                yield return null;
            }
            MapModel.transform.localScale = Vector3.one;

            //Trigger Event
            OnMapLoaded?.Invoke();
        }

        /// <summary>
        /// Spawns a display per level on the map model's matching root and returns the map system's
        /// full level list for that type. When counts differ, only the smaller count gets displays:
        /// 12 levels with 10 roots logs a warning and builds 10 displays, while the returned list
        /// still holds 12.
        /// </summary>
        private List<LevelInfo> AddLevels(LevelType type, List<LevelDisplayUI> displays)
        {
            var levelInfos = _mapSystem.GetCurrentMapLevels(type);
            var displayRoots = MapModel.GetDisplayRoots(type);

            if (levelInfos.Count != displayRoots.Count)
            {
                Debug.LogWarning($"Current map '{type}' level count {levelInfos.Count} does not match MapModel root count {displayRoots.Count}");
            }
            var levelCount = Mathf.Min(levelInfos.Count, displayRoots.Count);

            displays.Clear();
            for (int i = 0; i < levelCount; i++)
            {
                var levelInfo = levelInfos[i];

                // Bonus levels use their own prefab, every other type the normal one.
                var levelDisplayPrefab = _normalLevelDisplayPrefab;
                if (type == LevelType.Bonus)
                {
                    levelDisplayPrefab = _bonusLevelDisplayPrefab;
                }

                var levelDisplay = Instantiate(levelDisplayPrefab, displayRoots[i], false);
                levelDisplay.transform.localPosition = Vector3.zero;
                levelDisplay.transform.localScale = Vector3.one;
                levelDisplay.Build(levelInfo);

                displays.Add(levelDisplay);
                AllLevelDisplays.Add(levelDisplay);
            }

            return levelInfos;
        }

        public bool HasMapInDirection(int direction)
        {
            // IndexOf gives -1 when the current config is not in the list, so direction 1 then
            // yields index 0 and reports true; with 5 maps and the current at index 4, direction 1
            // gives 5 and reports false.
            int index = Array.IndexOf(_gameDataSystem.Config.Maps, _mapSystem.CurrentMapConfig) + direction;
            return index >= 0 && index < _gameDataSystem.Config.Maps.Length;
        }

        /// <summary>Selects the map before (-1) or after (1) the current one and shows it.</summary>
        public void MoveMapInDirection(int direction)
        {
            if (HasMapInDirection(direction))
            {
                _mapSystem.CurrentMapConfig = _gameDataSystem.Config.Maps[Array.IndexOf(_gameDataSystem.Config.Maps, _mapSystem.CurrentMapConfig) + direction];
                BuildMap();
            }
        }

        public void RefreshLevelDisplays()
        {
            // Lets the map system update the level infos before each display redraws from the info
            // at its own index; the loops run over display counts, which never exceed the info
            // counts.
            _mapSystem.RefreshLevelInfos(_levelInfos);
            for (int i = 0; i < _normalLevelDisplays.Count; i++)
            {
                _normalLevelDisplays[i].Refresh(_levelInfos[i]);
            }

            _mapSystem.RefreshLevelInfos(_bonusLevelInfos);
            for (int i = 0; i < _bonusLevelDisplays.Count; i++)
            {
                _bonusLevelDisplays[i].Refresh(_bonusLevelInfos[i]);
            }
        }

        /// <summary>
        /// Cache record tying a map config to its instantiated model and load state.
        /// </summary>
        private class LoadedMapModel
        {
            public MapConfig Map;
            public MapModel ModelInstance;
            public StateType State;

            public enum StateType { Unloaded, Loading, Loaded }
        }
    }
}
