/*
 * Navigation state carrying the level to play and whether it is a retry.
 */
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
    public class PlayLevelContext : StateInfo
    {
        public LevelInfo LevelInfo;
        public bool IsRetry = false;
    }
}
