/*
 * Plays a UI click sound when the button on the same object is clicked, choosing the sound by a
 * type picked in the inspector. Awake subscribes to the button's click event, and the handler maps
 * each type to one play method on the shared UI audio system.
 */
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    [RequireComponent(typeof(NORLAFENButton))]
    public class ButtonAudio : MonoBehaviour
    {
        private enum ButtonType
        {
            Normal,
            Close,
            Locked,
            Green,
            Red,
            PowerUp,
            PitySpinner
        }

        [SerializeField] private ButtonType _buttonType = ButtonType.Normal;
        [SerializeField] private UIAudioSystem _UIAudioSystem = null;
        [SerializeField] private NORLAFENButton _button = null;

        //----------------------------------------------------------------------------

        private void Awake() 
        {
            // RequireComponent guarantees the button exists on the object but does not assign this
            // field; without it no click sound is wired up.
            if (_button == null)
            {
                Debug.LogError("Didn't find button, something is terrible!", gameObject);
                return;
            }

            _button.OnClick.AddListener(Button_OnClicked);
        }

        /// <summary>
        /// Called by the editor when the component is added or reset, filling the button reference
        /// from the same object.
        /// </summary>
        private void Reset() 
        {
            if (_button == null) 
            {
                _button = transform.GetComponent<NORLAFENButton>();
            }
        }

        //----------------------------------------------------------------------------

        private void Button_OnClicked()
        {
            // Each type maps to exactly one method; a new type needs a matching branch here, or
            // its clicks stay silent.
            if (_buttonType == ButtonType.Normal)
            {
                _UIAudioSystem.PlayNormalClick();
            }
            else if (_buttonType == ButtonType.Close)
            {
                _UIAudioSystem.PlayCloseClick();
            }
            else if (_buttonType == ButtonType.Locked)
            {
                _UIAudioSystem.PlayLockedClick();
            }
            else if (_buttonType == ButtonType.Green)
            {
                _UIAudioSystem.PlayGreenClick();
            }
            else if (_buttonType == ButtonType.Red)
            {
                _UIAudioSystem.PlayRedClick();
            }
            else if (_buttonType == ButtonType.PowerUp)
            {
                _UIAudioSystem.PlayPowerUpClick();
            }
            else if (_buttonType == ButtonType.PitySpinner)
            {
                _UIAudioSystem.PlayPitySpinner();
            }
        }
    }
}
