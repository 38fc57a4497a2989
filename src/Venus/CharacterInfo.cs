/*
 * Coordinates one player character over a run. PreRunSetup resets power, motor, score, stumble
 * state and the revive counter, then either reuses the loaded graphics asset or loads a new one
 * from an asset bundle. UpdateCharacter is the per-frame tick and runs its subsystems in a fixed
 * order. Pickups add score and raise both local events and a shared event channel. Collision
 * events from the motor become stumbles, or a kill for frontal impacts. Graphics arrive through a
 * coroutine, so the model can appear some frames after setup returns.
 */
using System.Collections;
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;
using UnityEngine.Events;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus.EventsTrackerSystem;


namespace NORLAFEN.Venus
{
    [System.Serializable]
    public class UnityEventEntityPickedUp : UnityEvent<UnityEventEntityPickedUp.EventArgs>
    {
        public struct EventArgs
        {
            /// <summary>
            /// Score holds the base score passed to PickupEntity, not the tier-scaled amount that
            /// is added.
            /// </summary>
            public EntityController Entity;
            public ColorType Color;
            public int Tier;
            public int Score;
        }
    }

    [System.Serializable]
    public class UnityEventPowerupPickedUp : UnityEvent<UnityEventPowerupPickedUp.EventArgs>
    {
        public struct EventArgs
        {
            public PowerConfig Config;
            public ColorType Color;
        }
    }

    public class CharacterInfo : MonoBehaviour
    {
        public UnityEvent OnReset;
        public UnityEventEntityPickedUp OnEntityPickedUp;
        public UnityEventPowerupPickedUp OnPowerupPickedUp;

        [SerializeField]
        CharacterPower _characterPower;

        [SerializeField]
        CharacterStumble _characterStumble;

        [SerializeField]
        IntVariable _reviveCounter;

        [SerializeField]
        CharacterGraphicsController _graphicsController;
        [SerializeField] EventChannelEntityPickedUp _entityPickedUpEvent;
        [SerializeField] CharacterMotorEvents _motorEvents;


        public CharacterMotor Motor;
        public ScoreManager Score;
        public PowerSystem PowerSystem;
        public Transform PowerupEffectRoot;

        /// <summary>
        /// Records which bundle and asset the current model came from, so that a run using the same
        /// AssetName skips the reload. It is null until the first successful load and after
        /// CleanupCharacter.
        /// </summary>
        public BundledAssetInstance<CharacterGraphics> _characterGraphicsRef;


        public CharacterConfig Config { get; private set; }

        public CharacterStumble Stumble { get { return _characterStumble; } }

        public CharacterPower Power { get { return _characterPower; } }

        public CharacterGraphicsController GraphicsController { get { return _graphicsController; } }

        public void PreRunSetup(CharacterConfig config, Vector3 origin, GameConfig gameConfig)
        {
            Config = config;

            // The stumble duration is applied before ResetStumbleState, and every reset happens
            // before OnReset fires, so listeners see the reset state.
            Stumble.StumbleDuration = gameConfig.StumbleTimeout;

            Motor.Teleport(origin);

            Power.PreRunSetup(config);

            Motor.ResetMotor();
            Score.HoopColor = ColorType.None;
            _characterStumble.ResetStumbleState();
            _reviveCounter.Value = 0;
            OnReset.Invoke();

            // Only asset names are compared when deciding whether the current model can be reused.
            if (_characterGraphicsRef != null && _characterGraphicsRef.AssetName == config.Graphics.AssetName)
            {
                _graphicsController.PreRunSetup(_characterGraphicsRef.Asset);
            }
            else
            {
                // The previously loaded bundle is unloaded before the coroutine starts loading the
                // new one.
                if (_characterGraphicsRef != null)
                {
                    Abs.Instance.UnloadAssetBundle(_characterGraphicsRef.AssetBundleName,true);
                }

                StartCoroutine(LoadAssetCoroutine(config, origin));
            }
        }

        public void CleanupCharacter()
        {
            if (_characterGraphicsRef != null)
            {
                Abs.Instance.UnloadAssetBundle(_characterGraphicsRef.AssetBundleName, true);
            }
            _characterGraphicsRef = null;

            _graphicsController.CleanupCharacterGraphics();

            Config = null;
        }

