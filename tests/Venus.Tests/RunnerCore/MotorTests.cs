using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Character;
using UnityEngine;
using Xunit;

namespace Venus.Tests.RunnerCore
{
	public class MotorTests : EngineTest
	{
		[Fact]
		public void MotorRunsForwardAndAcceleratesToItsTargetSpeed()
		{
			Runner.MakeGround();
			var motor = Runner.MakeCharacter(Vector3.zero);
			Runner.Run(motor, 30);
			Assert.InRange(motor.Velocity.z, 1f, motor.ForwardSpeedTarget - 1f);
			Runner.Run(motor, 150);
			Assert.Same(motor.StateRunning, motor.CurrentState);
			Assert.True(motor.Grounded);
			Assert.Equal(motor.ForwardSpeedTarget, motor.Velocity.z, 1);
			Assert.InRange(motor.ForwardSpeedTarget, motor.Config.InitialTargetSpeed, motor.Config.FinalTargetSpeed);
			Assert.InRange(motor.WorldPlacerPosition.y, 0f, 0.05f);
			Assert.InRange(motor.WorldPlacerPosition.z, 50f, 70f);
		}

		[Fact]
		public void JumpRisesToTheHeightJumpUtilsGivesAndLandsBackInRunning()
		{
			Runner.MakeGround();
			var motor = Runner.MakeCharacter(Vector3.zero);
			Runner.Run(motor, 30);
			Assert.True(motor.ProcessInput(SwipeDir.Up));
			Assert.False(motor.ProcessInput(SwipeDir.Up));
			float top = 0;
			bool fell = false;
			Runner.Run(motor, 120, () =>
			{
				top = Mathf.Max(top, motor.WorldPlacerPosition.y);
				fell |= motor.CurrentState == motor.StateFalling;
				return motor.CurrentState == motor.StateRunning;
			});
			float height = motor.Config.DefaultJumpHeight, gravity = motor.Config.Gravity;
			Assert.Equal(JumpUtils.RelativeJumpY(JumpUtils.JumpApexTime(height, gravity), height, gravity), top, 0.2f);
			Assert.True(fell);
			Assert.Same(motor.StateRunning, motor.CurrentState);
			Assert.InRange(motor.WorldPlacerPosition.y, 0f, 0.05f);
		}

		[Fact]
		public void DiveBecomesARollThatEndsAfterItsDuration()
		{
			Runner.MakeGround();
			var motor = Runner.MakeCharacter(Vector3.zero);
			Runner.Run(motor, 10);
			motor.ProcessInput(SwipeDir.Up);
			Runner.Run(motor, 10);
			Assert.True(motor.ProcessInput(SwipeDir.Down));
			Assert.Same(motor.StateDiving, motor.CurrentState);
			Runner.Run(motor, 60, () => motor.CurrentState == motor.StateRolling);
			Assert.Same(motor.StateRolling, motor.CurrentState);
			Assert.Equal(2 * motor.CapsuleRadius, motor.GetComponent<CapsuleCollider>().height);
			int frames = Runner.Run(motor, 120, () => motor.CurrentState != motor.StateRolling);
			Assert.Same(motor.StateRunning, motor.CurrentState);
			Assert.InRange(frames * EngineHost.FrameStep, motor.Config.RollDuration, motor.Config.RollDuration + 2 * EngineHost.FrameStep);
			Assert.Equal(2f, motor.GetComponent<CapsuleCollider>().height);
		}

		[Fact]
		public void FrontalImpactWithABlockRaisesOnFrontalImpact()
		{
			var ground = Runner.MakeGround(100, (new Vector3i(0, 0, 10), new Vector3i(1, 1, 1)));
			var motor = Runner.MakeCharacter(Vector3.zero);
			CharacterMotorEvents.CollisionEventData? impact = null;
			motor.GetComponent<CharacterMotorEvents>().OnFrontalImpact.AddListener(data => impact = data);
			Runner.Run(motor, 180, () => impact.HasValue);
			Assert.Same(ground.Blocks[1], impact.Value.Block);
			Assert.Equal(ImpactLocationType.Frontal, impact.Value.ImpactLocation);
			Assert.False(motor.IsActive);
			Assert.InRange(motor.WorldPlacerPosition.z, 30f - motor.CapsuleRadius - 0.05f, 30f - motor.CapsuleRadius);
		}

		[Fact]
		public void JumpPadSendsTheCharacterAlongItsDeterministicCurve()
		{
			Runner.MakeGround();
			var pad = new GameObject("JumpPad");
			pad.transform.position = new Vector3(0, 0, 30);
			pad.AddComponent<CharacterTrigger>();
			var jumpPad = pad.AddComponent<JumpPad>();
			var motor = Runner.MakeCharacter(Vector3.zero);
			Runner.Run(motor, 180, () => motor.CurrentState == motor.StateDeterministicJumping);
			Assert.Same(motor.StateDeterministicJumping, motor.CurrentState);
			Vector3 top = Vector3.zero;
			Runner.Run(motor, 120, () =>
			{
				if (motor.WorldPlacerPosition.y > top.y) top = motor.WorldPlacerPosition;
				return motor.CurrentState == motor.StateRunning;
			});
			float apexTime = JumpUtils.JumpApexTime(jumpPad.Height, motor.Config.Gravity);
			Assert.Equal(jumpPad.Height, top.y, 0.05f);
			Assert.Equal(31.5f + apexTime * jumpPad.Speed, top.z, 0.5f);
			Assert.Same(motor.StateRunning, motor.CurrentState);
		}
	}
}
