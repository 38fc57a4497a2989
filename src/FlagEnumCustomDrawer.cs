using UnityEngine;

/// <summary>
/// Use this to draw enums as flags in the inspector
/// </summary>
public class FlagEnumCustomDrawer : PropertyAttribute
{

}
