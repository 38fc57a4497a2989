/*
 * One leaderboard row: rank, score, and the player's ID and name.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace NORLAFEN.Venus.Backend
{
	public struct LeaderboardEntry
	{
		public int Rank;
		public int Score;
		public string PlayerID;
		public string PlayerName;
	}
}
