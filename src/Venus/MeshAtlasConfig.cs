/*
 * Editor-created asset holding groups of models with their source textures, plus an atlas path and
 * a maximum size for each group.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/MeshAtlasConfig")]
    public class MeshAtlasConfig : ScriptableObject
    {
        public AtlasGroup[] Groups;

        [System.Serializable]
        public class AtlasGroup
        {
            public string RelativeAtlasPath;
            public ModelInfo[] Models;
            public int MaximumSize = 2048;

            [System.Serializable]
            public class ModelInfo
            {
                public GameObject Model;
                public Texture2D SourceMap;

                [HideInInspector]
                public Rect AtlasUvRect;
            }
        }
    }
}
