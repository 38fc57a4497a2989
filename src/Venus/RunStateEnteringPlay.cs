/*
 * Sets up a run when the state is entered. It chooses the character and motor config, prepares
 * extend-run, draws a random seed, prepares the level generator and starts spawning, then readies
 * score, stars, camera and the move counter. Each update afterwards waits until the WorkerQueue is
 * empty, which covers theme loading, preloading and chunk spawning. Once it is empty, the
 * world-laid-out event is raised on that update and every later one.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.VisualStateMachine.Instance;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;
using NORLAFEN.RunnerCore.Powers;

namespace NORLAFEN.Venus
{
    public class RunStateEnteringPlay : StateBehaviour
    {
        [SerializeField] private RunStateMachine _runStateMachine;
        [SerializeField] private MapSystem _mapSystem;
        [SerializeField] private MainCharacterSystem _mainCharacterSystem;
        [SerializeField] private GameDataSystem _gameDataSystem;
        [SerializeField] private AccountSystem _accountSystem;
        [SerializeField] private PowerSystem _powerSystem;
        [SerializeField] private MagnetSystem _magnetSystem;
        [SerializeField] private IntVariable _moveCounter;
        [SerializeField] private EventChannel _hasLayedOutWorld;
        [SerializeField] private RepeatingLevelGeneratorSystem _levelGen;
        [SerializeField] private StarTrackerSystem _starTrackerSystem;
        [SerializeField] private ExtendRunSystem _extendRunSystem;

        public override void StateEntry()
        {
            base.StateEntry();

            Debug.Log("Run State - EnteringPlay");

            var gameConfig = _gameDataSystem.Config;

            // Uses the account's selected character, falls back to the first entry in Pets when
            // that isn't found, and is overridden by a quick-play character when one is set.
            var targetCharacterConfig = gameConfig.GetCharacterConfig(_accountSystem.AccountInfo.Get.SelectedCharacterID);
            if (targetCharacterConfig == null)
            {
                targetCharacterConfig = gameConfig.Pets[0];
            }

            var quickPlayCharacterConfig = QuickPlayManager<CharacterConfig, QuickPlayCharacterConfig>.GetOrCreateInstance();
            if (quickPlayCharacterConfig != null && quickPlayCharacterConfig.QuickPlayAsset != null)
            {
                targetCharacterConfig = quickPlayCharacterConfig.QuickPlayAsset;
            }

            // Uses the chosen character's motor config, or the game's default when there is no
            // character or it has none.
            if (targetCharacterConfig != null && targetCharacterConfig.MotorConfig != null)
            {
                _mainCharacterSystem.MainCharacter.Motor.Config = targetCharacterConfig.MotorConfig;
            }
            else
            {
                _mainCharacterSystem.MainCharacter.Motor.Config = _gameDataSystem.Config.CharacterMotorConfig;
            }

            if (_extendRunSystem != null)
            {
                _extendRunSystem.PrepareRun();
            }

            // Random.value lies in [0, 1], so the seed spans 0 to uint.MaxValue. For example, 0.5
            // gives 2147483647 after truncation.
            var levelSeed = (uint)(UnityEngine.Random.value * uint.MaxValue);

            LevelConfig levelConfig = _mapSystem.CurrentLevelConfig;
            // Prepare must come first, since it flips the origin that Process and PreRunSetup
            // read. Process at the origin queues spawning up to z = 500.
            _levelGen.Prepare(levelSeed, levelConfig);
            _levelGen.Process(_levelGen.Origin);
            
            // Calculate the endless point multiplier
            var endlessMultiplier = 1f;
            // Endless levels look up the multiplier from the map's total stars, and every other
            // level keeps 1.
            if (_mapSystem.CurrentLevelConfig.IsEndless)
            {
                var totalStarsCollected = _mapSystem.CurrentMapProgress.TotalStars;
                endlessMultiplier = _gameDataSystem.Config.GetEndlessMultiplier(totalStarsCollected);
            }

            // Placed after Prepare so the character starts at the flipped origin of the new
            // layout.
            _mainCharacterSystem.MainCharacter.PreRunSetup(targetCharacterConfig, _levelGen.Origin, gameConfig);
            _mainCharacterSystem.MainCharacter.Score.PrepareForRun(levelConfig.StartingScore, endlessMultiplier);
            _starTrackerSystem.PrepareForLevel(levelConfig);
            _mainCharacterSystem.RunnerCameraController.ResetPosition();

            _moveCounter.Value = 0;
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            // Wait until the level is layed out
            if (WorkerQueue.Instance.HasQueuedWork)
            {
                return;
            }
            else
            {
                // HasQueuedWork covers the whole shared queue, including each block-spawn task
                // queued per chunk.
                _hasLayedOutWorld.Raise();
            }
        }
    }
}
