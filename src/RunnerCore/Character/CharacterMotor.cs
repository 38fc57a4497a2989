using System;
using System.Collections.Generic;
using NORLAFEN.RunnerCore.BuildingBlocks;
using UnityEngine;

namespace NORLAFEN.RunnerCore.Character
{
    /// <summary>
    /// Moves the character through the level: each frame its current <see cref="MotorState"/> sets the velocity, the
    /// motor moves its capsule by it against the Environment colliders and hands the state what it ran into.
    /// The character's root is at its feet.
    /// </summary>
    [RequireComponent(typeof(CapsuleCollider), typeof(CharacterMotorEvents))]
    public class CharacterMotor : MonoBehaviour
    {
        private const float kSkin = 0.01f;
        private const float kWalkableNormalY = 0.5f;
        private const float kMaxStepUp = WorldConstants.CellHeight * 0.5f;
        private const float kStickToGroundDistance = 1f;

        [SerializeField] private CharacterMotorConfig _config;
        [SerializeField] private float _knockbackSpeed = 10f;

        public Vector3 Velocity;
        public Func<CharacterMotor, SwipeDir, bool> InputHandlerOverride;

        private CapsuleCollider _capsule;
        private CharacterMotorEvents _events;
        private float _normalHeight;
        private float _runStartZ;
        private Block _bottomBlock;
        private float _laneStartX;
        private float _laneTargetX;
        private float _laneChangeTimer;
        private float _laneChangeDuration;
        private bool _doubleJumped;
        private readonly List<object> _doubleJumpOwners = new List<object>();

        public CharacterMotorConfig Config { get => _config; set => _config = value; }
        public bool IsActive { get; set; }
        public bool CanAccelerateForward { get; set; } = true;
        public bool Grounded { get; private set; }
        public float CapsuleRadius => _capsule.radius;
        public Vector3 WorldPlacerPosition => transform.position;
        public Vector3 WorldBodyCenterPosition => transform.TransformPoint(_capsule.center);
        public float ForwardSpeedTarget => Mathf.Lerp(Config.InitialTargetSpeed, Config.FinalTargetSpeed, (transform.position.z - _runStartZ) / Config.TargetSpeedRampDistance);
        private bool IsChangingLane => _laneChangeTimer < _laneChangeDuration;

        public MotorState CurrentState { get; private set; }
        public RunningState StateRunning { get; private set; }
        public JumpingState StateJumping { get; private set; }
        public DeterministicJumpingState StateDeterministicJumping { get; private set; }
        public FallingState StateFalling { get; private set; }
        public DivingState StateDiving { get; private set; }
        public RollingState StateRolling { get; private set; }
        public TeleportingState StateTeleporting { get; private set; }
        public TreadmillingState StateTreadmilling { get; private set; }
        public WallClimpingState StateWallClimping { get; private set; }

        private void Awake()
        {
            _capsule = GetComponent<CapsuleCollider>();
            _events = GetComponent<CharacterMotorEvents>();
            _normalHeight = _capsule.height;
            SetNormalColliderHeight();
            StateRunning = GetComponent<RunningState>();
            StateJumping = GetComponent<JumpingState>();
            StateDeterministicJumping = GetComponent<DeterministicJumpingState>();
            StateFalling = GetComponent<FallingState>();
            StateDiving = GetComponent<DivingState>();
            StateRolling = GetComponent<RollingState>();
            StateTeleporting = GetComponent<TeleportingState>();
            StateTreadmilling = GetComponent<TreadmillingState>();
            StateWallClimping = GetComponent<WallClimpingState>();
        }

        #region Run Control
        //--------------------------------------------------------------------//

        public void ResetMotor()
        {
            IsActive = true;
            CanAccelerateForward = true;
            InputHandlerOverride = null;
            Velocity = Vector3.zero;
            _runStartZ = transform.position.z;
            Teleport(transform.position);
            SwitchState(StateRunning);
        }

        public void StopMotor()
        {
            IsActive = false;
            Velocity = Vector3.zero;
        }

