using System;
using UnityEngine;

namespace NORLAFEN.Components.Utilities.Scriptables
{
    /// <summary>The inspector offers the assets of this ScriptableObject type for the field.</summary>
    public class ScriptablesPopupAttribute : PropertyAttribute
    {
        public readonly Type Type;

        public ScriptablesPopupAttribute(Type type)
        {
            Type = type;
        }
    }
}
