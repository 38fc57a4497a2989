/*
 * Stores saved progress per map. MapProgression holds MapProgress entries that are looked up by
 * name. Each MapProgress keeps star and completion totals plus per-level scores, split into a
 * normal list and a bonus list.
 */
using System;
using System.Collections.Generic;

namespace NORLAFEN.Venus
{
    public class LevelProgress
    {
        public int Score;
        public int Stars;
    }
    
    public class MapProgress
    {
        public string Name;
        public int TotalStars;
        public int LevelsCompleted;
        public List<LevelProgress> Levels = new List<LevelProgress>();
        public List<LevelProgress> BonusLevels = new List<LevelProgress>();

        public LevelProgress GetLevel(LevelType type, int levelIndex)
        {
            // Any type other than Normal reads from BonusLevels.
            var levels = type == LevelType.Normal ? Levels : BonusLevels;

            if (levelIndex < levels.Count)
            {
                return levels[levelIndex];
            }
            else
            {
                // An index past the end returns a new zero-score, zero-star entry that is not
                // added to the list, so writes to it are not kept.
                return new LevelProgress();
            }
        }
    }
    
    public class MapProgression
    {
        public List<MapProgress> Maps = new List<MapProgress>();

        public MapProgress GetProgressForMap(string name)
        {
            return this.Maps.Find(m => m.Name == name);
        }
    }
}
