/*
 * Manages looping music and ambience plus one-shot stingers, switching between a menu soundscape
 * and an in-game one chosen by the current level. Awake creates a playable for every asset on its
 * location, then starts the menu soundscape with a five-second fade. Volume changes are made by
 * transitioning audio mixer snapshots over a duration in seconds, while the in-game switch also
 * stops and starts the looping playables.
 */
using UnityEngine;
using NORLAFEN.Components.Audio;
using DG.Tweening;
using NORLAFEN.Common;
using UnityEngine.Audio;

namespace NORLAFEN.Venus
{
    public class LoopingAudioHandler : MonoBehaviour
    {
        [SerializeField] private MapSystem _mapSystem = null;
        /// <summary>
        /// Checked by PlayPitySpinnerStinger; the stinger only plays while this is false.
        /// </summary>
        [SerializeField] private BoolVariable _star1Completed = null;

        [Header("Looping Music Assets")]
        [SerializeField] private AudioAsset _vanillaMusicAudioAsset = null;
        [SerializeField] private AudioAsset _bonusMusicAudioeAsset = null;
        [SerializeField] private AudioAsset _endlessMusicAudioAsset = null;
        [SerializeField] private AudioAsset _menuMusicAudioAsset = null;

        [Header("Looping Ambience Assets")]
        [SerializeField] private AudioAsset _vanillaAmbienceAudioAsset = null;
        [SerializeField] private AudioAsset _bonusAmbienceAudioAsset = null;
        [SerializeField] private AudioAsset _endlessAmbienceAudioAsset = null;
        [SerializeField] private AudioAsset _menuAmbienceAudioAsset = null;


        [Header("Stinger Audio Assets")]
        [SerializeField] private AudioSampleAsset _characterDiedStinger = null;
        [SerializeField] private AudioSampleAsset _characterRevivedStinger = null;
        [SerializeField] private AudioSampleAsset _runFailedStinger = null;
        [SerializeField] private AudioSampleAsset _runSucceededStinger = null;

        [Header("Audio Locations")]
        [SerializeField] private AudioLocation _ingameMusicLocation = null;
        [SerializeField] private AudioLocation _menuMusicLocation = null;
        [SerializeField] private AudioLocation _ingameAmbienceLocation = null;
        [SerializeField] private AudioLocation _menuAmbienceLocation = null;
        [SerializeField] private AudioLocation _stingerLocation = null;

        [Header("Audio Snap Shots")]
        [SerializeField] private AudioMixerSnapshot _ingameMusicNormalSnapShot = null;
        [SerializeField] private AudioMixerSnapshot _ingameMusicOffSnapShot = null;
        [SerializeField] private AudioMixerSnapshot _ingameMusicLowSnapShot = null;
        [SerializeField] private AudioMixerSnapshot _ingameAmbienceOnSnapShot = null;
        [SerializeField] private AudioMixerSnapshot _ingameAmbienceOffSnapShot = null;

        [SerializeField] private AudioMixerSnapshot _muteMusicSnapshot = null;
        [SerializeField] private AudioMixerSnapshot _unmuteMusicSnapshot = null;
        [SerializeField] private AudioMixerSnapshot _muteSFXSnapshot = null;
        [SerializeField] private AudioMixerSnapshot _unmuteSFXSnapshot = null;

        /// <summary>
        /// Playables are created once in Awake and reused for the object's lifetime; none is
        /// recreated later.
        /// </summary>
        AudioPlayable _vanillaMusicAudioPlayable = null;
        AudioPlayable _bonusMusicAudioPlayable = null;
        AudioPlayable _endlessMusicAudioPlayable = null;
        AudioPlayable _menuMusicAudioPlayable = null;
        AudioPlayable _vanillaAmbienceAudioPlayable = null;
        AudioPlayable _bonusAmbienceAudioPlayable = null;
        AudioPlayable _endlessAmbienceAudioPlayable = null; 
        AudioPlayable _menuAmbienceAudioPlayable = null;
        AudioPlayable _runFailedStingerPlayable = null;
        AudioPlayable _runSucceededStingerPlayable = null;
        AudioPlayable _characterDiedStingerPlayable = null;
        AudioPlayable _characterRevivedStingerPlayable = null;
        

        #region MonoBehaviour

