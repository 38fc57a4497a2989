/*
 * Keeps this GameObject in a shared GameObjectRuntimeSet while the component is enabled, adding it
 * in OnEnable and removing it in OnDisable.
 */
using UnityEngine;

namespace NORLAFEN.Common
{
    public class GameObjectRuntimeSetElement : MonoBehaviour
    {
        [SerializeField] private GameObjectRuntimeSet _runtimeSet;

        private void OnEnable()
        {
            if (_runtimeSet != null)
            {
                _runtimeSet.Add(gameObject);
            }
        }
        
        private void OnDisable()
        {
            if (_runtimeSet != null)
            {
                _runtimeSet.Remove(gameObject);
            }
        }
    }
}
