/*
 * Holds a map model's skybox material and the transforms where level nodes are placed. It hands
 * out the bonus list for bonus levels and the regular list for every other LevelType.
 */
using NORLAFEN.Components.UI;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class MapModel : MonoBehaviour
    {
        [SerializeField]
        private Material _skyboxMaterial;

        [SerializeField]
        private List<Transform> _levelDisplayRoots = new List<Transform>();

        [SerializeField]
        private List<Transform> _bonusLevelDisplayRoots = new List<Transform>();

        public Material SkyboxMaterial => _skyboxMaterial;

        /// <summary>
        /// Returns the stored list itself, so any changes the caller makes alter the model's own
        /// list.
        /// </summary>
        public List<Transform> GetDisplayRoots(LevelType type)
        {
            if (type == LevelType.Bonus)
            {
                return _bonusLevelDisplayRoots;
            }

            return _levelDisplayRoots;
        }
    }
}
