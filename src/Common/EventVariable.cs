using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    /// <summary>
    /// A base for variable assets that flags itself so Resources.UnloadUnusedAssets keeps it
    /// loaded.
    /// </summary>
    public abstract class EventVariable : ScriptableObject
    {
        protected void Awake()
        {
            hideFlags = HideFlags.DontUnloadUnusedAsset;
        }
    }
}
