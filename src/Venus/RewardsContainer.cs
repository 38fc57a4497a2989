using NORLAFEN.Venus.Backend;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// What the player was granted: items and experience, step by step through the levels gained.
    /// </summary>
    public class RewardsContainer
    {
        public CatalogItemWithAmount[] Items = new CatalogItemWithAmount[0];
        public ExperienceRewardStep[] ExperienceSteps = new ExperienceRewardStep[0];
        public int TotalExperienceGained;

        public bool HasItems => Items.Length > 0;

        public bool HasExperience => ExperienceSteps.Length > 0;
    }
}
