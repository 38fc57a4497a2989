using UnityEngine;

namespace NORLAFEN.Components.Utilities.Attributes
{
    /// <summary>Shows a serialized field greyed out in the Inspector: it is set by code or by an editor tool.</summary>
    public class InspectorReadOnlyAttribute : PropertyAttribute
    {
    }
}
