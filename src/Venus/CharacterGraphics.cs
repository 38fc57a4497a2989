/*
 * Holds a character model's Animator and renderers as set in the Inspector, and switches that
 * Animator between a menu controller and a run controller.
 */
using UnityEngine;


namespace NORLAFEN.Venus
{
    public class CharacterGraphics : MonoBehaviour
    {
        [SerializeField]
        Animator _animator;

        [SerializeField]
        Renderer[] _renderers;

        [SerializeField]
        RuntimeAnimatorController _menuAnimatorController;

        [SerializeField]
        RuntimeAnimatorController _runAnimatorController;

        public Animator Animator { get { return _animator; } }

        public Renderer[] Renderers { get { return _renderers; } }

        /// <summary>
        /// Assigning runtimeAnimatorController replaces the whole state machine the Animator runs,
        /// so triggers and parameters then refer to the newly assigned controller.
        /// </summary>
        public void UseMenuAnimations()
        {
            _animator.runtimeAnimatorController = _menuAnimatorController;
        }

        public void UseRunAnimations()
        {
            _animator.runtimeAnimatorController = _runAnimatorController;
        }
    }
}
