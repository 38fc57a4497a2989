/*
 * An editor-creatable asset that builds slide transitions from the shared duration and one
 * direction setting. The direction is the entry side when showing and the exit side when hiding.
 * Each call returns a new transition, and the direction is also exposed read-only.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    [CreateAssetMenu(fileName = "New SlideTransitionConfig", menuName = "NORLAFEN Tools/UI/TransitionConfigs/Create SlideTransitionConfig", order = 5560)]
    public class SlideTransitionConfig : ScriptedTransitionConfig
    {
        private const string Name = "SlideTransitionConfig";

        [Tooltip("The direction of this animation. If transitioning in the selection defines where it comes from, and if transitioning out the selection defines where it moves towards.")]
        [SerializeField]
        private SlideDirection _slideDirection;

        public override Transition GetShowTransition()
        {
            // A new instance is returned each call, so the once-only OnDone flag starts false for
            // every show.
            return new SlideShowTransition(_time, _slideDirection);
        }

        public override Transition GetHideTransition()
        {
            return new SlideHideTransition(_time, _slideDirection);
        }

        public SlideDirection SlideDirection => _slideDirection;
    }
}
