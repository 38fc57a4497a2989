/*
 * Editor-only keyboard cheats checked on each update of the play state. S adds 10000 score with no
 * color. F and T end the level through the end-of-level event, first setting the star-1 completed
 * flag to false or true.
 */
using NORLAFEN.Common;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class PlayStateDebugBehaviour : Components.VisualStateMachine.Instance.StateBehaviour
    {
        [SerializeField] private MainCharacterSystem _mainCharacterSystem;
        [SerializeField] private EventChannel _reachedEndOfLevelEvent;
        [SerializeField] private BoolVariable _star1CompletedBool;

        public override void StateUpdate()
        {
            base.StateUpdate();
            
            // Only allow play cheats in the editor
            if (!Application.isEditor)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.S))
            {
                _mainCharacterSystem.MainCharacter.Score.AddScore(10000, ColorType.None);
            }
            if (Input.GetKeyDown(KeyCode.F))
            {
                // The flag is set before raising, so any listener that reads it sees the new
                // value.
                _star1CompletedBool.Value = false;
                _reachedEndOfLevelEvent.Raise();
            }
            if (Input.GetKeyDown(KeyCode.T))
            {
                _star1CompletedBool.Value = true;
                _reachedEndOfLevelEvent.Raise();
            }
        }
    }
}
