/*
 * Sleeps until the main character comes within range, then sidesteps one lane at a time toward the
 * character's lane. In Waiting it lets _delay seconds pass off-lane, then raycasts sideways for a
 * wall and downward at the next lane for ground. A failed check stores that lane in _blockedLane,
 * which is skipped while it stays the next lane and is cleared only by a successful move or a
 * respawn. MovingToLane interpolates x over _moveDuration and then returns to Waiting.
 */
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Venus
{
	public class MoveToBlockCharacterEntity : MonoBehaviour
	{
		private enum State
		{
			Sleeping,
			Waiting,
			MovingToLane
		}

		public UnityEvent OnWokenUp;
		public UnityEvent OnStartedMoving;
		public UnityEvent OnFinishedMoving;

		[SerializeField] private EntityController _entity = null;
		[SerializeField] private MainCharacterSystem _mainCharacter = null;
		[SerializeField] private float _delay = 0.5f;
		[SerializeField] private float _moveDuration = 10f;
		[SerializeField] private float _wakupDistanceInCells = 24f;

		private State _state = State.Sleeping;
		private int _targetLane;
		private int _sourceLane;
		private float _moveTimer;
		private int _blockedLane;
		private float _timeSinceMatchingLane;

		void Awake()
		{
			_entity.OnSpawned.AddListener(Entity_OnSpawned);
		}

		private void Entity_OnSpawned(EntityController entity)
		{
			_state = State.Sleeping;
			_timeSinceMatchingLane = 0f;
			_blockedLane = int.MinValue;
		}

		void Update()
		{
			int myLane = WorldConstants.GetLanePosition(this.transform.position.x);
			int targetLane = WorldConstants.GetLanePosition(_mainCharacter.MainCharacter.Motor.WorldBodyCenterPosition.x);

			if (_state == State.Sleeping)
			{
				// Positive while the entity is ahead on z. With the default 24, it wakes when it
				// is less than 72 units ahead, including when it is already behind.
				float distanceToTarget = this.transform.position.z - _mainCharacter.MainCharacter.Motor.WorldBodyCenterPosition.z;
				if (distanceToTarget < _wakupDistanceInCells * 3f)
				{
					_state = State.Waiting;
					OnWokenUp.Invoke();
				}
			}
			else if (_state == State.Waiting)
			{
				if (myLane == targetLane)
				{
					_timeSinceMatchingLane = 0f;
				}
				else
				{
					_timeSinceMatchingLane += Time.deltaTime;
					// Moves one lane per step. For example, myLane -1 and targetLane 1 give
					// direction 1 and nextLane 0.
					int direction = Mathf.Clamp(targetLane - myLane, -1, 1);
					int nextLane = myLane + direction;

					if (_timeSinceMatchingLane > _delay && _blockedLane != nextLane)
					{
						Vector3 origin = this.transform.position + new Vector3(0f, 1f, 0f);
						Vector3 targetOrigin = this.transform.position + new Vector3(direction * 3f, 1f, 0f);

						// Layer mask -1 tests every layer. A hit within 3 units sideways at 1 unit
						// height blocks the lane.
						if (Physics.Raycast(origin, new Vector3(direction, 0f, 0f), 3f, -1))
						{
							// Wall, main character blocked
							_blockedLane = nextLane;
						}
						else if (!Physics.Raycast(targetOrigin, new Vector3(0f, -1f, 0f), 3f, -1))
						{
							// No ground within 3 units below the next lane's spot.
							_blockedLane = nextLane;
						}
						else
						{
							_blockedLane = int.MinValue;
							_state = State.MovingToLane;
							_moveTimer = 0f;
							_sourceLane = myLane;
							_targetLane = nextLane;
							OnStartedMoving.Invoke();
						}
					}
				}
			}
			else if (_state == State.MovingToLane)
			{
				_moveTimer += Time.deltaTime;
				Vector3 position = this.transform.position;
				Vector3 sourcePos = position;
				// Lane x is the lane index times 3. Only x is interpolated, and y and z keep the
				// current position.
				sourcePos.x = 3f * _sourceLane;
				Vector3 targetPos = position;
				targetPos.x = 3f * _targetLane;
				// On the last frame the ratio passes 1, and Vector3.Lerp clamps it, so the entity
				// lands exactly on the target lane.
				_entity.WorldPosition = Vector3.Lerp(sourcePos, targetPos, _moveTimer / _moveDuration);

				if (_moveTimer > _moveDuration)
				{
					_state = State.Waiting;
					_timeSinceMatchingLane = 0f;
					OnFinishedMoving.Invoke();
				}
			}
		}
	}
}
