/*
 * Plays UI sounds from one shared asset, creating its scene objects lazily. Initialize
 * instantiates a handler prefab, takes its audio location and builds one playable per configured
 * sound on it. Every play method calls Initialize first, so callers need not set it up, and then
 * plays exactly one of those playables.
 */
using NORLAFEN.Components.Audio;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/Systems/UIAudioSystem")]
    public class UIAudioSystem : NORLAFEN.Common.ScriptableObjectSystem
    {
        private AudioLocation _audioLocation = null;

        [SerializeField] private UIAudioHandler _UIAudioHandlerPrefab = null;
        private UIAudioHandler _UIAudioHandler = null;

        [SerializeField] private AudioAsset _normalClick = null;
        [SerializeField] private AudioAsset _lockedClick = null;
        [SerializeField] private AudioAsset _closeClick = null;
        [SerializeField] private AudioAsset _greenClick = null;
        [SerializeField] private AudioAsset _redClick = null;
        [SerializeField] private AudioAsset _powerUpClick = null;
        [SerializeField] private AudioAsset _powerUpFinished = null;
        [SerializeField] private AudioAsset _powerUpReady = null;
        [SerializeField] private AudioAsset _pitySpinner = null;

        private AudioPlayable _normalClickPlayable = null;
        private AudioPlayable _lockedClickPlayable = null;
        private AudioPlayable _closeClickPlayable = null;
        private AudioPlayable _greenClickPlayable = null;
        private AudioPlayable _redClickPlayable = null;
        private AudioPlayable _powerUplickPlayable = null;
        private AudioPlayable _powerUpFinsihedPlayable = null;
        private AudioPlayable _powerUpReadyPlayable = null;
        private AudioPlayable _pityspinnerPlayable = null;

        public void Initialize() 
        {
            // Repeat calls do nothing while the handler exists; Unity's overloaded == also treats
            // a destroyed handler as null, so a new handler and fresh playables are made after the
            // old one is destroyed.
            if (_UIAudioHandler == null) 
            {
                _UIAudioHandler =
                Instantiate(_UIAudioHandlerPrefab, Vector3.zero, Quaternion.identity);

                // The location must be set before SetupAudioPlayables, which creates every
                // playable on it.
                _audioLocation = _UIAudioHandler.AudioLocation;
                SetupAudioPlayables();
            }
        }

        /// <summary>
        /// Runs only from Initialize, once per handler instance; playables tied to a previous
        /// handler are replaced by these assignments.
        /// </summary>
        private void SetupAudioPlayables()
        {
            _normalClickPlayable = _audioLocation.CreateNewAudioPlayable(_normalClick);
            _lockedClickPlayable = _audioLocation.CreateNewAudioPlayable(_lockedClick);
            _closeClickPlayable = _audioLocation.CreateNewAudioPlayable(_closeClick);
            _greenClickPlayable = _audioLocation.CreateNewAudioPlayable(_greenClick);
            _redClickPlayable = _audioLocation.CreateNewAudioPlayable(_redClick);
            _powerUplickPlayable = _audioLocation.CreateNewAudioPlayable(_powerUpClick);
            _powerUpFinsihedPlayable = _audioLocation.CreateNewAudioPlayable(_powerUpFinished);
            _powerUpReadyPlayable = _audioLocation.CreateNewAudioPlayable(_powerUpReady);
            _pityspinnerPlayable = _audioLocation.CreateNewAudioPlayable(_pitySpinner);
        }

        //----------------------------------------------------------------------------

        public void PlayNormalClick()
        {
            // Initialize is called on every play so a click before any explicit setup still finds
            // its playable.
            Initialize();
            _normalClickPlayable.Play();
        }

        public void PlayLockedClick()
        {
            Initialize();
            _lockedClickPlayable.Play();
        }

        public void PlayCloseClick()
        {
            Initialize();
            _closeClickPlayable.Play();
        }

        public void PlayGreenClick()
        {
            Initialize();
            _greenClickPlayable.Play();
        }

        public void PlayRedClick()
        {
            Initialize();
            _redClickPlayable.Play();
        }

        public void PlayPowerUpClick()
        {
            Initialize();
            _powerUplickPlayable.Play();
        }

        /// <summary>
        /// Power-up finished and ready have no button type in ButtonAudio; only direct calls to
        /// these methods play them.
        /// </summary>
        public void PlayPowerUpFinished()
        {
            Initialize();
            _powerUpFinsihedPlayable.Play();
        }

        public void PlayPowerUpReady()
        {
            Initialize();
            _powerUpReadyPlayable.Play();
        }

        public void PlayPitySpinner()
        {
            Initialize();
            _pityspinnerPlayable.Play();
        }
    }
}
