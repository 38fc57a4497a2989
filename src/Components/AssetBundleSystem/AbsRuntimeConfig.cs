/*
 * Holds the runtime settings for fetching asset bundles: the source URL, which platform's bundles
 * to fetch, and the WWW request timeout. An instance is created either from the editor asset menu,
 * with the serialized values edited in the inspector, or in code through CreateInstance.
 */
using UnityEngine;

namespace NORLAFEN.Components.AssetBundleSystem
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New " + MenuName, 
                     menuName = "NORLAFEN Tools/AssetBundleSystem/Create " + MenuName, 
                     order = 5550)]
    public class AbsRuntimeConfig : ScriptableObject
    {
        private const string MenuName = "AbsRuntimeConfig";
        /// <summary>
        /// Also serves as the serialized starting value of _sourceAssetBundleUrl.
        /// </summary>
        public const string SourceAssetBundleUrlDefault = "http://";

        [SerializeField]
        private PlatformToFetchBundleFrom _platformToFetchBundleFrom = PlatformToFetchBundleFrom.UnityEditorPlatform;
        [SerializeField]
        private string _sourceAssetBundleUrl = SourceAssetBundleUrlDefault;
        [Tooltip("Timeout in seconds, since last time data was received (NOT since request initiation).")]
        [SerializeField]
        private float _wwwRequestTimeout = 5.0f;

        public string SourceAssetBundleUrl { get { return _sourceAssetBundleUrl; } }
        public PlatformToFetchBundleFrom PlatformToFetchBundlePlatform { get { return _platformToFetchBundleFrom; } }
        public float WWWRequestTimeout { get { return _wwwRequestTimeout; } }

        /// <summary>
        /// A negative timeout, including the default -1, keeps the serialized 5 seconds; 0 or more
        /// overwrites it. Example: CreateInstance(url, platform) gives a 5 s timeout, while
        /// CreateInstance(url, platform, 0) gives 0.
        /// </summary>
        public static AbsRuntimeConfig CreateInstance(string sourceAssetBundleUrl, 
                                                      PlatformToFetchBundleFrom platformToFetchBundleFrom,
                                                      float wwwRequestTimeout = -1.0f)
        {
            AbsRuntimeConfig absBuildConfigInstance;
            absBuildConfigInstance = ScriptableObject.CreateInstance<AbsRuntimeConfig>();
            
            absBuildConfigInstance._sourceAssetBundleUrl = sourceAssetBundleUrl;
            absBuildConfigInstance._platformToFetchBundleFrom = platformToFetchBundleFrom;
            if (wwwRequestTimeout >= 0.0f)
            {
                absBuildConfigInstance._wwwRequestTimeout = wwwRequestTimeout;
            }

            return absBuildConfigInstance;
        }
    }
}
