/*
 * Nests map progress. The root holds maps, and each map has a name, a star count, and separate
 * normal and bonus groups. Each group holds its own stars and a per-level array of score, stars
 * and run counts.
 */
using UnityEngine;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace NORLAFEN.Venus.Backend
{
	public struct MapProgression
	{
		public MapProgressionMap[] Maps;
	}

	public struct MapProgressionMap
	{
		public string Name;

		public int Stars;

		public MapProgressionMapGroup Normal;

		public MapProgressionMapGroup Bonus;
	}

	public struct MapProgressionMapGroup
	{
		public int Stars;

		public MapProgressionMapGroupLevel[] Levels;
	}

	public struct MapProgressionMapGroupLevel
	{
		public int Score;

		public int Stars;

		public int Runs;
	}
}
