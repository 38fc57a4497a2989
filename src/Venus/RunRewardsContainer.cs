namespace NORLAFEN.Venus
{
    /// <summary>
    /// The rewards of a run; its experience went to the character that played it.
    /// </summary>
    public class RunRewardsContainer : RewardsContainer
    {
        public string PlayedCharacterID;
    }
}
