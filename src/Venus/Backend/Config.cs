/*
 * Holds backend config: whether the next map unlock is enabled, and the DateTime for that unlock.
 */
using System;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Core;

namespace NORLAFEN.Venus.Backend
{
	public struct Config
	{
		public bool NextMapUnlockEnabled;
		public DateTime NextMapUnlockDate;
	}
}
