/*
 * Holds player energy, level, experience and the experience that level requires.
 */
namespace NORLAFEN.Venus.Backend
{
	public struct Player
	{
		public int Energy;

		public int Level;
		public int Experience;
		public int LevelExperienceRequired;
	}
}
