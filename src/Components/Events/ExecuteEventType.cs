using System;
using UnityEngine;

namespace NORLAFEN.Components.Events {
    /// <summary>
    /// An event that nothing on the target fires: it happens when it is executed by hand, e.g. AudioPlayableMultiTrigger.Execute(eventType) wired to a UnityEvent.
    /// </summary>
    [CreateAssetMenu(fileName = "New " + Name, menuName = "NORLAFEN Tools/" + CreateAssetMenuPath + Name, order = 5560)]
    [Serializable]
    public class ExecuteEventType : EventType {
        const string Name = "ExecuteEventType";
    }
}
