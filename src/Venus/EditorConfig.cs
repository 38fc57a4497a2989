/*
 * Holds a table that maps color groups to colors, loaded from Resources into a static instance
 * when the game starts.
 */
using System;
using UnityEngine;
using NORLAFEN.Components.Utilities;


namespace NORLAFEN.Venus
{
    [PrefabPath("Config/Debug/EditorColorConfig")]
    public class EditorConfig : ScriptableObject
    {
        [Serializable]
        public class ColorGroupMapping
        {
            public ColorGroupType Group;
            public ColorType Color;
        }

        public ColorGroupMapping[] DefaultColors;

        public static EditorConfig Instance;

        public ColorType GetColorForGroup(ColorGroupType colorGroup)
        {
            // Linear scan: with duplicate groups the first mapping wins, and a group with no
            // mapping yields ColorType.None.
            foreach (var mapping in DefaultColors)
            {
                if (mapping.Group == colorGroup)
                {
                    return mapping.Color;
                }
            }

            return ColorType.None;
        }

        /// <summary>
        /// With no load type given, Unity runs this after the first scene has loaded; Instance
        /// stays null if the asset is absent.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        static void OnRuntimeLoad()
        {
            Instance = Resources.Load<EditorConfig>("Config/Debug/EditorColorConfig");
        }
    }
}
