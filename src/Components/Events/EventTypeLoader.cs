/*
 * Asset loader for EventType assets, located through its attribute's path.
 */
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.Scriptables;
using UnityEngine;

namespace NORLAFEN.Components.Events {
    [AssetLoaderPath("Assets/NORLAFEN/Components/Events/Integration/Resources/", "EventTypeLoader")]
    public class EventTypeLoader : ScriptablesAssetLoader<EventType, EventTypeLoader> {
    }
}
