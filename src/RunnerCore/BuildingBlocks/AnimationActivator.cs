/*
 * Fires a named Animator trigger whenever a character enters the optional CharacterTrigger. The
 * listener is attached once in Awake. The component disables itself on enable when its transform
 * has no children.
 */
using NORLAFEN.RunnerCore.Character;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class AnimationActivator : MonoBehaviour
	{
		[SerializeField] private CharacterTrigger _triggerOrNull;
		[SerializeField] private Animator _animator;
		[SerializeField] private string _triggerName;

		private void Awake()
		{
			if (_triggerOrNull != null)
			{
				_triggerOrNull.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
			}
		}

		private void OnEnable()
		{
			if (transform.childCount == 0)
			{
				enabled = false;
			}
		}

		private void Trigger_OnCharacterEnter(CharacterMotor motor)
		{
			_animator.SetTrigger(_triggerName); 
		}

	}
}
