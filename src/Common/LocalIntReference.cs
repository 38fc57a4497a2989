/*
 * Gives each object tree its own IntVariable in place of a shared one. Initialize creates a fresh
 * variable and moves the tree's listeners from the shared asset onto it.
 */
using UnityEngine;

namespace NORLAFEN.Common
{
    [System.Serializable]
    public class LocalIntReference
    {
        [SerializeField] private IntVariable _variable;

        private IntVariable _instance;

        /// <summary>
        /// Before Initialize, reads log an error and return 0, and writes log an error and are
        /// dropped.
        /// </summary>
        public int Value
        {
            get
            {
                if (_instance == null)
                {
                    Debug.LogError("Attempting to access uninitialized LocalVariable");
                    return 0;
                }

                return _instance.Value;
            }
            set
            {
                if (_instance == null)
                {
                    Debug.LogError("Attempting to set uninitialized LocalVariable");
                    return;
                }
                
                _instance.Value = value;
            }
        }

        public void Initialize(GameObject root)
        {
            // The new instance starts at 0, not at the shared variable's value.
            _instance = ScriptableObject.CreateInstance<IntVariable>();
            
            // Without includeInactive, listeners on inactive objects are not found and keep the
            // shared variable.
            var variableListeners = root.GetComponentsInChildren<IntVariableChangeListener>();
            foreach (var listener in variableListeners)
            {
                if (listener.Variable == _variable)
                {
                    var wasEnabled = listener.enabled;
                    // Toggling enabled runs OnDisable and OnEnable, which moves the subscription;
                    // a listener that was disabled stays disabled.
                    listener.enabled = false;
                    listener.Variable = _instance;
                    listener.enabled = wasEnabled;
                }
            }
        }
    }
}
