using NORLAFEN.Common;
using UnityEngine;
using UnityEngine.Audio;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Mutes music and sound effects through the mixer's volume parameters; the player's choice is kept in the
    /// player prefs.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/AudioSystem")]
    public class AudioSystem : ScriptableObjectSystem
    {
        private const float MutedVolume = -80f;
        private const float UnmutedVolume = 0f;

        [SerializeField] private AudioMixer _mixer;
        [SerializeField] private string _musicVolumeParameter = "MusicVolume";
        [SerializeField] private string _sfxVolumeParameter = "SFXVolume";

        public bool MusicMuted
        {
            get { return PlayerPrefs.GetInt(_musicVolumeParameter) == 1; }
            set { SetMuted(_musicVolumeParameter, value); }
        }

        public bool SFXMuted
        {
            get { return PlayerPrefs.GetInt(_sfxVolumeParameter) == 1; }
            set { SetMuted(_sfxVolumeParameter, value); }
        }

        /// <summary>Applies the saved choice to the mixer.</summary>
        public void Initialize()
        {
            MusicMuted = MusicMuted;
            SFXMuted = SFXMuted;
        }

        private void SetMuted(string parameter, bool muted)
        {
            PlayerPrefs.SetInt(parameter, muted ? 1 : 0);
            _mixer.SetFloat(parameter, muted ? MutedVolume : UnmutedVolume);
        }
    }
}
