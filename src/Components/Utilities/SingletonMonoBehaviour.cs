using System.Reflection;
using NORLAFEN.Components.Logging;
using UnityEngine;

namespace NORLAFEN.Components.Utilities
{
    /// <summary>The non-generic base of the singleton MonoBehaviours.</summary>
    public abstract class SingletonMonoBehaviour : MonoBehaviour
    {
        /// <summary>True once the application quits, while the singletons are torn down.</summary>
        public static bool IsShuttingDown { get; protected set; }

        public virtual bool IsSavedInHierarchy { get; set; }

        /// <summary>Called from Awake on the one instance.</summary>
        protected virtual void SubclassInitialize()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected void OnApplicationQuit()
        {
            IsShuttingDown = true;
        }

        /// <summary>Logs through the Singletons category.</summary>
        protected void LogFormat(int logLevel, string format, params object[] args)
        {
            Log.Singletons.LogFormat(logLevel, format, args);
        }
    }

    /// <summary>
    /// The one instance of a MonoBehaviour. Instance finds it in the scene, or creates it: from the prefab at the
    /// Resources path of its <see cref="PrefabPathAttribute"/>, else on a new GameObject.
    /// </summary>
    public abstract class SingletonMonoBehaviour<T> : SingletonMonoBehaviour where T : SingletonMonoBehaviour<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                if (_instance == null && !IsShuttingDown)
                {
                    Create();
                }
                return _instance;
            }
        }

        public static bool IsInstantiated()
        {
            return _instance != null;
        }

        private static void Create()
        {
            var prefabPath = typeof(T).GetCustomAttribute<PrefabPathAttribute>();
            GameObject prefab = prefabPath != null ? Resources.Load<GameObject>(prefabPath.Path) : null;
            GameObject go;
            if (prefab != null)
            {
                go = Instantiate(prefab);
                go.name = typeof(T).Name;
            }
            else
            {
                go = new GameObject(typeof(T).Name);
            }
            if (_instance == null)
            {
                go.AddComponent<T>();
            }
            DontDestroyOnLoad(go);
        }

        protected void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }
            _instance = (T)this;
            SubclassInitialize();
        }

        protected override void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
