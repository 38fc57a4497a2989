/*
 * Registers a debug entry whose SetupCategory adds no displays to the menu.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace NORLAFEN.Venus
{
	public class DebugPerformances : DebugEntry
	{
		private const string kCategory1Name = "On Screen Info";

		private const string kCategory2Name = "Device Quality Settings";

		public override void SetupCategory( DebugMenuSlice s )
		{
		}
	}
}
