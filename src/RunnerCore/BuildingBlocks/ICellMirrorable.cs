/*
 * Exposes one read-only integer, MirrorCellWidth.
 */
using UnityEngine;


namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public interface ICellMirrorable
	{
		int MirrorCellWidth { get; }
	}
}
