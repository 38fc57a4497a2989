using System;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities.AssetValidation;
using UnityEngine;
using UnityEngine.Assertions;

namespace NORLAFEN.Components.Audio
{
    [Serializable]
    [CreateAssetMenu(fileName = "New AudioLibrary", menuName = "NORLAFEN Tools/Audio/Create AudioLibrary", order = 5550)]
    [HelpURL("https://docs.example/wiki/display/TOOL/Audio+Component+-+Coder+User+Manual")]
    public class AudioLibrary : ScriptableObject, IAsset
    {
        /// <summary>
        /// Used as the label in this asset's log messages.
        /// </summary>
        private const string MenuName         = "AudioLibrary";

        /// <summary>
        ///     Called when a ScriptableObject is first created either in null playmode or in non-playmode.
        /// </summary>
        protected void Start()
        {
            Log.Audio.LogFormat(1, "{0}.Start()", MenuName);
        }

        [Header("System")]
        [SerializeField]
        private AudioLocationConfig _defaultAudioLocationConfig;

        /// <summary>
        ///     Parent GameObject of AudioLocations.
        /// </summary>
        private GameObject _audioLocationsParent;

        [HideInInspector]
        private AssetEvent _onValidated = new AssetEvent();

        /// <summary>
        ///     Message when this asset changes e.g. Inspector Edit.
        /// </summary>
        public AssetEvent OnValidated => _onValidated;

        /// <summary>
        ///     The default AudioLocationConfig for each AudioLocation that is created at boot time.
        /// </summary>
        public AudioLocationConfig DefaultAudioLocationConfig
        {
            // Null unless assigned in the Inspector or through this setter.
            get => _defaultAudioLocationConfig;
            set => _defaultAudioLocationConfig = value;
        }

        /// <summary>
        ///     Called when a Unity editor Inspector value on this ScriptableObject is changed for the instance in the scene. Not called for instances on prefabs.
        /// </summary>
        protected void OnValidate()
        {
            // Listeners are notified only when the change came through the GUI. Other OnValidate
            // calls do not raise OnValidated.
            if (GUI.changed)
            {
                OnValidated.Invoke(this);
            }
        }
    }
}
