/*
 * Arms one of two level-end character triggers from a shared bool: the fail trigger while the goal
 * is incomplete, and the success trigger once it is complete. Entering either trigger disables
 * both and raises the end-of-level event, so only the first entry counts until the triggers are
 * re-armed.
 */
using UnityEngine;
using NORLAFEN.RunnerCore.Entities;

namespace NORLAFEN.Venus
{
	[RequireComponent(typeof(EntityController))]
	public class FinalRainbowEntity : MonoBehaviour
	{
		[SerializeField] private RunnerCore.Character.CharacterTrigger _failTrigger = null;
		[SerializeField] private RunnerCore.Character.CharacterTrigger _successTrigger = null;
		[SerializeField] private Common.BoolVariable _levelGoalCompletedVar = null;
		[SerializeField] private Common.EventChannel _reachedEndOfLevelEvent = null;

		void Awake()
		{
			EntityController entity = GetComponent<EntityController>();
			entity.OnSpawned.AddListener(Entity_OnSpawned);
			_failTrigger.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
			_successTrigger.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
		}

		private void OnEnable()
		{
			// The variable listener exists only while this component is enabled. The trigger
			// listeners added in Awake stay for the object's lifetime.
			_levelGoalCompletedVar.OnChanged.AddListener(LevelGoalCompleted_OnChanged);
		}

		private void OnDisable()
		{
			_levelGoalCompletedVar.OnChanged.RemoveListener(LevelGoalCompleted_OnChanged);
		}

		private void Entity_OnSpawned(EntityController entity)
		{
			// Reapplies the current value on spawn, because changes made while the component was
			// disabled were not heard.
			LevelGoalCompleted_OnChanged(_levelGoalCompletedVar.Value);
		}

		private void LevelGoalCompleted_OnChanged(bool value)
		{
			if (value)
			{
				_failTrigger.DetectCollisions = false;
				_successTrigger.DetectCollisions = true;
			}
			else
			{
				_failTrigger.DetectCollisions = true;
				_successTrigger.DetectCollisions = false;
			}
		}

		private void Trigger_OnCharacterEnter(RunnerCore.Character.CharacterMotor motor)
		{
			// The triggers are re-armed by the next spawn or by the goal variable changing again.
			_failTrigger.DetectCollisions = false;
			_successTrigger.DetectCollisions = false;
			_reachedEndOfLevelEvent.Raise();
		}
	}
}
