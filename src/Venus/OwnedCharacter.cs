namespace NORLAFEN.Venus
{
    /// <summary>
    /// A character of the player's inventory, with its config.
    /// </summary>
    public struct OwnedCharacter
    {
        public string ID;
        public CharacterConfig Config;
        public int Level;
        public int Experience;
        public int LevelExperienceRequired;
    }
}
