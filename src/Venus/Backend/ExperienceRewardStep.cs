/*
 * One step: whether a level-up happened, the level, its target, and the experience before and
 * after.
 */
namespace NORLAFEN.Venus.Backend
{
	public struct ExperienceRewardStep
	{
		public bool Leveled;
		public int Level;

		public int ExperienceTarget;
		public int ExperienceBefore;
		public int ExperienceAfter;
	}
}
