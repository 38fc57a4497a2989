/*
 * Starts the rainbow wipe system's slide-out when its state is entered.
 */
using NORLAFEN.Components.VisualStateMachine.Instance;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class RainbowWipeBehaviour : StateBehaviour
    {
        [SerializeField] private RainbowWipeSystem _rainbowWipeSystem;

        public override void StateEntry()
        {
            _rainbowWipeSystem.SlideOut();
        }
    }
}
