/*
 * An editor-creatable asset that builds Animator-driven transitions. The show transition gets the
 * trigger string held by one trigger asset, and the hide transition gets the string held by
 * another. The trigger names live in those separate assets rather than as plain strings here.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    [CreateAssetMenu(fileName = "New AnimatorTransitionConfig", menuName = "NORLAFEN Tools/UI/TransitionConfigs/Create AnimatorTransitionConfig",
        order = 5560)]
    public class AnimatorTransitionConfig : TransitionConfig
    {
        private const string Name = "AnimatorTransitionConfig";

        [Tooltip("Define which trigger to use, the trigger should match one handled by the animator")]
        [SerializeField]
        private AnimatorTransitionTrigger _inTrigger;

        [Tooltip("Define which trigger to use, the trigger should match one handled by the animator")]
        [SerializeField]
        private AnimatorTransitionTrigger _outTrigger;

        public override Transition GetShowTransition()
        {
            // A new transition object is returned on each call, so every show gets its own pair
            // list and its own event subscriptions.
            return new AnimateInTransition(_inTrigger.Trigger);
        }

        public override Transition GetHideTransition()
        {
            // The hide transition reads its trigger from the out asset, independent of the in
            // asset.
            return new AnimateOutTransition(_outTrigger.Trigger);
        }
    }
}