        public void SwitchState(MotorState nextState)
        {
            MotorState prevState = CurrentState;
            if (prevState != null)
            {
                prevState.OnExit(nextState);
            }
            CurrentState = nextState;
            nextState.OnEnter(prevState);
        }

        public void AddDoubleJumpOwner(object owner)
        {
            _doubleJumpOwners.Add(owner);
        }

        public void RemoveDoubleJumpOwner(object owner)
        {
            _doubleJumpOwners.Remove(owner);
        }

        //--------------------------------------------------------------------//
        #endregion

        #region Frame Update
        //--------------------------------------------------------------------//

        public void UpdateMovement()
        {
            if (!IsActive)
                return;

            CurrentState.OnPreControllerMove();
            ImpactFrameState impact = Move(Velocity * Time.deltaTime);
            if (impact.Side)
            {
                AbortLaneChange();
                _events.OnSideImpact.Invoke(new CharacterMotorEvents.CollisionEventData
                {
                    Block = impact.FrontalBlock,
                    Rigidbody = impact.FrontalRigidbody,
                    ImpactLocation = impact.ImpactVelocity.x < 0 ? ImpactLocationType.Left : ImpactLocationType.Right,
                });
            }
            CurrentState.OnPostControllerMove(impact);
        }

        /// <summary>Moves the capsule up or down, then forward, then sideways, each as far as the Environment lets it.</summary>
        private ImpactFrameState Move(Vector3 delta)
        {
            var impact = new ImpactFrameState { ImpactVelocity = Velocity };
            RaycastHit hit;

            Vector3 vertical = delta.y <= 0 ? Vector3.down : Vector3.up;
            if (CastAndMove(vertical, Mathf.Abs(delta.y), out hit))
            {
                Velocity.y = 0;
                impact.Bottom = hit.normal.y > kWalkableNormalY;
                impact.BottomBlock = BlockOf(hit);
            }

            Vector3 forward = delta.z < 0 ? Vector3.back : Vector3.forward;
            if (CastAndMove(forward, Mathf.Abs(delta.z), out hit))
            {
                float rest = Mathf.Abs(delta.z) - hit.distance;
                BlockCollider blockCollider = hit.collider.GetComponent<BlockCollider>();
                float stepUp = blockCollider != null ? blockCollider.DistanceToTopEdge(transform.position.y) : float.MaxValue;
                if (hit.normal.y > kWalkableNormalY)
                {
                    // a ramp: slide up along it
                    Vector3 slide = Vector3.ProjectOnPlane(forward * rest, hit.normal);
                    CastAndMove(slide, slide.magnitude, out _);
                    impact.Bottom = true;
                    impact.BottomBlock = BlockOf(hit);
                }
                else if (stepUp > 0 && stepUp <= kMaxStepUp)
                {
                    // hit with the legs: step up onto it
                    impact.LowerFrontal = true;
                    impact.LowerFrontalTargetRootY = blockCollider.FrontalTopEdgeY;
                    impact.LowerRigidbody = hit.rigidbody;
                    impact.FrontalBlock = blockCollider.Block;
                    transform.position = new Vector3(transform.position.x, impact.LowerFrontalTargetRootY + kSkin, transform.position.z);
                    CastAndMove(forward, rest, out _);
                }
                else
                {
                    impact.Frontal = true;
                    impact.FrontalBlock = BlockOf(hit);
                    impact.FrontalRigidbody = hit.rigidbody;
                }
            }

            if (delta.x != 0 && CastAndMove(delta.x < 0 ? Vector3.left : Vector3.right, Mathf.Abs(delta.x), out hit) && hit.normal.y <= kWalkableNormalY)
            {
                impact.Side = true;
                impact.FrontalBlock = impact.FrontalBlock ?? BlockOf(hit);
            }

            Grounded = impact.Bottom;
            if (Grounded)
            {
                _bottomBlock = impact.BottomBlock;
                _doubleJumped = false;
            }
            return impact;
        }

