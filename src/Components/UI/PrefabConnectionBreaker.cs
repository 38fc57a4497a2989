/*
 * Logs an error whenever its Start runs; ExecuteInEditMode makes that happen in the editor as well
 * as in play mode.
 */
using UnityEngine;
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.UI
{
    [ExecuteInEditMode]
    public class PrefabConnectionBreaker : MonoBehaviour
    {
        private void Start()
        {
            Log.UI.LogErrorFormat("Using the PrefabConnectionBreaker component in a non-intended context. You might have saved a prefab with this component attached.");
        }
    }
}
