/*
 * Cycles through its child objects, showing one at a time and switching every _interval seconds.
 * With a CharacterTrigger assigned, it waits for the character to enter before cycling and then
 * restarts from the first child. Without one, it starts as soon as it is enabled.
 */
using UnityEngine;
using NORLAFEN.RunnerCore.Character;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class SequenceActivator : MonoBehaviour
	{
		[Tooltip("Interval between activations in seconds")]
		[SerializeField]
		private float _interval = 1;

		[SerializeField]
		CharacterTrigger _triggerOrNull = null;

		[SerializeField]
		bool _hideAllByDefault = false;

		private float _timer = 0;

		private bool _running = false;

		private int _activeIndex = -1;

		private void Awake()
		{
			if(_triggerOrNull != null)
			{
				_triggerOrNull.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
			}
		}

		void OnEnable()
		{
			_timer = 0;
			_running = _triggerOrNull == null;
			_activeIndex = -1;

			// make sure to disable this script if we have no children
			if(transform.childCount == 0)
			{
				// Update takes the step count modulo childCount, which would divide by zero with
				// no children.
				enabled = false;
			}

			if(_hideAllByDefault)
			{
				for (int idx = 0; idx < transform.childCount; ++idx)
				{
					transform.GetChild(idx).gameObject.SetActive(false);
				}
			}
		}

		void OnDisable()
		{
			_running = false;
		}

		void Update()
		{
			if(_running)
			{
				// _timer counts elapsed intervals: with _interval 0.5 and 3 children, after 2.6 s
				// it is 5.2, which selects child 5 % 3 = 2.
				_timer += Time.deltaTime / _interval;
				var next = Mathf.FloorToInt(_timer) % transform.childCount;

				// only switch if we changed
				if(_activeIndex != next)
				{
					for (int idx = 0; idx < transform.childCount; ++idx)
					{
						transform.GetChild(idx).gameObject.SetActive(idx == next);
					}

					_activeIndex = next;
				}
			}
		}

		void Trigger_OnCharacterEnter(CharacterMotor motor)
		{
			_running = true;
			_timer = 0.0f;
		}
	}
}
