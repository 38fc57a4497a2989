/*
 * Navigates to the configured alternate view and then queues whichever reward flows apply after a
 * run. When the run gave rewards or experience and the player also levelled up, the run reward
 * flow is queued with a context whose OnDone queues the player reward flow, so the two run one
 * after the other. Otherwise only the flow that applies is queued.
 */
using UnityEngine;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
    // Used by UI's
    public class RunRewardFlowHelper : MonoBehaviour
    {
        [SerializeField] private RunRewardSystem _runRewardSystem;
        [SerializeField] private PlayerRewardSystem _playerRewardSystem;
        [SerializeField] private ViewConfig _alternateFlowTarget;

        public void GoToRewardFlowOrAlternateTargetView()
        {
            // Navigation happens first in every case, even when no flow is queued.
            _alternateFlowTarget.NavigateToHere();
            if (_runRewardSystem.HasRewardsOrExperienceGain)
            {
                if (_playerRewardSystem.DidLevelUp)
                {
                    SignalDoneContext ctx = new SignalDoneContext();
                    ctx.OnDone += () => { _playerRewardSystem.QueueRewardFlow(null); };
                    _runRewardSystem.QueueRewardFlow(ctx);
                }
                else
                {
                    _runRewardSystem.QueueRewardFlow(null);
                }

            }
            else if (_playerRewardSystem.DidLevelUp)
            {
                _playerRewardSystem.QueueRewardFlow(null);
            }
        }
    }
}
