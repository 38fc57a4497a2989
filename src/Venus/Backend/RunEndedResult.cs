/*
 * Results of ending a run: run reward items, player experience with its reward items, and
 * character experience.
 */
namespace NORLAFEN.Venus.Backend
{
	public struct RunEndedResult
	{
		public CatalogItemWithAmount[] RunRewardItems;

		public CatalogItemWithAmount[] PlayerExperienceRewardItems;
		public ExperienceReward PlayerExperience;

		public ExperienceReward CharacterExperience;
	}
}
