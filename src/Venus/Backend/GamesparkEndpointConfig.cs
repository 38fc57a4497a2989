/*
 * Scriptable asset holding the GameSparks settings for one named endpoint: key, secret, credential
 * and stage. The bootstrap chooses an asset by Name and copies these read-only properties into a
 * GamesparkConfig. IsValid requires the name, key, secret and credential to be non-null and
 * non-empty. It does not check the stage.
 */
using System;

using UnityEngine;

namespace NORLAFEN.Venus.Backend
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Venus/Gamespark/GamesparkEndpointConfig")]
    public class GamesparkEndpointConfig : ScriptableObject
    {
        public string Name { get { return _name; } }
        public string ApiKey { get { return _apiKey; } }
        public string ApiSecret { get { return _apiSecret; } }
        public string ApiCredential { get { return _apiCredential; } }
        public Stage ApiStage { get { return _apiStage; } }

        // 
        // Methods
        //
        public bool IsValid()
        {
            // Null and empty strings both fail; whitespace passes.
            if (_name == null || string.Equals(_name, string.Empty))
                return false;
            if (_apiKey == null || string.Equals(_apiKey, string.Empty))
                return false;
            if (_apiSecret == null || string.Equals(_apiSecret, string.Empty))
                return false;
            if (_apiCredential == null || string.Equals(_apiCredential, string.Empty))
                return false;
            return true;
        }

        //
        // Types
        //
        [System.Serializable]
        public enum Stage
        {
            /// <summary>
            /// The bootstrap maps Preview to its Preview stage and every other value to Live.
            /// </summary>
            Preview,
            Live
        }

        //
        // Fields
        //
        [SerializeField]
        string _name;
        [SerializeField]
        string _apiKey;
        [SerializeField]
        string _apiSecret;
        [SerializeField]
        Stage _apiStage;
        /// <summary>
        /// Used as the credential unless the asset overrides it.
        /// </summary>
        [SerializeField]
        string _apiCredential = "device";
    }
}
