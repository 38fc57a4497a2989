/*
 * A base for code-driven transition configs that holds the duration in seconds passed on to the
 * transitions.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    public abstract class ScriptedTransitionConfig : TransitionConfig
    {
        [Tooltip("The time in seconds that this transition will take.")]
        [SerializeField]
        protected float _time;
    }
}
