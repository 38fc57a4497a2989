/*
 * Moves a dead character back into play along a curved lift, then revives it. Entry is guarded by
 * _isReviveInProgress, so re-entering mid-revive does not restart it. On entry it clears powers,
 * grants the configured revive power, picks the start, apex and landing points, and optionally
 * despawns nearby blocks and entities. Each update then teleports the character along a quadratic
 * Bezier and ticks powers, magnets and camera until the duration runs out, when the character is
 * revived and _onCharacterRevived is raised.
 */
using NORLAFEN.Common;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.Components.VisualStateMachine.Instance;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class RunStateReviving : StateBehaviour
    {
        /// <summary>
        /// Lift length in seconds when blocks are not cleared; clear-blocks mode uses the shorter
        /// 1.5 s.
        /// </summary>
        private const float kTraditionalReviveDuration = 3.0f;
        private const float kRemoveBlocksReviveDuration = 1.5f;
        /// <summary>
        /// Height added above the midpoint to form the curve's control point; the non-clearing path
        /// doubles it to 16.
        /// </summary>
        private const float kReviveLiftAmount = 8.0f;

        [SerializeField]
        private MainCharacterSystem _mainCharacterSystem;

        [SerializeField]
        private EventChannel _onCharacterRevived;

        [SerializeField]
        private RepeatingLevelGeneratorSystem _levelGen;

        [SerializeField]
        private MagnetSystem _magnetSystem;

        [SerializeField]
        private GameDataSystem _gameDataSystem;

        // Time keeping
        float _timer = 0.0f;

        // Animation parameters
        CharacterInfo _character;

        /// <summary>
        /// Landing point, control point and start point of the Bezier lift; all three are set on
        /// entry and read on each update.
        /// </summary>
        Vector3 _reviveP;
        Vector3 _initialP;
        Vector3 _midP;

        /// <summary>
        /// Set on entry and cleared when the revive completes, so entering again before completion
        /// keeps the current points and timer.
        /// </summary>
        bool _isReviveInProgress = false;

        public override void StateEntry()
        {
            base.StateEntry();
            Debug.Log("Run State - Reviving");

            if (_isReviveInProgress == false)
            {
                // Remove underlying powers
                _mainCharacterSystem.MainCharacter.PowerSystem.DeactivateAndRemoveAllPowers();

                // Activate invulnerable power
                if (_gameDataSystem.Config.RevivePowerup != null)
                {
                    // The revive power is added with the Rainbow color; with no power configured,
                    // the character revives with none, since all powers were just removed.
                    _mainCharacterSystem.MainCharacter.AddPower(_gameDataSystem.Config.RevivePowerup, ColorType.Rainbow);
                }

                // Set the animation parameters
                _character = _mainCharacterSystem.MainCharacter;

                // Compute mid point
                Vector3 characterP = _character.Motor.WorldPlacerPosition;

                // Clear-blocks mode lands the character past the block that killed it and clears
                // the area around it; otherwise the level generator supplies a revive spot.
                if (_gameDataSystem.Config.ClearBlocksOnRevive)
                {
                    _initialP = characterP;

                    // Try to find the revive point after the block. 
                    Block lastBlockHit = _character.Stumble.LastDeathCause.Block;

                    if (lastBlockHit != null)
                    {
                        _reviveP = lastBlockHit.GetRevivePosition(characterP);
                    }
                    else
                    {
                        // With no block recorded as the death cause, the landing point is the
                        // current position, so the lift goes straight up and back down.
                        _reviveP = characterP;
                    }

                    // A quadratic Bezier reaches half the control point's lift at t = 0.5; from
                    // (0,0,0) to (0,0,10) the control point is (0,8,5) and the curve peaks at
                    // (0,4,5).
                    _midP = (_initialP + _reviveP) * 0.5f + Vector3.up * kReviveLiftAmount;

                    // Sphere of amazingness here
                    int mask = Layers.Environment.Mask;

                    {
                        // Only environment-layer colliders within the configured radius of the
                        // pre-revive position are checked. Blocks without a config are skipped,
                        // and the rest despawn only if their config is flagged to clear on revive.
                        Collider[] colliders = Physics.OverlapSphere(characterP, _gameDataSystem.Config.ClearBlocksOnReviveRadius, mask);

                        foreach (var collider in colliders)
                        {
                            BlockCollider blockCollider = collider.GetComponent<BlockCollider>();

                            if (blockCollider)
                            {
                                if (blockCollider.Block.Config == null)
                                    continue;

                                if (blockCollider.Block.Config.ShouldClearOnRevive)
                                {
                                    blockCollider.Block.Despawn();
                                }
                            }
                        }

                        // Find potential spheres for the revive helper to grab
                        {
                            // Entities within the same radius are despawned when their type is
                            // flagged to clear on revive.
                            System.Collections.Generic.List<EntityController> foundEntities = new System.Collections.Generic.List<EntityController>();
                            EntityManager.FindEntitiesWithinSphere(characterP, _gameDataSystem.Config.ClearBlocksOnReviveRadius, foundEntities);

                            foreach (var entityController in foundEntities)
                            {
                                if (entityController.EntityType.ShouldClearOnRevive)
                                {
                                    entityController.Despawn();
                                }
                            }
                        }
                    }
                }
                else
                {
                    _reviveP = _levelGen.FindReviveSpot(characterP);
                    _initialP = characterP;
                    // new Vector3(x, y) leaves z at 0, so the control point is the midpoint raised
                    // by 16 units; start (0,0,0) and spot (0,0,20) give (0,16,10).
                    _midP = (_reviveP + _initialP) * 0.5f + new Vector3(0.0f, kReviveLiftAmount * 2.0f);
                }

                // Restarting the timer puts the curve's first sample at _initialP.
                _timer = 0.0f;

                // Start the revive animation
                _character.GraphicsController.Anim_Reviving(true);

                _isReviveInProgress = true;
            }
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            float reviveDuration = kTraditionalReviveDuration;

            // The duration is read from config on each update, so it matches the mode chosen on
            // entry only while that flag stays unchanged.
            if (_gameDataSystem.Config.ClearBlocksOnRevive)
                reviveDuration = kRemoveBlocksReviveDuration;

            // Gis the character time to lift off
            if (_timer < reviveDuration)
            {
                // t is elapsed time over duration; at 0.75 s of a 1.5 s clear-blocks revive, t =
                // 0.5, the curve's highest point.
                Vector3 p = MathUtils.QuadraticBezier(_initialP, _midP, _reviveP, _timer / reviveDuration);
                _character.Motor.Teleport(p);

                // Run power system update
                _character.PowerSystem.UpdatePowers();

                // Run magnet system update
                _magnetSystem.UpdateMagneticEntities(_mainCharacterSystem.MainCharacter.Motor.Velocity.z);

                // We want to run the camera while reviving
                _mainCharacterSystem.RunnerCameraController.UpdateCamera();

                _timer += Time.deltaTime;
            }
            else
            {
                // Prevents reviving twice, because the state keeps receiving updates after the
                // timer has run out.
                if (_isReviveInProgress)
                {
                    // Stop the revive animation
                    _character.GraphicsController.Anim_Reviving(false);
                    _isReviveInProgress = false;

                    _character.Revive();

                    _onCharacterRevived.Raise();
                }
            }
        }
    }
}
