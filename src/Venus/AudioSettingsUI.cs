/*
 * Binds one toggle button to either the music or the sound-effects mute flag of the audio system,
 * chosen by the serialized group. Each time the slice prepares to show, the toggle and the On/Off
 * label are set from the current flag and the toggle handler is attached. Preparing to hide
 * removes every toggle listener. Toggling writes the inverted state back, because the toggle reads
 * "on" while the group is not muted.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Venus
{
    public class AudioSettingsUI : MonoBehaviour
    {
        private enum MuteGroup
        {
            Music,
            SFX
        }

        [SerializeField]
        private Slice _slice = null;

        [Header("Systems")]
        [SerializeField]
        private AudioSystem _audioSystem = null;

        [Header("Controls")]
        [SerializeField]
        private ToggleButton _toggleButton = null;
        [SerializeField]
        private TextMeshProUGUI _infoLabel = null;
        [SerializeField]
        private MuteGroup _muteGroup = MuteGroup.Music;

        #region MonoBehaviour

        private void Awake()
        {
            // Runs once in Awake, before the show handler first sets ToggleState.
            _toggleButton.Initialize();
            
            // Wire up events
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnPrepareHide += Slice_OnPrepareHide;
		}
        
        #endregion

        #region Handlers

        private void Slice_OnPrepareShow()
        {
            // Display appropriate state
            switch (_muteGroup)
            {
                case MuteGroup.Music:
                    // Toggle on means audible, so a muted group shows the toggle off and the label
                    // "Off".
                    _toggleButton.ToggleState = !_audioSystem.MusicMuted;
                    _infoLabel.text = _audioSystem.MusicMuted ? "Off" : "On";
                    break;

                case MuteGroup.SFX:
                    _toggleButton.ToggleState = !_audioSystem.SFXMuted;
                    _infoLabel.text = _audioSystem.SFXMuted ? "Off" : "On";
                    break;

                default:
                    Debug.LogError("Unknown MuteGroup - unable to initialize properly", gameObject);
                break;
            }

            _toggleButton.OnToggle.AddListener(ToggleButton_Ontoggled);
        }

        private void Slice_OnPrepareHide()
        {
            // RemoveAllListeners drops every listener on this toggle, not just this handler.
            _toggleButton.OnToggle.RemoveAllListeners();
        }
		
        #endregion

        private void ToggleButton_Ontoggled(bool toggleState)
        {
            switch (_muteGroup)
            {
                case MuteGroup.Music:
                    _audioSystem.MusicMuted = !toggleState;
                    break;
                case MuteGroup.SFX:
                    _audioSystem.SFXMuted = !toggleState;
                    break;
                default:
                    Debug.LogError("Unknown MuteGroup - unable to mute/unmute properly", gameObject);
                    break;
            }

            // The label follows the toggle state directly, which matches the inverted mute flag
            // written above.
            _infoLabel.text = toggleState ? "On" : "Off";
        }
    }
}
