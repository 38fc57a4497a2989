using System;
using UnityEngine;
using NORLAFEN.RunnerCore.Characters;
using NORLAFEN.RunnerCore.Tracks;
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
