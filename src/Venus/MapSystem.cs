/*
 * Exposes the player's currently selected map and level by combining the account's selected map
 * ID, level type and level index with per-map progress from the progression system and map configs
 * from game data. Getters fall back to new empty progress objects or to the first configured map
 * when the selection has no match, and the map getter writes that fallback back into the account.
 * SelectLevel, MoveToNextLevel and the CurrentMapConfig setter change the selection, and only the
 * setter raises the map-changed event. GetCurrentMapLevels builds LevelInfo records for one level
 * type, and RefreshLevelInfos fills in their score, stars and lock state from current map
 * progress.
 */
using System;
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Data record for one level as shown in a list. MapSystem copies Score and Stars from
    /// progress, while Locked is set only by RefreshLevelInfos.
    /// </summary>
    [Serializable]
    public class LevelInfo
    {
        /// <summary>
        /// Both formats receive LevelIndex + 1, so zero-based index 0 reads as "Level 1". Any type
        /// other than Normal uses the bonus format.
        /// </summary>
        private const string kNormalLevelNameFormat = "Level {0}";
        private const string kBonusLevelNameFormat = "Bonus Level {0}";

        public LevelConfig Config;
        public LevelType LevelType;
        public int LevelIndex;
        public int Stars;
        public int Score;
        public bool Locked;
        /// <summary>
        /// Filled from the map config's asset name in GetCurrentMapLevels, but from the progress
        /// Name in CurrentLevelInfo.
        /// </summary>
        public string MapName;

        /// <summary>
        /// This will produce a nicely formatted level number with type and level number.
        /// For example "Bonus Level 1"
        /// </summary>
        public string LevelTypeAndNumber { get { return string.Format(LevelType == LevelType.Normal ? kNormalLevelNameFormat : kBonusLevelNameFormat, LevelIndex + 1); } }
    }
	
    [CreateAssetMenu(menuName="Venus/Systems/Map System")]
    public class MapSystem : ScriptableObjectSystem
    {
        [Header("Events")]
        [SerializeField] private EventChannel _mapChangedEvent;
        
        [Header("Systems")]
        [SerializeField] private AccountSystem _accountSystem;
        [SerializeField] private ProgressionSystem _progressionSystem;
        [SerializeField] private GameDataSystem _gameDataSystem;
        [SerializeField] private MetaSystem _metaSystem;
        [SerializeField] private LeaderboardSystem leaderboardSystem;
        [SerializeField] private RunRewardSystem _runRewardSystem;

        /// <summary>
        /// When non-null, this overrides the selection in CurrentLevelConfig. CurrentLevelInfo then
        /// takes its Config from here but its type, index and progress from the account selection.
        /// </summary>
        public LevelConfig QuickPlayLevelOrNull { get; set; }
        
        #region public
        
        public MapProgress CurrentMapProgress
        {
            get
            {
                // When no progress exists yet, the getter returns a new MapProgress named after
                // the selected map, so callers can read it without a null check. That object is
                // not handed to the progression system here.
                string selectedMap = _accountSystem.Get.SelectedMapID;
                
                MapProgress mapProgress = _progressionSystem.MapProgression.GetProgressForMap(selectedMap);
                
                if (mapProgress == null)
                {
                    MapProgress newProgress = new MapProgress();
                    newProgress.Name = selectedMap;
                    return newProgress;
                }
                                
                return mapProgress;
            }
        }

        public LevelProgress CurrentLevelProgress
        {
            get
            {
                // Both fallbacks return an empty LevelProgress: one when the map has no progress,
                // one when there is no entry for the selected type and index. This getter reads
                // the progression system directly, so it never sees the progress that
                // CurrentMapProgress creates.
                string selectedMap = _accountSystem.Get.SelectedMapID;
                MapProgress progress = _progressionSystem.MapProgression.GetProgressForMap(selectedMap);
                
                if (progress == null)
                {
                    return new LevelProgress();
                }
                
                LevelType selectedType = _accountSystem.Get.SelectedLevelType;
                int selectedLevelIndex = _accountSystem.Get.SelectedLevelIndex;
                
                LevelProgress levelProgress = progress.GetLevel(selectedType, selectedLevelIndex);
                
                if (levelProgress == null)
                {
                    return new LevelProgress();
                }
                
                return levelProgress;
            }
        }
        
        public MapConfig CurrentMapConfig
        {
            get
            {
                // An unknown or unset map ID falls back to the first configured map. The selection
                // is corrected to that map's ID without raising the map-changed event. Maps needs
                // at least one entry for the indexing to succeed.
                MapConfig selectedMap = _gameDataSystem.Config.GetMap(_accountSystem.Get.SelectedMapID);
					
                if (selectedMap == null)
                {
                    MapConfig firstMap = _gameDataSystem.Config.Maps[0];
                    _accountSystem.Get.SelectedMapID = firstMap.ID;

                    return firstMap;
                }
					
                return selectedMap;
            }

            set
            {
                // Only the map ID changes, and the selected level type and index are kept. An
                // index past the new map's levels is handled in CurrentLevelConfig by returning
                // the first level.
                _accountSystem.Get.SelectedMapID = value.ID;
                _mapChangedEvent.Raise();
            }
        }

        public LevelConfig CurrentLevelConfig
        {
            get
            {
                if (QuickPlayLevelOrNull != null)
                {
                    return QuickPlayLevelOrNull;
                }
                
                var mapConfig = CurrentMapConfig;

                if (CurrentMapConfig == null)
                {
                    return null;
                }
                
                var levels = mapConfig.GetLevelsForType(_accountSystem.Get.SelectedLevelType);

                if (levels == null)
                {
                    return null;
                }

                // An out-of-range index returns the first level of the type. For example, with 5
                // levels and SelectedLevelIndex 7, levels[0] is returned.
                return _accountSystem.Get.SelectedLevelIndex >= levels.Length
                    ? levels[0]
                    : levels[_accountSystem.Get.SelectedLevelIndex];
            }
        }

        public LevelInfo CurrentLevelInfo
        {
            get
            {
                LevelType levelType = _accountSystem.Get.SelectedLevelType;
                int levelIndex = _accountSystem.Get.SelectedLevelIndex;

                MapProgress mapProgress = CurrentMapProgress;
                // The progress may come from a newly created MapProgress when the map has no saved
                // progress. Locked keeps its default of false on this path.
                LevelProgress levelProgress = mapProgress.GetLevel(levelType, levelIndex);

                return new LevelInfo
                {
                    MapName = mapProgress.Name,
                    Config = CurrentLevelConfig,
                    LevelType = levelType,
                    LevelIndex = levelIndex,
                    Score = levelProgress.Score,
                    Stars = levelProgress.Stars
                };
            }
        }

        public bool DidWatchIntro
        {
            get
            {
                return true;
            }

            set
            {
            }
        }

        public bool DidUnlockEndlessLevel
        {
            get
            {
                // The endless level is taken to be the last entry of the map's Levels array, and
                // it counts as unlocked once LevelsCompleted reaches that index. For example, with
                // 10 levels it unlocks at 9 completed.
                return CurrentMapProgress.LevelsCompleted >= (CurrentMapConfig.Levels.Length - 1);
            }
        }

        public int GetEndlessLevelScore
        {
            get
            {
                if (!DidUnlockEndlessLevel)
                {
                    return 0;
                }

                // Progress is read at the same last index, so MapProgress.Levels must be long
                // enough to hold that index once the endless level is unlocked.
                LevelProgress progress = CurrentMapProgress.Levels[CurrentMapConfig.Levels.Length - 1];
                return progress.Score;
            }
        }

        #endregion

        #region public

        public void SelectLevel(LevelType type, int index)
        {
            // The selection is stored without validation and without raising any event.
            _accountSystem.Get.SelectedLevelType = type;
            _accountSystem.Get.SelectedLevelIndex = index;
        }
        
        /// <summary>
        /// Get the current map levels of a given type, and populate them with all the level info (stars, score, etc).
        /// </summary>
        /// <returns> A populated list of LevelInfos </returns>
        /// <param name="type">The level type to get e.g normal or bonus</param>
        public List<LevelInfo> GetCurrentMapLevels(LevelType type)
        {
            MapConfig currentMapConfig = CurrentMapConfig;
            // Lists are built per type, so LevelIndex is the position within that type's array,
            // which matches how progress is looked up by type and index.
            LevelConfig[] levelConfigs = currentMapConfig.GetLevelsForType(type);

            List<LevelInfo> levels = new List<LevelInfo>(levelConfigs.Length);
                
            for (int i = 0; i < levelConfigs.Length; i++)
            {
                LevelConfig config = levelConfigs[i];
                
                LevelInfo info = new LevelInfo()
                {
                    MapName = currentMapConfig.name,
                    Config = config,
                    LevelType = type,
                    LevelIndex = i,
                };
                    
                levels.Add(info);
            }
                
            RefreshLevelInfos(levels);
            return levels;
        }
        
        /// <summary>
        /// Refresh the stars and score etc contained in a List of LevelInfos
        /// </summary>
        /// <param name="levels">LevelInfos to operator on</param>
        public void RefreshLevelInfos(List<LevelInfo> levels)
        {
            // LevelInfos are updated in place against the current map's progress, so the list
            // should hold levels of the currently selected map.
            MapProgress progress = CurrentMapProgress;
            
            foreach (LevelInfo level in levels)
            {
                LevelProgress levelProgress = progress.GetLevel(level.LevelType, level.LevelIndex);
                
                level.Score = levelProgress.Score;
                level.Stars = levelProgress.Stars;
                
                // A level is locked if its required stars exceed the map's total stars, or, for
                // normal levels only, if its index is greater than LevelsCompleted. For example,
                // with 3 completed, normal indices 0 to 3 are open by that rule and index 4 is
                // locked, while bonus levels depend only on stars.
                bool locked = false;

                if (level.Config.RequiredStars > progress.TotalStars)
                {
					locked = true;
                }
                
                if (level.LevelType == LevelType.Normal && progress.LevelsCompleted < level.LevelIndex)
                {
                    locked = true;
                }
                
                level.Locked = locked;
            }
        }
        
        /// <summary>
        /// Select the next level in the selected type of levels
        /// </summary>
        public void MoveToNextLevel()
        {
            var config = CurrentMapConfig;
            _accountSystem.Get.SelectedLevelIndex++;
            
            // The incremented index is compared against the map's Levels array and wraps to 0 with
            // a warning, and the level type stays unchanged. For example, with 8 levels, index 7
            // advances to 8 and becomes 0.
            if (_accountSystem.Get.SelectedLevelIndex >= config.Levels.Length)
            {
                Debug.LogWarning("Levels: Moving to first level on map");
                _accountSystem.Get.SelectedLevelIndex = 0;
            }
        }

        #endregion
    }
}
