/*
 * A serializable collision snapshot for one frame. It holds frontal, side and bottom hit flags,
 * the impact velocity, and the blocks and rigidbodies involved. A lower-frontal flag comes with
 * its target root Y and rigidbody.
 */
using System;
using UnityEngine;
using NORLAFEN.RunnerCore.BuildingBlocks;

namespace NORLAFEN.RunnerCore.Character
{
	[Serializable]
	public struct ImpactFrameState
	{
		public bool Frontal;
		public bool Side;
		public bool Bottom;
		public Vector3 ImpactVelocity;
		public Block FrontalBlock;
		public Block BottomBlock;
		public Rigidbody FrontalRigidbody;
		public bool LowerFrontal;
		public float LowerFrontalTargetRootY;
		public Rigidbody LowerRigidbody;
	}
}
