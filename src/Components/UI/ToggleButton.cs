using UnityEngine;

namespace NORLAFEN.Components.UI
{
    /// <summary>A Clickable that flips its ToggleState on each click, raises OnToggle, and shows its On or Off state.</summary>
    public class ToggleButton : Clickable
    {
        public const string OnStateName = "On";
        public const string OffStateName = "Off";

        public UnityEventBool OnToggle = new UnityEventBool();

        [SerializeField]
        private bool _toggleState;

        [Tooltip("Optional. Holds the states named On and Off.")]
        [SerializeField]
        private StateSwitcher _stateSwitcher;

        public bool ToggleState
        {
            get { return _toggleState; }
            set
            {
                _toggleState = value;
                UpdateVisuals();
            }
        }

        /// <summary>Shows the state the toggle starts in.</summary>
        public void Initialize()
        {
            UpdateVisuals();
        }

        protected override void Clicked()
        {
            ToggleState = !_toggleState;
            OnToggle.Invoke(_toggleState);
        }

        public override void UpdateVisuals()
        {
            if (_stateSwitcher != null)
            {
                _stateSwitcher.SwitchState(_toggleState ? OnStateName : OffStateName);
            }
        }
    }
}
