/*
 * Systems asset exposing a GameConfig reference to the systems that hold it.
 */
using UnityEngine;

using NORLAFEN.Common;

namespace NORLAFEN.Venus {
    [CreateAssetMenu(menuName = "Venus/Systems/GameData System")]
    public class GameDataSystem : ScriptableObjectSystem {
        public GameConfig Config;
    }
}
