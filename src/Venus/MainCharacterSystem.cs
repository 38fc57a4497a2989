/*
 * Gives access to the scene's main character and runner camera. Each is found with
 * FindObjectOfType on first use and then cached. A cached object that Unity has destroyed compares
 * equal to null, so it is looked up again.
 */
using NORLAFEN.Common;
using NORLAFEN.RunnerCore.Character;
using UnityEngine;

namespace NORLAFEN.Venus
{
	[CreateAssetMenu(menuName = "Venus/Systems/MainCharacterSystem")]
	public class MainCharacterSystem : ScriptableObjectSystem
	{
		private CharacterInfo _character;

		private RunnerCameraController _runnerCameraController;

		public CharacterInfo MainCharacter
		{
			get
			{
				if (null == _character)
				{
					_character = Object.FindObjectOfType<CharacterInfo>();
				}
				return _character;
			}
		}

		public RunnerCameraController RunnerCameraController
		{
			get
			{
				if (null == _runnerCameraController)
				{
					_runnerCameraController = Object.FindObjectOfType<RunnerCameraController>();
				}
				return _runnerCameraController;
			}
		}

		public void StopMotor()
		{
			MainCharacter.Motor.StopMotor();
		}
	}
}
