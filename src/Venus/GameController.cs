/*
 * Runs the app's top-level flow with a three-state machine: Intro, Menu and Run. Awake connects
 * the event channels. Start initializes audio and the run controller, registers the states and
 * enters Intro. Intro's coroutine waits one frame and then raises the intro-completed event. That
 * handler goes straight to Run if any quick-play asset is set, and otherwise to Menu. Starting a
 * selected level enters Run unless a run is already active, and a finished run returns to Menu.
 * Account data is saved whenever the app pauses or quits.
 */
using System.Collections;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.RunnerCore;
using NORLAFEN.RunnerCore.BuildingBlocks;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Venus
{
	public class GameController : MonoBehaviour
	{
		public UnityEvent OnIntroExitedToMenu;

		[Header("Events")]
		[SerializeField] NORLAFEN.Common.EventChannel _playerStartedSelectedLevelEvent = default;
		[SerializeField] NORLAFEN.Common.EventChannel _runFinishedEvent = default;
		[SerializeField] NORLAFEN.Common.EventChannel _introCompletedEvent = default;
		[SerializeField] NORLAFEN.Common.EventChannel _playerPausedRunEvent = default;
		[SerializeField] NORLAFEN.Common.BoolVariable _isInPlaystate = default;

		[Header("Systems")]
		[SerializeField] BendShaderSystem _bendShaderSystem = default;
		[SerializeField] GameDataSystem _gameDataSystem = default;
		[SerializeField] EnergySystem _energySystem = default;
		[SerializeField] AudioSystem _audioSystem = default;
		[SerializeField] AccountSystem _accountSystem = default;
		[SerializeField] RunStateMachine _runController = default;

		private Bootstrap _bootstrap = null;

		private StateMachine<AppState> _fsm = new StateMachine<AppState>();
		public StateMachine<AppState> FSM => _fsm;
		
		void Awake()
		{
			// Cleared at startup. It is read on application pause to decide whether to raise the
			// paused-run event.
			_isInPlaystate.Value = false;
			
			_playerStartedSelectedLevelEvent.AddListener(OnPlayerStartedSelectedLevel);
			_runFinishedEvent.AddListener(OnRunFinished);
			_introCompletedEvent.AddListener(() =>
			{
				var chunkInstance = QuickPlayChunkManager.GetOrCreateInstance();
				var sectionInstance = QuickPlaySectionManager.GetOrCreateInstance();
				var levelInstance = QuickPlayLevel.GetOrCreateInstance();
				if (chunkInstance.QuickPlayAsset != null || sectionInstance.QuickPlayAsset != null || levelInstance.QuickPlayAsset != null)
				{
					_fsm.Goto(AppState.Run);
				}
				else
				{
					OnIntroExitedToMenu.Invoke();
					_fsm.Goto(AppState.Menu);
				}
			});

			// The bootstrap is optional. If it is absent, the Run enter and exit hooks skip
			// switching its automatic refresh events.
			if (Bootstrap.IsInstantiated())
			{
				_bootstrap = Bootstrap.Instance;
			}
		}

		void Start()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			_audioSystem.Initialize();
			_runController.Initialize();
			SetupStateMachine();
			
			_bendShaderSystem.ApplyBend(_gameDataSystem.Config.DefaultBend);
		}

		void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				_accountSystem.SaveAccountData();
				if (_isInPlaystate.Value)
				{
					_playerPausedRunEvent.Raise();
				}
			}
		}

		private void OnApplicationQuit()
		{
			_accountSystem.SaveAccountData();
		}

		void FixedUpdate()
		{
			_fsm.UpdateCurrentState();
		}
		
		void Update()
		{
			// Unity does not call FixedUpdate while timeScale is 0. The state machine is therefore
			// ticked from Update during that time so the current state keeps updating.
			if (Time.timeScale == 0)
			{
				_fsm.UpdateCurrentState();
			}
		}

		private void SetupStateMachine()
		{
			_fsm.AddState(AppState.Intro, enumerator: Intro_Enumerator);
			_fsm.AddState(AppState.Menu, null, Menu_OnUpdate, null);
			_fsm.AddState(AppState.Run, Run_OnEnter, Run_OnUpdate, Run_OnExit);
			
			// All three states are registered before the first transition, which enters Intro.
			_fsm.Goto(AppState.Intro);
		}

		private IEnumerator Intro_Enumerator()
		{
			yield return null;
			_introCompletedEvent.Raise();
		}

		private void Menu_OnUpdate()
		{
			_energySystem.UpdateEnergy();
		}

		private void Run_OnEnter()
		{
			_runController.StartRunStateMachine();
			if (_bootstrap != null)
			{
				// Automatic refresh events stay off for the whole run. Run_OnExit turns them back
				// on.
				_bootstrap.EnableAutomaticRefreshEvents = false;
			}
		}

		private void Run_OnUpdate()
		{
			_runController.UpdateController();
			_energySystem.UpdateEnergy();
		}

		private void Run_OnExit()
		{
			if (_bootstrap != null)
			{
				_bootstrap.EnableAutomaticRefreshEvents = true;
			}
		}
		
		private void OnPlayerStartedSelectedLevel()
		{
			if (_runController.IsRunning)
			{
				return;
			}
			
			_fsm.Goto(AppState.Run);
		}

		private void OnRunFinished()
		{
			_fsm.Goto(AppState.Menu);
		}
	}
}
