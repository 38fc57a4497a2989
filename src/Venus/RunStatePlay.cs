/*
 * Runs the main gameplay frame while the run is in the play state. Entry caches whether the device
 * supports pickup rotation and raises a shared in-play flag, which exit clears. Each update
 * advances the level generator from the character's body position, then updates the character,
 * powers, magnets, the optional pickup rotation and, last, the camera.
 */
using NORLAFEN.Common;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.VisualStateMachine.Instance;
using NORLAFEN.Venus.Performances;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class RunStatePlay : StateBehaviour
	{
		[SerializeField]
		private MainCharacterSystem _mainCharacterSystem;

		[SerializeField]
		private GameDataSystem _gameDataSystem;
		
		[SerializeField]
		private PowerSystem _powerSystem;
		
		[SerializeField]
		private MagnetSystem _magnetSystem;

		[SerializeField]
		private RepeatingLevelGeneratorSystem _levelGen;

		[SerializeField]
		private PhasedRotatorSystem _pickupRotator;

		[SerializeField]
		private BoolVariable _isInPlayStateBool;

		private bool _rotationEnabled;

		public override void StateEntry()
		{
			base.StateEntry();

			// Read once per entry, so a change in device features takes effect only the next time
			// play is entered.
			_rotationEnabled = SingletonMonoBehaviour<DeviceRatingSystem>.Instance.HasFeature(Features.Misc_PickupRotation);
			_isInPlayStateBool.Value = true;
		}

		public override void StateUpdate ( )
		{
			base.StateUpdate();
			ExecuteRunFrame();
		}

		public override void StateExit ( )
		{
			base.StateExit();

			_isInPlayStateBool.Value = false;
		}

		private void ExecuteRunFrame()
		{
			// Level generation runs first, so it uses the character position from before this
			// frame's character update.
			_levelGen.Process(_mainCharacterSystem.MainCharacter.Motor.WorldBodyCenterPosition);

			// Run character update 
			GameConfig gameConfig = _gameDataSystem.Config;
			_mainCharacterSystem.MainCharacter.UpdateCharacter(gameConfig);

			// Run power system update
			_powerSystem.UpdatePowers();
			
			// Run magnet system update
			_magnetSystem.UpdateMagneticEntities(_mainCharacterSystem.MainCharacter.Motor.Velocity.z);

			// Update rotating pickups
			if (_rotationEnabled)
			{
				_pickupRotator.UpdateRotations();
			}

			// Run camera update 
			_mainCharacterSystem.RunnerCameraController.UpdateCamera();
		}
	}
}
