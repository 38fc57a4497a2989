/*
 * An editor-creatable asset whose show and hide transitions switch targets on or off instantly,
 * with no duration. Each call returns a new transition object.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    [CreateAssetMenu(fileName = "New InstantTransitionConfig", menuName = "NORLAFEN Tools/UI/TransitionConfigs/Create InstantTransitionConfig",
        order = 5560)]
    public class InstantTransitionConfig : TransitionConfig
    {
        private const string Name = "InstantTransitionConfig";

        public override Transition GetShowTransition()
        {
            return new InstantShowTransition();
        }

        public override Transition GetHideTransition()
        {
            return new InstantHideTransition();
        }
    }
}