        private bool CastAndMove(Vector3 direction, float distance, out RaycastHit hit)
        {
            bool blocked = Cast(direction, distance + kSkin, Layers.Environment.Mask, out hit);
            if (blocked)
            {
                distance = hit.distance - kSkin; // back off to the skin when touching
            }
            transform.position += direction.normalized * distance;
            return blocked;
        }

        private bool Cast(Vector3 direction, float distance, int mask, out RaycastHit hit)
        {
            float radius = _capsule.radius;
            Vector3 bottom = transform.position + Vector3.up * radius;
            Vector3 top = transform.position + Vector3.up * (_capsule.height - radius);
            return Physics.CapsuleCast(bottom, top, radius, direction, out hit, distance, mask);
        }

        private static Block BlockOf(RaycastHit hit)
        {
            BlockCollider blockCollider = hit.collider.GetComponent<BlockCollider>();
            return blockCollider != null ? blockCollider.Block : null;
        }

        //--------------------------------------------------------------------//
        #endregion

        #region Used by the States
        //--------------------------------------------------------------------//

        public void ApplyGravity()
        {
            Velocity.y += Config.Gravity * Time.deltaTime;
        }

        public void ApplyLaneChangeVelocity()
        {
            _laneChangeTimer += Time.deltaTime;
            float remaining = Mathf.Max(_laneChangeDuration - _laneChangeTimer, Time.deltaTime);
            Velocity.x = remaining > 0f ? (_laneTargetX - transform.position.x) / remaining : 0f;
        }

        public void AccelerateToTargetSpeed()
        {
            if (!CanAccelerateForward)
                return;

            BlockConfig ground = _bottomBlock != null ? _bottomBlock.Config : null;
            float target = ForwardSpeedTarget * (ground != null ? ground.SpeedModifier : 1f);
            float rate = ground == null ? 1f : Velocity.z < target ? ground.SpeedAccelerationMultiplier : ground.SpeedDecelerationMultiplier;
            Velocity.z = Mathf.MoveTowards(Velocity.z, target, Config.Acceleration * rate * Time.deltaTime);
        }

        /// <summary>Handles a run into something this frame; true when it ended the move (the state was switched).</summary>
        public bool CheckFrontalImpact(ImpactFrameState impact)
        {
            if (impact.LowerFrontal)
            {
                _events.OnLowerImpact.Invoke(new CharacterMotorEvents.CollisionEventData
                {
                    Block = impact.FrontalBlock,
                    Rigidbody = impact.LowerRigidbody,
                    ImpactLocation = ImpactLocationType.Legs,
                });
            }

            if (!impact.Frontal)
                return false;

            if (impact.FrontalBlock != null && impact.FrontalBlock.IsClimbable)
            {
                SwitchState(StateWallClimping);
                return true;
            }

            var data = new CharacterMotorEvents.CollisionEventData
            {
                Block = impact.FrontalBlock,
                Rigidbody = impact.FrontalRigidbody,
                ImpactLocation = ImpactLocationType.Frontal,
            };
            if (IsChangingLane)
            {
                AbortLaneChange();
                _events.OnLaneChangeFrontalImpact.Invoke(data);
                return false;
            }

            StopMotor();
            _events.OnFrontalImpact.Invoke(data);
            return true;
        }

        /// <summary>Keeps a running character on the ground when it drops a little (down a ramp or a step).</summary>
        public void StickToGround()
        {
            if (!Grounded && Velocity.y <= 0 && Cast(Vector3.down, kStickToGroundDistance, Layers.Environment.Mask, out RaycastHit hit) && hit.normal.y > kWalkableNormalY)
            {
                transform.position += Vector3.down * Mathf.Max(0f, hit.distance - kSkin);
                Velocity.y = 0;
                Grounded = true;
                _bottomBlock = BlockOf(hit);
            }
        }

        public bool CheckFalling()
        {
            if (Grounded || Velocity.y >= 0)
                return false;

            SwitchState(StateFalling);
            return true;
        }

        public void SetLowColliderHeight()
        {
            SetColliderHeight(_capsule.radius * 2f);
        }

