/*
 * Spawns entities in a row from the spawner toward a cell offset, placing one entity at each
 * spacing step. The row is mirrored by flipping the offset's x.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// spawns contiguous entities from 0 to endcelloffset. Automatically handles spacing between and in cells </summary>
	public class EntityLine : EntitySpawnerBase
	{
		[SerializeField, Range(1, 5)] int _spacing = 2;
		[SerializeField] Vector3 _endCellOffset = new Vector3(0, 0, 4);

		public Vector3 EndCellOffset { get { return _endCellOffset; } set { _endCellOffset = value; } }

		public override void MirrorCallback()
		{
			base.MirrorCallback();
			// Negating x moves the end of the row to the opposite side. Base mirroring swaps the
			// lead-in side.
			_endCellOffset.x = -_endCellOffset.x;
		}

		protected override IEnumerable<SpawnConfig> SpawnConfigEnumerator()
		{
			if (EntityType == null)
			{
				yield break;
			}
            
			if (_spacing < .1f)
			{
				yield break;
			}

			var leadInConfig = SpawnLeadInEntity();
			if (leadInConfig != null)
			{
				yield return leadInConfig.Value;
			}

			Vector3 delta = _endCellOffset;
			// A near-zero length stops here after the lead-in has already been yielded. A negative
			// z gives a negative count, so the loop below does not run.
			if (Mathf.Abs(delta.z) < .1f)
			{
				yield break;
			}

			float count = _endCellOffset.z / _spacing;
			for (int i = 0; i < count; ++i)
			{
				// Worked example with _spacing 2 and z 4: count is 2, and t is 0.125 and then
				// 0.625. The points land at z 0.5 and 2.5 cells, which CellSize then scales to
				// world units.
				float t = (i + .5f / _spacing) / (_endCellOffset.z / _spacing);
				Vector3 localP = Vector3.Lerp(Vector3.zero, _endCellOffset, t);
				localP = Vector3.Scale(localP, WorldConstants.CellSize);

				yield return new SpawnConfig()
				{
					LocalPosition = localP,
					Entity = EntityType
				};
			}
		}
	}
}
