using System;
using UnityEngine;

namespace NORLAFEN.Components.Utilities
{
    public static class GameObjectUtil
    {
        public static T GetOrAddComponent<T>(GameObject target, bool hideInInspector) where T : Component
        {
            return (T)GetOrAddComponent(typeof(T), target, hideInInspector);
        }

        /// <summary>The target's component of that type; one is added, hidden in the inspector if asked, when it has none.</summary>
        public static Component GetOrAddComponent(Type type, GameObject target, bool hideInInspector)
        {
            Component component = target.GetComponent(type);
            if (component == null)
            {
                component = target.AddComponent(type);
                if (hideInInspector)
                {
                    component.hideFlags |= HideFlags.HideInInspector;
                }
            }
            return component;
        }
    }
}
