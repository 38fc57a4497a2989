/*
 * Builds a run state machine from one of two schematic containers and drives it from outside.
 * Initialize prepares the star tracker and the level generator. StartRunStateMachine constructs an
 * instance and evaluates it once, and UpdateController forwards each frame's update while an
 * instance exists. DestroyStateMachine disables the instance and drops it, after which IsRunning
 * is false and a new start is accepted again.
 */
using UnityEngine;
using NORLAFEN.Components.VisualStateMachine.Instance;
using NORLAFEN.RunnerCore.BuildingBlocks;


namespace NORLAFEN.Venus
{
	/// <summary>
	/// Creates the state machine schematic container at runtime and runs the state machine itself
	/// </summary>
	[CreateAssetMenu(menuName = "Venus/RunStateMachine")]
	public class RunStateMachine : ScriptableObject
	{
		[Header("Systems")]
		[SerializeField]
		private MapSystem _mapSystem;

		[SerializeField]
		private GameDataSystem _gameData;
		
		[SerializeField]
		private MainCharacterSystem _mainCharacterSystem;
		
		[SerializeField]
		private StarTrackerSystem _starTrackerSystem;
		
		[Header("State Machine")]
		[SerializeField]
		private StateMachineSchematicContainer _runStateMachineSchematicContainer;

		[SerializeField]
		private StateMachineSchematicContainer _endlessRunStateMachineSchematicContainer;
		
	    [SerializeField]
	    private RepeatingLevelGeneratorSystem _levelGen;

		// The currently running stateMachine instance
		private StateMachine _runStateMachine;

		/// <summary>
		/// True from a successful StartRunStateMachine until DestroyStateMachine clears the
		/// instance.
		/// </summary>
		public bool IsRunning => _runStateMachine != null;

		public void Initialize()
		{
			_starTrackerSystem.Initialize();
		    _levelGen.Initialize();

			// The two systems are initialized before this check, so they are set up even when the
			// schematic is missing; the missing reference is only logged.
			if (_runStateMachineSchematicContainer == null)
			{
				Debug.LogError("No reference to runStateMachineSchematic - this is needed for the statemachine to work.");
				return;
			}
		}


		/// <summary>
		/// Create a run statemachine instance and start it running.
		/// </summary>
		public void StartRunStateMachine()
		{
			QuickPlayLevel quickPlayLevel = QuickPlayManager<LevelConfig, QuickPlayLevel>.GetOrCreateInstance();
			// The quick-play level is written to the map system before the running check, so it is
			// updated even when the start request is refused.
			_mapSystem.QuickPlayLevelOrNull = quickPlayLevel.QuickPlayAsset;

			if (IsRunning)
			{
				Debug.LogWarning("Attempting to call RunStateMachine.StartRunStateMachine on a running statemachine");
				return;
			}

			// The current level's IsEndless flag selects the endless schematic; any other level
			// uses the regular one.
			var isEndless = _mapSystem.CurrentLevelConfig.IsEndless;

			Debug.Log("Creating RunStateMachine Instance: Endless = " + isEndless);

			// Create a statemachine
			if (isEndless)
			{
				_runStateMachine = _endlessRunStateMachineSchematicContainer.Construct(false);
			}
			else
			{
				_runStateMachine = _runStateMachineSchematicContainer.Construct(false);
			}

			// Evaluate it once to do the initial setup
			_runStateMachine.Evaluate();
		}

		public void UpdateController()
		{
			if (_runStateMachine != null)
			{
				_runStateMachine.Update();
			}
		}

		public void DestroyStateMachine()
		{
			Debug.Log("Deactivating and destroying statemachine instance");
			// Requires a running instance; nulling the field turns IsRunning false so
			// StartRunStateMachine can build a new one.
			_runStateMachine.SetEnabled(false);
			_runStateMachine = null;
		}
	}
}
