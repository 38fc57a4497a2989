using System;
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// The player's progress through the maps, as the game server records it: a level is in a map's list once it
    /// is open, so all but the last one listed were completed (the map's endless level keeps its best score there).
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/Progression System")]
    public class ProgressionSystem : ScriptableObjectSystem
    {
        public MapProgression MapProgression { get; private set; } = new MapProgression();

        public event Action<MapProgression> OnMapProgressionUpdated;

        public Promise<None, RefreshError> RefreshMapProgression()
        {
            Deferred<None, RefreshError> deferred = new Deferred<None, RefreshError>();

            BackendSystem.API.FetchMapProgression().Then(promise =>
            {
                if (promise.Rejected)
                {
                    deferred.Reject(RefreshErrors.From(promise.Error));
                    return;
                }

                MapProgression progression = new MapProgression();
                foreach (MapProgressionMap map in promise.Value.Maps ?? new MapProgressionMap[0])
                {
                    MapProgress progress = new MapProgress
                    {
                        Name = map.Name,
                        TotalStars = map.Stars,
                        LevelsCompleted = Math.Max(0, (map.Normal.Levels?.Length ?? 0) - 1)
                    };
                    AddLevels(progress.Levels, map.Normal);
                    AddLevels(progress.BonusLevels, map.Bonus);
                    progression.Maps.Add(progress);
                }

                MapProgression = progression;
                OnMapProgressionUpdated?.Invoke(MapProgression);
                deferred.Resolve();
            });

            return deferred;
        }

        private static void AddLevels(List<LevelProgress> levels, MapProgressionMapGroup group)
        {
            foreach (MapProgressionMapGroupLevel level in group.Levels ?? new MapProgressionMapGroupLevel[0])
            {
                levels.Add(new LevelProgress { Score = level.Score, Stars = level.Stars });
            }
        }
    }
}
