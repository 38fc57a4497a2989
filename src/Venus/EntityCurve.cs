using UnityEngine;
using System.Collections;
using NORLAFEN.Components.Pooling;
using NORLAFEN.RunnerCore.Entities;
using System.Collections.Generic;
using System.Linq;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.Common;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// Use this to spawn an entity per lane for one cell, making it contour the jump curve of the player's jump
	/// if a jump curve is present, then copy those parameters, otherwise just fall to 0 units of Y
	/// </summary>
	public class EntityCurve : EntitySpawnerBase
	{
		public enum AnchorType
		{
			Start, Middle,
		}

		/// <summary>
		/// Curve inputs come from motor defaults or an attached jump curve. EndOffsetY is the
		/// landing height relative to takeoff.
		/// </summary>
		public struct CurveParams
		{
			public float Gravity;
			public float Speed;
			public float Height;

			public bool OwnedByJumpCurve;
			public float EndOffsetY;
			public float AnchorOffsetZ;

			/// <summary>
			/// Middle shifts the curve back by apex time times speed, so the apex sits at z 0. E.g.
			/// apex time 0.2 at speed 25 gives -5.
			/// </summary>
			public float ComputeAnchorOffsetZ(EntityCurve.AnchorType anchor)
			{
				if (anchor == EntityCurve.AnchorType.Start)
					return 0;
				
				if (anchor == EntityCurve.AnchorType.Middle)
				{
					// you can compute this symetrically from time offsets and u d timimgs with the updown time
					float updowntime = JumpUtils.JumpApexTime(Height, Gravity) * 2;
					// now we just know that the anchor offset z is -.5 of updowntime
					return -.5f * updowntime * Speed;
				}

				return 0;
			}

			public float ComputeDuration()
			{
				float duration = JumpUtils.JumpTime(
					0,
					EndOffsetY,
					Height,
					Gravity);

				// When JumpTime gives NaN, the flight is treated as landing at takeoff height,
				// taking twice the apex time.
				if (float.IsNaN(duration))
				{
					duration = JumpUtils.JumpApexTime(Height, Gravity) * 2;
				}

				return duration;
			}
		}

		[SerializeField] float _coinSpacing = 1;
		[SerializeField] EntityType _apexEntityType;
		[SerializeField] float _offsetY = 0;
		[SerializeField] AnchorType _anchor = AnchorType.Start;
        
		IJumpCurve _cachedJumpCurve;
		public IJumpCurve JumpCurveOrNull
		{
			get
			{
				return gameObject.CacheComponent(ref _cachedJumpCurve);
			}
		}

		public float OffsetY { get { return _offsetY; } set { _offsetY = value; } }

		protected override void Awake()
		{
			base.Awake();
		}

		protected override IEnumerable<SpawnConfig> SpawnConfigEnumerator()
		{
			// The apex entity alone is enough to go on. The coin loops below are skipped when
			// EntityType is null.
			if (_apexEntityType == null && EntityType == null)
			{
				// nothing to do here, no entities to spawn
                yield break;
            }

			CurveParams curveParams = ComputeCurveParams();
			

			var leadInConfig = SpawnLeadInEntity(curveParams.AnchorOffsetZ);
			if (leadInConfig != null)
			{
				yield return leadInConfig.Value;
			}

			// IMPORTANT: we need this for each spawn position to compensate for the player's depth inside the lane
			Vector3 middleCellOffset = new Vector3(0, 0, 1.5f);
            
			float jumpApexTime = JumpUtils.JumpApexTime(curveParams.Height, curveParams.Gravity);
			// Clamped above zero so deltaT stays positive and both loops end.
			float spacing = Mathf.Max(.1f, _coinSpacing * 3);
			float t = 0;
            
			// give it a current time, it will output a computed position for that time along with the delta went to next position (positions are generated based on spacing)
			Vector3 p;
			float deltaT;
            
			if (EntityType != null)
			{
				while (t < jumpApexTime)
				{
					ComputePositionAndDelta(t, curveParams, spacing, out p, out deltaT);
					Vector3 entityPosition = p + middleCellOffset;
					yield return new SpawnConfig()
					{
						Entity = EntityType,
						LocalPosition = entityPosition
					};

					// Stop when the next coin would fall within 0.8 deltaT of the apex, so it
					// doesn't crowd the apex entity.
					if (t + 1.8f * deltaT > jumpApexTime)
					{
						break;
					}
					t += deltaT;
				}
			}

			// With the Middle anchor the z terms cancel, which puts the apex at z 0 before the
			// cell offset.
			Vector3 apexPosition = new Vector3(0, curveParams.Height, jumpApexTime * curveParams.Speed + curveParams.AnchorOffsetZ) + middleCellOffset;
			yield return new SpawnConfig()
			{
				Entity = _apexEntityType ?? EntityType,
				LocalPosition = apexPosition
			};
			

			if (EntityType != null)
			{
				// mirror t around jumpApexTime to iterate in the second half
				t = jumpApexTime * 2 - t;

				float duration = curveParams.ComputeDuration();

				// The 0.01 tolerance keeps a coin whose time lands on the end despite float drift.
				while (t < duration + .01f)
				{
					ComputePositionAndDelta(t, curveParams, spacing, out p, out deltaT);
					yield return new SpawnConfig()
					{
						Entity = EntityType,
						LocalPosition = p + middleCellOffset
					};
					t = t + deltaT;
				}
			}
		}

		protected override void OnDrawGizmos()
		{
			CurveParams curveParams = ComputeCurveParams();

			float jumpDuration = curveParams.ComputeDuration();

			Vector3 p0 = transform.position + new Vector3(0, 0, 1.5f);
			System.Func<float, Vector3> f = (t) =>
			{
				float height = JumpUtils.EvaluateJump(0, curveParams.EndOffsetY, curveParams.Gravity, jumpDuration, t);
				return p0 + new Vector3(0, height, t * curveParams.Speed + curveParams.AnchorOffsetZ);
			};

			var from = 0f;
			var to = jumpDuration;
			var sampleCount = 20;
                
			DebugUtils.DrawFunction(
				f,
				from,
				to,
				sampleCount,
				Gizmos.DrawLine);

			base.OnDrawGizmos();
		}

		public CurveParams ComputeCurveParams()
		{
			// Without an instantiated manager fixed defaults are used. EndOffsetY and
			// AnchorOffsetZ stay 0, so _offsetY and _anchor have no effect.
			if (!RunnerCoreManager.IsInstantiated())
			{
				return new CurveParams()
				{
					Gravity = -120,
					Speed = 25,
					Height = 3
				};
			}

			CharacterMotorConfig motorConfig = RunnerCoreManager.Instance.MotorConfig;
			IJumpCurve jumpCurve = JumpCurveOrNull;
			CurveParams curveParams = new CurveParams()
			{
				Gravity = motorConfig.Gravity,
				OwnedByJumpCurve = jumpCurve != null
			};
			// An attached jump curve overrides speed, height and end offset, and _offsetY and
			// _anchor are then ignored.
			if (jumpCurve == null)
			{
				curveParams.Speed = motorConfig.DefaultRunSpeed;
				curveParams.Height = motorConfig.DefaultJumpHeight;
				curveParams.EndOffsetY = _offsetY;

				curveParams.AnchorOffsetZ = curveParams.ComputeAnchorOffsetZ(_anchor);
			}
			else
			{
				curveParams.Speed = jumpCurve.Speed;
				curveParams.Height = jumpCurve.Height;
				curveParams.EndOffsetY = jumpCurve.EndOffsetY;

				// we give up, trying hard to get good looking results with given anchor types with victory roll jump curve doesn't work
				curveParams.AnchorOffsetZ = 0;
			}
			return curveParams;
		}

		/// <summary>
		/// Samples the curve 0.1 ahead to estimate speed along the arc, so entities end up about
		/// spacing apart on the arc, not in z. E.g. a flat run at speed 25 with spacing 3 gives
		/// deltaT 0.12.
		/// </summary>
		private static void ComputePositionAndDelta(float currentT, CurveParams curveParams, float spacing, out Vector3 position, out float deltaT)
		{
			Vector3 p = new Vector3(0, JumpUtils.RelativeJumpY(currentT, curveParams.Height, curveParams.Gravity), currentT * curveParams.Speed);
			Vector3 pPlusTenth = new Vector3(0, JumpUtils.RelativeJumpY(currentT + .1f, curveParams.Height, curveParams.Gravity), (currentT + .1f) * curveParams.Speed);
            
			float speedbutforreal = (p - pPlusTenth).magnitude / .1f;
			deltaT = spacing / speedbutforreal; // we're basically doing 1 /mu, so it's as if the speeds was divided between velocity
			position = p;
			position.z = position.z + curveParams.AnchorOffsetZ;
		}
	}
}
