namespace NORLAFEN.Venus
{
    /// <summary>
    /// A player the social system knows: the player self or a friend.
    /// </summary>
    public class SocialIdentity
    {
        public bool IsPlayer;
        public string ID;
        public string Name;
        public string ImageURL;
    }
}