        public void SetNormalColliderHeight()
        {
            SetColliderHeight(_normalHeight);
        }

        private void SetColliderHeight(float height)
        {
            _capsule.height = height;
            _capsule.center = new Vector3(0f, height * 0.5f, 0f);
        }

        public bool CapsuleCast(Vector3 direction, float distance, int mask)
        {
            return Cast(direction, distance, mask, out _);
        }

        public void ChangeLane(int direction, float duration)
        {
            _laneStartX = transform.position.x;
            _laneTargetX = (WorldConstants.GetLanePosition(_laneTargetX) + direction) * WorldConstants.CellWidth;
            _laneChangeTimer = 0;
            _laneChangeDuration = duration;
        }

        public void AbortLaneChange()
        {
            _laneTargetX = _laneStartX;
            _laneChangeTimer = _laneChangeDuration;
        }

        public void ForceRelativeJump(float height)
        {
            Velocity.y = JumpUtils.JumpStartSpeed(height, Config.Gravity);
            Grounded = false;
        }

        public void StartKnockback()
        {
            Velocity.z = -_knockbackSpeed;
        }

        public void Teleport(Vector3 position)
        {
            transform.position = position;
            _laneStartX = _laneTargetX = position.x;
            _laneChangeTimer = _laneChangeDuration;
        }

        //--------------------------------------------------------------------//
        #endregion

        #region Input and Pads
        //--------------------------------------------------------------------//

        /// <summary>Runs a swipe; true when it was used (else the input controller keeps it queued a moment).</summary>
        public bool ProcessInput(SwipeDir dir)
        {
            if (!IsActive)
                return false;

            if (InputHandlerOverride != null)
                return InputHandlerOverride(this, dir);

            switch (dir)
            {
                case SwipeDir.Left:
                case SwipeDir.Right:
                    int direction = dir == SwipeDir.Left ? -1 : 1;
                    ChangeLane(direction, Config.LaneChangeDuration);
                    _events.OnLaneChangeStarted.Invoke(direction);
                    return true;
                case SwipeDir.Up:
                    if (!Grounded)
                    {
                        if (_doubleJumpOwners.Count == 0 || _doubleJumped)
                            return false;
                        _doubleJumped = true;
                    }
                    ForceRelativeJump(Config.DefaultJumpHeight);
                    SwitchState(StateJumping);
                    _events.OnJumpStarted.Invoke();
                    return true;
                case SwipeDir.Down:
                    if (Grounded)
                    {
                        SwitchState(StateRolling);
                        return true;
                    }
                    Velocity.y = Mathf.Min(Velocity.y, -JumpUtils.JumpStartSpeed(Config.DefaultJumpHeight, Config.Gravity));
                    SwitchState(StateDiving);
                    _events.OnDiveStarted.Invoke();
                    return true;
            }
            return false;
        }

        public void ForceJumpTo(float z, float y, float height, float speed)
        {
            StateDeterministicJumping.SetupJump(z, y, height, speed);
            SwitchState(StateDeterministicJumping);
            _events.OnJumpStarted.Invoke();
        }

        public void EnterTeleporting(Vector3 targetPosition)
        {
            StateTeleporting.TargetPosition = targetPosition;
            SwitchState(StateTeleporting);
        }

        public void EnterTreadmill(Vector3 targetPosition, float exitSpeed)
        {
            StateTreadmilling.TargetPosition = targetPosition;
            StateTreadmilling.ExitSpeed = exitSpeed;
            CanAccelerateForward = false;
            _laneStartX = _laneTargetX = targetPosition.x;
            SwitchState(StateTreadmilling);
        }

        public void AddSpeedBoost(float additive, float multiplier)
        {
            Velocity.z = Mathf.Min(Velocity.z * multiplier + additive, Config.SpeedBoostMaxSpeed);
        }

        public void SetFixedSpeedBoost(float speed)
        {
            Velocity.z = speed;
        }

        //--------------------------------------------------------------------//
        #endregion
    }
}
