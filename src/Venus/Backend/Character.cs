/*
 * Holds a character's ID, level, current experience and the experience that level requires.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using NORLAFEN.RunnerCore.BuildingBlocks;

namespace NORLAFEN.Venus.Backend
{
	public struct Character
	{
		public string ID;
		public int Level;
		public int Experience;
		public int LevelExperienceRequired;
	}
}
