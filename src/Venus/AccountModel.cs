/*
 * Plain data holders. Account holds identity and login-link flags. Player holds progression and
 * starts at level 1 with 25 energy and no experience.
 */
namespace NORLAFEN.Venus
{
    public class Account
    {
        public string UID = string.Empty;
        public string Name = string.Empty;
        public bool HasUsernameAndPassword;
        public bool IsFacebookConnected;
        public string FacebookID = string.Empty;
    }

    public class Player
    {
        public int Experience = 0;
        public int ExperienceRequiredForLevel = 0;
        public int Energy = 25;
        public int Level = 1;
    }
}
