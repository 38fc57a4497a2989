/*
 * On entering, queues the post-run reward screens from whichever reward systems have something to
 * show. When there are run rewards and the player also levelled up, the level-up flow is started
 * from the run reward flow's done callback, so it follows that flow. Either flow on its own is
 * queued directly, and with neither nothing is queued.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.VisualStateMachine.Instance;

using UnityEngine;

namespace NORLAFEN.Venus
{
    public class RunStateShowRewards : StateBehaviour
    {
        [SerializeField]
        private RunRewardSystem _runRewardsSystem;
        
        [SerializeField]
        private PlayerRewardSystem _playerRewardSystem;

        public override void StateEntry()
        {
            base.StateEntry();

            Debug.Log("Run State - Show Rewards");

            // Queue reward + level up flow
            if (_runRewardsSystem.HasRewardsOrExperienceGain)
            {
                if (_playerRewardSystem.DidLevelUp)
                {
                    SignalDoneContext signalDoneContext = new SignalDoneContext();
                    // The level-up flow is queued only once the run reward flow signals done.
                    signalDoneContext.OnDone += () =>
                    {
                        _playerRewardSystem.QueueRewardFlow(null);
                    };

                    _runRewardsSystem.QueueRewardFlow(signalDoneContext);
                }
                else
                {
                    // Pass the rewards only 
                    _runRewardsSystem.QueueRewardFlow(null);
                }
            }
            else if (_playerRewardSystem.DidLevelUp)
            {
                // Pass the levelUp reward only
                _playerRewardSystem.QueueRewardFlow(null);
            }

        }
    }
}
