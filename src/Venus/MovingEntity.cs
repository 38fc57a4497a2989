/*
 * Moves a spawned entity from waypoint to waypoint. On spawn it takes the spawn config, either one
 * set through SetupSpawnConfig or the default, and copies the waypoint positions. It then starts
 * moving at once or waits for a trigger's character-enter event. DoJumpRoutine moves between
 * successive waypoints over _jumpDuration, along a jump arc or a straight line, and waits
 * _jumpDelay after each move. It either ping-pongs or stops at the end, and it ends once the
 * entity is no longer Spawned. An optional end marker sits at the last waypoint, is detached while
 * the entity is spawned, and scales over the whole path time. Despawn clears the config, so the
 * next spawn falls back to the default unless a config is set again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class MovingEntity : MonoBehaviour
    {
        /// <summary>
        /// Lifts the end marker slightly above the last waypoint.
        /// </summary>
        static readonly Vector3 kTargetSpawnOffset = new Vector3(0, 0.05f, 0);

        /// <summary>
        /// Per-spawn movement settings. MovingEntitySpawnConfig fills one and passes it in before
        /// spawning.
        /// </summary>
        [Serializable]
        public class SpawnConfig
        {
            public Transform[] Waypoints = new Transform[0];
            /// <summary>
            /// Must index a valid waypoint, because DoJumpRoutine reads _waypoints at this index.
            /// </summary>
            public int StartWaypointIndex;
            public bool ReverseMoveDirection;
            public bool SpawnHidden;
            public bool PingPongWaypoints = true;
            /// <summary>
            /// When null, movement starts at spawn. Otherwise it waits for the trigger.
            /// </summary>
            public TriggerBase TriggerOrNull;
        }

        [SerializeField] private SpawnConfig _defaultSpawnConfig;

        [Header("Move settings")]
        [SerializeField] private float _jumpDelay = 0.5f;
        [SerializeField] private float _jumpDuration = 0.5f;
        /// <summary>
        /// Passed to JumpUtils.EvaluateJump as the vertical acceleration of each hop.
        /// </summary>
        [SerializeField] private float _jumpGravity = -40f;
        [SerializeField] private bool _jump = true;
        /// <summary>
        /// When set and there are no waypoints, a default three-point path along x is built around
        /// the entity.
        /// </summary>
        [SerializeField] private bool _moveByDefault = true;

        [Header("References")]
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _modelOrNull;
        [SerializeField] private EntityGraphicsController _entityGraphics;

        [Header("End Position Placer")]
        [SerializeField] private Transform _endPositionPlacerOrNull;
        [SerializeField] private float _endPositionPlacerStartScale = 1;
        [SerializeField] private float _endPositionPlacerEndScale = 1;

        private EntityController _entity;
        private List<Vector3> _waypoints = new List<Vector3>();
        private int _waypointIndex;
        /// <summary>
        /// The step through the waypoint list, +1 or -1.
        /// </summary>
        private int _direction;
        private SpawnConfig _spawnConfig;

        void Awake()
        {
            _entity = GetComponent<EntityController>();
            // Registered once, so the spawn and despawn handling runs again for every spawn of
            // this object.
            _entity.OnSpawned.AddListener(Entity_OnSpawned);
            _entity.OnDespawned.AddListener(Entity_OnDespawned);
        }

        private void Trigger_OnCharacterEnter(CharacterMotor motor)
        {
            // Trigger entries are ignored unless the entity is currently spawned.
            if (_entity.SpawnState != EntityController.SpawnStateType.Spawned)
            {
                return;
            }

            StartJumping();
        }

        private void Entity_OnSpawned(EntityController entity)
        {
            // A config set through SetupSpawnConfig before the spawn is kept. Otherwise the
            // serialized default is used.
            if (_spawnConfig == null)
            {
                _spawnConfig = _defaultSpawnConfig;
            }

            // A graphics controller, when present, overrides the serialized animator and model
            // references.
            if (_entityGraphics != null)
            {
                _animator = _entityGraphics.ModelAnimator;
                _modelOrNull = _entityGraphics.Model;
            }

            if (_endPositionPlacerOrNull != null)
            {
                var hasWaypoints = _spawnConfig.Waypoints.Length > 0;
                // The marker is shown only for one-way paths that have waypoints, and is hidden
                // for ping-pong paths.
                _endPositionPlacerOrNull.gameObject.SetActive(_spawnConfig.PingPongWaypoints ? false : hasWaypoints);
                if (hasWaypoints)
                {
                    _endPositionPlacerOrNull.transform.position =
                        _spawnConfig.Waypoints[_spawnConfig.Waypoints.Length - 1].position + kTargetSpawnOffset;
                    _endPositionPlacerOrNull.localScale = Vector3.one * _endPositionPlacerStartScale;
                }
            }

            _waypoints.Clear();
            foreach (var point in _spawnConfig.Waypoints)
            {
                _waypoints.Add(point.position);
            }
            _waypointIndex = _spawnConfig.StartWaypointIndex;

            if (_spawnConfig.TriggerOrNull == null)
            {
                StartJumping();
            }
            else
            {
                // A hidden spawn needs a model reference. StartJumping reactivates the model when
                // the trigger fires.
                if (_spawnConfig.SpawnHidden)
                {
                    if (_modelOrNull != null)
                    {
                        _modelOrNull.SetActive(false);
                    }
                    else
                    {
                        Debug.LogError("Attempting to spawn " + name +
                            " as hidden, but entity does not have a model reference set", this);
                    }
                }
                else if (_modelOrNull == null || _modelOrNull.activeInHierarchy)
                {
                    // A visible entity waiting for its trigger plays the idle, not-moving
                    // animation.
                    Anim_SetMoving(false);
                }

                _spawnConfig.TriggerOrNull.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
            }

            if (_endPositionPlacerOrNull != null)
            {
                // Detached so the marker stays fixed in the world while the entity moves. Despawn
                // reparents it.
                _endPositionPlacerOrNull.SetParent(null, true);
            }
        }

        private void Entity_OnDespawned(EntityController entity)
        {
            _waypoints.Clear();

            if (_spawnConfig.TriggerOrNull != null)
            {
                _spawnConfig.TriggerOrNull.OnCharacterEnter.RemoveListener(Trigger_OnCharacterEnter);
            }
            // Cleared so a later spawn does not reuse this config unless it is set again.
            _spawnConfig = null;

            if (_endPositionPlacerOrNull != null)
            {
                _endPositionPlacerOrNull.SetParent(transform, true);
            }
        }

        private void StartJumping()
        {
            if (_modelOrNull != null)
            {
                _modelOrNull.SetActive(true);
            }

            _waypointIndex = _spawnConfig.StartWaypointIndex;
            _direction = _spawnConfig.ReverseMoveDirection ? -1 : 1;

            // For example, an entity at x = 10 gets waypoints at x = 7, 10 and 13 with the same y
            // and z. It starts at index 1, its own position, and StartWaypointIndex is ignored.
            if (_moveByDefault && _waypoints.Count == 0)
            {
                var p = _entity.WorldPosition;
                p.x -= 3;
                _waypoints.Add(p);
                p.x += 3;
                _waypoints.Add(p);
                p.x += 3;
                _waypoints.Add(p);
                _waypointIndex = 1;
            }

            // With no waypoints and _moveByDefault off, the entity never moves.
            if (_waypoints.Count > 0)
            {
                StartCoroutine(DoJumpRoutine());

                // activeSelf reflects the one-way choice made at spawn, so the marker animates
                // only on one-way paths.
                if (_endPositionPlacerOrNull != null && _endPositionPlacerOrNull.gameObject.activeSelf)
                {
                    StartCoroutine(DoEndPlacerAnimation());
                }
            }
        }

        private IEnumerator DoEndPlacerAnimation()
        {
            var timer = 0f;
            // Counts N - 1 moves and N - 2 pauses. For example, 4 waypoints with 0.5 s moves and
            // 0.5 s delays give 1.5 + 1.0 = 2.5 s. With one waypoint the duration is 0, and the
            // final scale is set at once.
            var duration = (_waypoints.Count - 1) * _jumpDuration + Mathf.Max(0, _waypoints.Count - 2) * _jumpDelay;

            while (timer < duration)
            {
                timer += Time.deltaTime;
                _endPositionPlacerOrNull.localScale = Vector3.one * Mathf.Lerp(_endPositionPlacerStartScale,
                   _endPositionPlacerEndScale, timer / duration);
                yield return null;
            }

            _endPositionPlacerOrNull.localScale = Vector3.one * _endPositionPlacerEndScale;
        }

        private IEnumerator DoJumpRoutine()
        {
            while (_entity.SpawnState == EntityController.SpawnStateType.Spawned)
            {
                // Ping-pong flips direction at either end before stepping. For example, with 3
                // waypoints, index 2 sets the direction to -1, so the next index is 1.
                if (_spawnConfig.PingPongWaypoints)
                {
                    if (_waypointIndex <= 0)
                    {
                        _direction = 1;
                    }
                    else if (_waypointIndex >= _waypoints.Count - 1)
                    {
                        _direction = -1;
                    }
                }
                else if (_waypointIndex + _direction == _waypoints.Count ||
                         _waypointIndex + _direction == -1)
                {
                    Anim_SetMoving(false);
                    yield break;
                }

                // After the checks above, the sum is always within range. The modulo changes it
                // only with a single waypoint, where 1 % 1 = 0 and the entity hops in place.
                var nextWaypointIndex = (_waypointIndex + _direction) % _waypoints.Count;

                var fromP = _waypoints[_waypointIndex];
                var toP = _waypoints[nextWaypointIndex];

                var moveDir = (toP - fromP).normalized;
                var animDir = 0;
                // 0.707 is about cos 45 degrees, so the left or right animation plays only when
                // the move is mostly along x. Otherwise the direction is 0.
                if (moveDir.x < -0.707f)
                {
                    animDir = -1;
                }
                else if (moveDir.x > 0.707f)
                {
                    animDir = 1;
                }
                Anim_SetMoveDirection(animDir);

                Anim_SetMoving(true);
                Anim_SetAcceleration(1);

                // Only the final move of a one-way path without jumping eases out.
                var isLastMove = nextWaypointIndex == _waypoints.Count - 1 && !_spawnConfig.PingPongWaypoints && !_jump;
                var isStopping = false;

                var t = 0f;
                while (t < _jumpDuration)
                {
                    var lerpT = t / _jumpDuration;
                    var p = new Vector3();
                    p.x = Mathf.Lerp(fromP.x, toP.x, lerpT);
                    p.z = Mathf.Lerp(fromP.z, toP.z, lerpT);

                    if (_jump)
                    {
                        // x and z move linearly while y follows the jump curve from the start
                        // height to the target height.
                        p.y = JumpUtils.EvaluateJump(fromP.y, toP.y, _jumpGravity, _jumpDuration, t);
                    }
                    else
                    {
                        p.y = Mathf.Lerp(fromP.y, toP.y, lerpT);
                    }

                    if (!isStopping)
                    {
                        // Braking starts once, at 75% of the last move.
                        if (isLastMove && lerpT > 0.75f)
                        {
                            isStopping = true;
                            Anim_SetAcceleration(-1);
                        }
                    }

                    _entity.WorldPosition = p;
                    // Time is added after placing the entity, so the first frame sits at the start
                    // point. The exact target is snapped after the loop.
                    t += Time.deltaTime;

                    yield return null;
                }

                _entity.WorldPosition = toP;
                _waypointIndex = nextWaypointIndex;

                // With no delay the moving animation stays on, so consecutive moves chain without
                // an idle blend.
                if (_jumpDelay > 0)
                {
                    Anim_SetMoving(false);
                }

                yield return new WaitForSeconds(_jumpDelay);
            }
        }

        /// <summary>
        /// The config takes effect only when the entity next spawns. The object is stored by
        /// reference, not copied.
        /// </summary>
        public void SetupSpawnConfig(SpawnConfig spawnConfig)
        {
            _spawnConfig = spawnConfig;
        }

        #region Animator

        private void Anim_SetMoving(bool value)
        {
            if (_animator != null)
            {
                // These parameter names must exist in the animator controller.
                _animator.SetBool("moving", value);
            }
        }

        private void Anim_SetMoveDirection(int direction)
        {
            if (_animator != null)
            {
                _animator.SetInteger("move_direction", direction);
            }
        }

        private void Anim_SetAcceleration(float value)
        {
            if (_animator != null)
            {
                _animator.SetFloat("acceleration", value);
            }
        }

        #endregion

    }
}