        private void Awake()
        {
            _vanillaMusicAudioPlayable = _ingameMusicLocation.CreateNewAudioPlayable(_vanillaMusicAudioAsset);
            _bonusMusicAudioPlayable = _ingameMusicLocation.CreateNewAudioPlayable(_bonusMusicAudioeAsset);
            _endlessMusicAudioPlayable = _ingameMusicLocation.CreateNewAudioPlayable(_endlessMusicAudioAsset);  
            _menuMusicAudioPlayable = _menuMusicLocation.CreateNewAudioPlayable(_menuMusicAudioAsset);
            _vanillaAmbienceAudioPlayable = _ingameAmbienceLocation.CreateNewAudioPlayable(_vanillaAmbienceAudioAsset);
            _bonusAmbienceAudioPlayable = _ingameAmbienceLocation.CreateNewAudioPlayable(_bonusAmbienceAudioAsset);
            _endlessAmbienceAudioPlayable = _ingameAmbienceLocation.CreateNewAudioPlayable(_endlessAmbienceAudioAsset);  
            _menuAmbienceAudioPlayable = _menuAmbienceLocation.CreateNewAudioPlayable(_menuAmbienceAudioAsset);
            _runFailedStingerPlayable = _stingerLocation.CreateNewAudioPlayable(_runFailedStinger);
            _runSucceededStingerPlayable = _stingerLocation.CreateNewAudioPlayable(_runSucceededStinger);
            _characterDiedStingerPlayable = _stingerLocation.CreateNewAudioPlayable(_characterDiedStinger);
            _characterRevivedStingerPlayable = _stingerLocation.CreateNewAudioPlayable(_characterRevivedStinger);
            // Starts menu music and ambience right away; five is the snapshot fade time in
            // seconds.
            TransitionToMenuSoundscape(5f);
        } 

        #endregion


        #region Updaters

        /// <summary>
        /// Mute and unmute each fade to their own snapshot over duration seconds; they do not stop
        /// or start any playable.
        /// </summary>
        public void MuteMusic(float duration)
        {
            _muteMusicSnapshot.TransitionTo(duration);
        }

        public void UnmuteMusic(float duration)
        {
            _unmuteMusicSnapshot.TransitionTo(duration);
        }

        public void MuteSFX(float duration)
        {
            _muteSFXSnapshot.TransitionTo(duration);
        }

        public void UnmuteSFX(float duration)
        {
            _unmuteSFXSnapshot.TransitionTo(duration);
        }

        /// <summary>
        /// All in-game loops are stopped first so only one music and one ambience loop run after
        /// the switch, and a repeat call restarts from the current level's tracks.
        /// </summary>
        public void TransitionToIngameSoundscape(float duration)
        {
            _vanillaMusicAudioPlayable.Stop();
            _bonusMusicAudioPlayable.Stop();
            _endlessMusicAudioPlayable.Stop();
            _vanillaAmbienceAudioPlayable.Stop();
            _bonusAmbienceAudioPlayable.Stop();
            _endlessAmbienceAudioPlayable.Stop();

            // Endless is checked first, so an endless level gets the endless tracks whatever its
            // level type; a level that is neither endless, Bonus nor Normal starts no in-game
            // loop, yet menu audio is still stopped below.
            if (_mapSystem.CurrentLevelConfig.IsEndless)
            {
                _endlessMusicAudioPlayable.Play();
                _endlessAmbienceAudioPlayable.Play();
            }
            else if (_mapSystem.CurrentLevelInfo.LevelType == LevelType.Bonus)
            {
                _bonusMusicAudioPlayable.Play();
                _bonusAmbienceAudioPlayable.Play();
            }
            else if (_mapSystem.CurrentLevelInfo.LevelType == LevelType.Normal)
            {
                _vanillaMusicAudioPlayable.Play();
                _vanillaAmbienceAudioPlayable.Play();
            }
            
            _menuMusicAudioPlayable.Stop();
            _menuAmbienceAudioPlayable.Stop();
            // These fades restore normal music and ambience levels that the menu soundscape or
            // ducking may have lowered.
            _ingameMusicNormalSnapShot.TransitionTo(duration);
            _ingameAmbienceOnSnapShot.TransitionTo(duration);
        }

        /// <summary>
        /// In-game loops are not stopped here; only the off snapshots are faded to, so those
        /// playables keep running under them. Menu playables are started without being stopped
        /// first.
        /// </summary>
        public void TransitionToMenuSoundscape(float duration)
        {
            _menuMusicAudioPlayable.Play();
            _ingameMusicOffSnapShot.TransitionTo(duration);
            _menuAmbienceAudioPlayable.Play();
            _ingameAmbienceOffSnapShot.TransitionTo(duration);
        }

        public void TurnDownMusic(float duration)
        {
            // Ducks in-game music; TurnUpMusic or TransitionToIngameSoundscape restore the normal
            // snapshot.
            _ingameMusicLowSnapShot.TransitionTo(duration);
        }

        public void TurnUpMusic(float duration) 
        {
            _ingameMusicNormalSnapShot.TransitionTo(duration);
        }

        /// <summary>
        /// Plays the run-failed stinger, not a separate sound, and only while the first star is not
        /// completed; music is ducked over 0.1 seconds and stays ducked until a later call restores
        /// it.
        /// </summary>
        public void PlayPitySpinnerStinger()
        {
            if (!_star1Completed.Value)
            {
                TurnDownMusic(0.1f);
                _runFailedStingerPlayable.Play();
            }
        }

        public void PlayRunSucceededStinger()
        {
            // Stingers play without changing any snapshot.
            _runSucceededStingerPlayable.Play();
        }

        public void PlayCharacterDiedStinger()
        {
            _characterDiedStingerPlayable.Play();
        }

        public void PlayCharacterRevivedStinger()
        {
            _characterRevivedStingerPlayable.Play();
        }
        
        #endregion
    }
}
