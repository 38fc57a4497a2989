using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.UI
{
    /// <summary>The game's button: a Clickable that raises OnClick, and shows its Normal or Pressed state.</summary>
    public class NORLAFENButton : Clickable
    {
        public const string NormalStateName = "Normal";
        public const string PressedStateName = "Pressed";

        public UnityEvent OnClick = new UnityEvent();

        [Tooltip("Optional. Holds the states named Normal and Pressed.")]
        [SerializeField]
        private StateSwitcher _stateSwitcher;

        protected override void Clicked()
        {
            OnClick.Invoke();
        }

        public override void UpdateVisuals()
        {
            if (_stateSwitcher != null)
            {
                _stateSwitcher.SwitchState(_isPressed ? PressedStateName : NormalStateName);
            }
        }
    }
}
