/*
 * Map asset holding a model reference and two level lists. GetLevelsForType returns BonusLevels
 * for LevelType.Bonus and Levels for every other type, and ID is the asset name.
 */
using UnityEngine;

namespace NORLAFEN.Venus {

    [CreateAssetMenu(menuName = "Venus/Map Config")]
    public class MapConfig : ScriptableObject {
        public MapModelReference MapModel;

        public LevelConfig[] Levels;
        public LevelConfig[] BonusLevels;

        public string ID => name;

        public LevelConfig[] GetLevelsForType(LevelType type) {
            if (type == LevelType.Bonus) {
                return BonusLevels;
            }
            else {
                return Levels;
            }
        }
    }
}
