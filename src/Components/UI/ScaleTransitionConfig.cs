/*
 * An editor-creatable asset that supplies scale-in and scale-out transitions. Each call builds a
 * fresh transition with the shared _time duration.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    [CreateAssetMenu(fileName = "New ScaleTransitionConfig", menuName = "NORLAFEN Tools/UI/TransitionConfigs/Create ScaleTransitionConfig",
        order = 5560)]
    public class ScaleTransitionConfig : ScriptedTransitionConfig
    {
        private const string Name = "ScaleTransitionConfig";

        public override Transition GetShowTransition()
        {
            return new ScaleShowTransition(_time);
        }

        public override Transition GetHideTransition()
        {
            return new ScaleHideTransition(_time);
        }
    }
}
