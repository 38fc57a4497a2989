/*
 * Holds whether unlocking the next map is enabled and its DateTime, inside a nested struct.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public struct ConfigSystemData
	{
		public UnlockNextMapData UnlockNextMap;

		public struct UnlockNextMapData
		{
			public bool Enabled;
			public DateTime Date;
		}
	}
}
