/*
 * Asset-stored settings shared by a kind of block: collider shape, thin-collider, climbable and
 * model flags, revive clearing, and movement modifiers. The raw serialized modifiers are read
 * through properties that turn negative entries into positive factors.
 */
using System;
using NORLAFEN.Common;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	[CreateAssetMenu(menuName = "RunnerCore/New Block Config")]
	public class BlockConfig: ScriptableObject
	{
		public BlockColliderType ColliderType;
		public bool GenerateThinCollider;
		public bool IsClimbable;
		public bool UseBlockModel;
		public bool ShouldClearOnRevive;
		
		[Header("Speed Modifiers")]
		[InspectorHelpBox("This value will be multiplied to the player velocity." +
		                  "\n\n<0 will decrease the velocity" +
		                  "\n0 will nullify the velocity" +
		                  "\n1 will keep the default velocity" +
		                  "\n>0 will increase the velocity", InspectorHelpBoxAttribute.MessageTypes.Info)]
		[SerializeField]
		private float _speedModifier = 1;
		/// <summary>
		/// Negative entries become reciprocals, so −2 gives 0.5 and 2 gives 2, while 0 stays 0.
		/// </summary>
		public float SpeedModifier => _speedModifier >= 0 ? _speedModifier : 1 / Mathf.Abs(_speedModifier);
		[InspectorHelpBox("This value will apply only if the previous value is positive." +
		                  "\n\n<0 will increase the acceleration" +
		                  "\n0 will nullify acceleration" +
		                  "\nbetween 0 and 1 will slow down the acceleration" +
		                  "\n1 will keep the default acceleration" +
		                  "\n>1 will increase the acceleration", InspectorHelpBoxAttribute.MessageTypes.Info)]
		[SerializeField]
		public float _speedAccelerationMultiplier = 1;
		/// <summary>
		/// Only the magnitude is used, so −3 and 3 both give 3; the deceleration multiplier below
		/// works the same way.
		/// </summary>
		public float SpeedAccelerationMultiplier => Mathf.Abs(_speedAccelerationMultiplier);
		[InspectorHelpBox("This value will apply only if the previous value is negative." +
		                  "\n\n<0 will increase the deceleration" +
		                  "\n0 will nullify deceleration" +
		                  "\nbetween 0 and 1 will slow down the deceleration" +
		                  "\n1 will keep the default deceleration" +
		                  "\n>1 will increase the deceleration", InspectorHelpBoxAttribute.MessageTypes.Info)]
		[SerializeField]
		public float _speedDecelerationMultiplier = 1;
		public float SpeedDecelerationMultiplier => Mathf.Abs(_speedDecelerationMultiplier);
		[InspectorHelpBox("This value will be multiplied to the lane change duration." +
		                  "\n\n<0 will reduce the speed" +
		                  "\n0 will prevent to change lane" +
		                  "\n1 will keep the default speed" +
		                  "\n>1 will increase the speed", InspectorHelpBoxAttribute.MessageTypes.Info)]
		[SerializeField]
		private int _changeLaneSpeedModifier = 1;
		/// <summary>
		/// Stored as an int, so only whole values can be entered. Negatives become reciprocals, so
		/// −4 gives 0.25, while 3 gives 3 and 0 gives 0.
		/// </summary>
		public float LaneChangeSpeedModifier => _changeLaneSpeedModifier >= 0
			? Mathf.Abs(_changeLaneSpeedModifier)
			: 1f / Mathf.Abs(_changeLaneSpeedModifier);
	}
}
