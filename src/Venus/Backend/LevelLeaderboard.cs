/*
 * A leaderboard for one map and level, holding its entries as an array.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace NORLAFEN.Venus.Backend
{
	public struct LevelLeaderboard
	{
		public string Map;
		public string Level;
		public LeaderboardEntry[] Entries;
	}
}
