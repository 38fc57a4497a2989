using UnityEngine;

namespace NORLAFEN.Components.Utilities.Attributes
{
    /// <summary>Shows a serialized field in the inspector without letting it be edited.</summary>
    public class InspectorReadOnlyAttribute : PropertyAttribute
    {
    }
}
