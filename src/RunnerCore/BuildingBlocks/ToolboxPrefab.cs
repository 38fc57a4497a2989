/*
 * Holds per-prefab toolbox settings as plain public fields; the class has no behaviour, so their
 * effect depends on the code that reads them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class ToolboxPrefab : MonoBehaviour 
    {

        public enum PlacementLocationType
        {
            Default,
            Top,
            Back,
        }

        public string TransformParentPath = string.Empty;
        public string ToolboxHierarchyPath = string.Empty;
        public bool RequireSelectedChunk = true;
        public PlacementLocationType PlacementLocation = PlacementLocationType.Default;
    }
}
