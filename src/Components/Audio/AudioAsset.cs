using NORLAFEN.Components.Audio.AudioAssetData;
using NORLAFEN.Components.Base.Interfaces;
using NORLAFEN.Components.Utilities.AssetValidation;
using UnityEngine;

namespace NORLAFEN.Components.Audio
{
    [System.Serializable]
    [HelpURL("https://docs.example/wiki/pages/viewpage.action?pageId=64487664")]
    public abstract class AudioAsset : ScriptableObject, IAsset, IChangeable
    {
        [HideInInspector]
        AssetEvent _onValidated = new AssetEvent();

        [SerializeField]
        AudioAssetInfo _audioAssetInfo = new AudioAssetInfo();

        [HideInInspector]
        [SerializeField]
        protected float _durationOriginal = 0.0f;
        [HideInInspector]
        [SerializeField]
        protected float _durationPitched = 0.0f;
        [HideInInspector]
        [SerializeField]
        protected float _durationEnvelope = 0.0f;
        [HideInInspector]
        [SerializeField]
        protected float _duration = 0.0f;

        [HideInInspector]
        [SerializeField]
        protected float _settingsLoopPoint = 0.0f;
        [HideInInspector]
        [SerializeField]
        protected float _metaLoopPoint = 0.0f;
        [HideInInspector]
        [SerializeField]
        protected float _loopPoint = 0.0f;

        [HeaderAttribute("Meta")]
        [SerializeField]
        protected MusicMeta _musicMeta = new MusicMeta();

        [HideInInspector]
        [SerializeField]
        string _summary;
        
        bool _isOnChanging = false;

        bool _isInspectorEnabled = false;

        AssetEvent IAsset.OnValidated
		{
            get { return _onValidated; }
		}

        public abstract bool IsInterruptible { get; }
        public abstract int AudioSourceCountRequired { get; }

        protected AudioAsset() { }

        public virtual void OnEnable()
        {
            OnValidate();
        }

        protected void OnValidate()
        {
            OnChanged();
        }
        
        public virtual void OnChanged()
        {
            _isOnChanging = true;

            _musicMeta.OnChanged();
            if (_musicMeta.IsEnabled)
            {
                _metaLoopPoint = _musicMeta.MetaLoopPoint;
                _loopPoint = MetaLoopPoint;
            }
            else
            {
                _metaLoopPoint = 0;
                _loopPoint = SettingsLoopPoint;
            }

            _settingsLoopPoint = System.Math.Max(_settingsLoopPoint, 0.0f);
            _metaLoopPoint = System.Math.Max(_metaLoopPoint, 0.0f);
            _loopPoint = System.Math.Max(_loopPoint, 0.0f);

            if (IsGUIChanged)
            {
                ((IAsset)this).OnValidated.Invoke(this);
            }

            RefreshAudioAssetInfo();

            _isOnChanging = false;
		}

		public string Name { get { return base.name; } }

        public float DurationOriginal { get { return _durationOriginal; } }
        public float DurationPitched { get { return _durationPitched; } }
        public float DurationEnvelope { get { return _durationEnvelope; } }
        public float Duration { get { return _duration; } }


        public float SettingsLoopPoint { get { return _settingsLoopPoint; }
                                         private set { _settingsLoopPoint = value; } }

        public float MetaLoopPoint { get { return _metaLoopPoint; }
                                     private set { _metaLoopPoint = value; } }

        public float LoopPoint { get { return _loopPoint; }
                                 private set { _loopPoint = value; } }

        public MusicMeta MusicMeta { get { return _musicMeta; } }

        public bool WillReachLoopPointBeforeWavDuration
        {
            get
            {
                return MusicMeta.IsEnabled && LoopPoint <= SettingsLoopPoint;
            }
        }

        public virtual bool IsSupportedWillBleedAudio { get { return true; } }

        protected virtual bool IsGUIChanged { get { return UnityEngine.GUI.changed; } }
		
        protected string Summary
		{
            get { return _summary; }
            set
			{
                _summary = value;
                RefreshAudioAssetInfo();
			}
		}

        protected bool IsOnChanging { get { return _isOnChanging; } }

        public bool IsInspectorEnabled
        {
            get { return _isInspectorEnabled; }
            set { _isInspectorEnabled = value; }
        }

        private void RefreshAudioAssetInfo()
        {
            _audioAssetInfo.DurationOriginal = DurationOriginal;
            _audioAssetInfo.DurationPitched = DurationPitched;
            _audioAssetInfo.DurationEnvelope = DurationEnvelope;
            _audioAssetInfo.Duration = Duration;

            _audioAssetInfo.SettingsLoopPoint = SettingsLoopPoint;
            _audioAssetInfo.MetaLoopPoint = MetaLoopPoint;
            _audioAssetInfo.LoopPoint = LoopPoint;

            _audioAssetInfo.Summary = _summary;
        }

        public virtual void Reset()
        {

        }

        public virtual void SoftReset()
		{
            ResetMusicMeta(false, false);
            Summary = "None";
            OnValidate();
        }

		public void ResetMusicMeta(bool willOnValidate, bool willEnable)
		{
            _musicMeta.Reset();
            _musicMeta.IsEnabled = willEnable;
            if (willOnValidate)
            {
                OnValidate();
            }

            SetDirtyInspector_Editor();
        }

        public void SetDirtyInspector_Editor()
        {
#if UNITY_EDITOR
            UnityEditor.EditorUtility.SetDirty(this);
#endif
        }
    }
}
