/*
 * An editor-creatable asset that holds one trigger name string, exposed read-only through Trigger.
 * Transition configs can reference it.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    [CreateAssetMenu(fileName = "New AnimatorTransitionTrigger", menuName = "NORLAFEN Tools/UI/TransitionConfigs/Create AnimatorTransitionTrigger",
        order = 5560)]
    public class AnimatorTransitionTrigger : ScriptableObject
    {
        private const string Name = "AnimatorTransitionTrigger";
        
        [Tooltip("Define which trigger to use, the trigger should match one handled by the animator")]
        [SerializeField]
        private string _trigger;

        public string Trigger => _trigger;
    }
}