        private System.Collections.IEnumerator LoadAssetCoroutine(CharacterConfig config, Vector3 origin)
        {
            // The request is polled at the end of each frame. On failure the coroutine logs and
            // stops without calling the graphics controller.
            AbsRequest req = Abs.Instance.LoadAssetAsync<CharacterGraphics>(config.Graphics.AssetBundleName, config.Graphics.AssetName);
            while (!req.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }

            if (!req.IsSuccess())
            {
                Debug.LogError("Failed loading asset " + config.Graphics.AssetName + " from the " + config.Graphics.AssetBundleName + " bundle !!");
                yield break;
            }

            _characterGraphicsRef = new BundledAssetInstance<CharacterGraphics>(config.Graphics.AssetBundleName,config.Graphics.AssetName,req.GetAsset<CharacterGraphics>());
            _graphicsController.PreRunSetup(_characterGraphicsRef.Asset);
        }

        public void PickupEntity(EntityController entity, ColorType color, int tier, int baseScore)
        {
            // Score is scaled by tier + 1, so tier 2 with a base of 10 adds 30, while both events
            // report the base of 10.
            Score.AddScore((tier + 1) * baseScore, color);

            OnEntityPickedUp.Invoke(new UnityEventEntityPickedUp.EventArgs
            {
                Entity = entity,
                Color = color,
                Tier = tier,
                Score = baseScore
            });
            // entity must be non-null here, because its EntityType is read.
            _entityPickedUpEvent.Raise(new EventChannelEntityPickedUp.EventArgs{Color = color, Type = entity.EntityType});
        }

        public void UpdateCharacter(GameConfig config)
        {
            // Motor, score and stumble updates run first, so the animation update reads this
            // frame's motor state.
            Motor.UpdateMovement();
            Score.UpdateState(config.StreakTimeout);
            Score.UpdateHoop(config.HoopTimeout);
            _characterStumble.UpdateStumbleState();

            _graphicsController.UpdateFrameAnimationState();
        }

        public void AddPower(PowerConfig powerConfig, ColorType color)
        {
            ColoredPowerUtils.AddColoredPowerup(PowerSystem, powerConfig, color, PowerupEffectRoot);

            OnPowerupPickedUp.Invoke(new UnityEventPowerupPickedUp.EventArgs
            {
                Config = powerConfig,
                Color = color
            });
        }

        public void Revive()
        {
            // The motor is reactivated and the stumble state cleared. The counter is incremented
            // here and zeroed by PreRunSetup.
            Motor.IsActive = true;
            _characterStumble.ResetStumbleState();
            ++_reviveCounter.Value;
            Motor.CanAccelerateForward = true;
        }

        void Awake()
        {
            // Frontal impacts kill the character; lower, side and lane-change frontal impacts only
            // stumble it.
            _characterStumble.OnStumble.AddListener(StumbleTracker_OnStumble);
            _motorEvents.OnLowerImpact.AddListener(Motor_OnLowerImpact);
            _motorEvents.OnFrontalImpact.AddListener(Motor_OnFrontalImpact);
            _motorEvents.OnLaneChangeFrontalImpact.AddListener(Motor_OnLaneChangeFrontalImpact);
            _motorEvents.OnSideImpact.AddListener(Motor_OnSideImpact);
        }

        private void StumbleTracker_OnStumble(DeathCause cause)
        {
            // Any stumble clears the hoop color and ends the current streak.
            Score.HoopColor = ColorType.None;
            Score.FinishStreak();
        }


        private void Motor_OnLowerImpact(CharacterMotorEvents.CollisionEventData eventData)
        {
            var cause = DeathCause.FromCollisionEventData(eventData);
            _characterStumble.Stumble(cause);
        }

        private void Motor_OnLaneChangeFrontalImpact(CharacterMotorEvents.CollisionEventData eventData)
        {
            var cause = DeathCause.FromCollisionEventData(eventData);
            _characterStumble.Stumble(cause);
        }

        private void Motor_OnSideImpact(CharacterMotorEvents.CollisionEventData eventData)
        {
            var cause = DeathCause.FromCollisionEventData(eventData);
            _characterStumble.Stumble(cause);
        }

        private void Motor_OnFrontalImpact(CharacterMotorEvents.CollisionEventData eventData)
        {
            var cause = DeathCause.FromCollisionEventData(eventData);
            _characterStumble.Kill(cause);
        }
    }
}
