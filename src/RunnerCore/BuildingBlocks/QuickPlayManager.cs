/*
 * Keeps one asset chosen for quick play in a persistent object that survives scene loads, and
 * shows the asset's name in a bar at the bottom of the screen. The non-generic base lets callers
 * test and assign any Object without knowing the asset type. The generic layer, with T naming the
 * concrete manager, finds or creates that manager's object.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public abstract class QuickPlayManager : MonoBehaviour
    {
        public abstract bool TryAssignFromObject(Object asset);
        public abstract bool IsAssignaleFromObject(Object asset);
    }

    public abstract class QuickPlayManager<AssetType, T> : QuickPlayManager
        where AssetType : Object
        where T : QuickPlayManager<AssetType, T>
    {
        [SerializeField]
        private AssetType _asset;
        
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public AssetType QuickPlayAsset { get { return _asset; } }

        /// <summary>
        /// A GameObject qualifies when it carries an AssetType component; any other object
        /// qualifies when it is itself an AssetType.
        /// </summary>
        public override bool IsAssignaleFromObject(Object asset)
        {
            var gameObject = asset as GameObject;
            if (gameObject == null)
            {
                return asset as AssetType;
            }

            return gameObject.GetComponent<AssetType>() != null;
        }

        /// <summary>
        /// Tries to assign the asset from the object. It accepts both GameObjects and AssetType subclasses.
        /// </summary>
        /// <param name="asset"></param>
        /// <returns>returns a boolean depending whether the asset was set or not</returns>
        public override bool TryAssignFromObject(Object asset)
        {
            // Returns true only when the stored asset changed. GameObjects are read only when
            // AssetType is a MonoBehaviour type, and a GameObject without the component clears the
            // stored asset.
            var prevAsset = _asset;

            var gameObject = asset as GameObject;
            if (gameObject == null)
            {
                var derived = asset as AssetType;
                if (derived != null)
                {
                    _asset = derived;
                }
            }
            else if (typeof(AssetType).IsSubclassOf(typeof(MonoBehaviour)))
            {
                _asset = gameObject.GetComponent<AssetType>();
            }

            return _asset != prevAsset;
        }

        public static void SetAsset(AssetType asset)
        {
            var instance = GetOrCreateInstance();
            instance._asset = asset;
        }

        /// <summary>
        /// Reuses the first loaded instance if there is one; otherwise creates one named after the
        /// asset type, such as QuickPlay_Chunk.
        /// </summary>
        public static T GetOrCreateInstance()
        {
            var manager = FindObjectOfType<T>();
            if (manager == null)
            {
                var go = new GameObject($"QuickPlay_{typeof(AssetType).Name}");
                manager = go.AddComponent<T>();
            }
            return manager;
        }

        public static void CreateInstance()
        {
            GetOrCreateInstance();
        }

        public static System.Type GetAssetType()
        {
            return typeof(AssetType);
        }

        void OnGUI()
        {
            if (_asset != null)
            {
                GUI.Box(new Rect(0.0f, Screen.height - 40, Screen.width, 40), $"Quick playing: {_asset.name}");
            }
        }
    }
}
