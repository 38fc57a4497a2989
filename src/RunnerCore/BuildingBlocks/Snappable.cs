/*
 * Rounds positions to the world cell grid per axis, with optional half-cell steps on Y and Z; the
 * instance fields hold per-object snapping choices.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	[SelectionBase]
	public class Snappable : MonoBehaviour 
	{
		public static Vector3 Snap(Vector3 p, bool snapX = true, bool snapY = true, bool snapZ = true, bool halfSnapZ = false, bool halfSnapY = false)
		{
			float x, y, z;
			x = Mathf.Round(p.x / WorldConstants.CellWidth) * WorldConstants.CellWidth;

			float heightFactor = halfSnapY ? WorldConstants.CellHeight / 2 : WorldConstants.CellHeight;
			// Example: with CellHeight 2, y 3.4 snaps to 4; with halfSnapY the step is 1, so it
			// snaps to 3.
			y = Mathf.Round(p.y / heightFactor) * heightFactor;

			float depthFactor = halfSnapZ ? WorldConstants.HalfCellDepth : WorldConstants.CellDepth;
			z = Mathf.Round(p.z / depthFactor) * depthFactor;
			
			p = new Vector3(snapX ? x : p.x, snapY ? y : p.y, snapZ ? z : p.z);
			return p;
		}

		public bool SnapX = true;
		public bool SnapY = true;
		public bool SnapZ = true;
		public bool HalfSnapZ = false;
		public bool HalfSnapY = false;
	}
}
