/*
 * Helpers shared by the GameSparks processes: building level leaderboard keys, turning response
 * error data into an Error, and deserialising script data. Also provides the websocket proxy
 * switch that the bootstrap checks before initialising the SDK.
 */
using GameSparks.Core;

using System.Text;

namespace NORLAFEN.Venus.Backend
{
    public static class GamesparkHelper
    {
        public const string LevelLeaderboardPrefix = "LevelScore";

        /// <summary>
        /// For map "forest" and level "3" this yields "LevelScore.forest_3".
        /// </summary>
        public static string MakeLevelLeaderboardKey(string map, string level)
        {
            return string.Format("{0}.{1}_{2}", LevelLeaderboardPrefix, map, level);
        }

        /// <summary>
        /// Fallback after a process has checked its own error codes. Keys are tested in order:
        /// authentication NOTAUTHORIZED gives NotAuthenticated, eventKey UNKNOWN gives Invalid,
        /// error timeout gives Timeout, and anything else gives Unknown.
        /// </summary>
        public static Error MakeDefaultError(GSData errors)
        {
            switch (errors.GetString("authentication"))
            {
                case "NOTAUTHORIZED": return Error.NotAuthenticated;
            }

            switch (errors.GetString("eventKey"))
            {
                case "UNKNOWN": return Error.Invalid;
            }

            switch (errors.GetString("error"))
            {
                case "timeout": return Error.Timeout;
            }

            return Error.Unknown;
        }

        public static T DeserializeScriptData<T>(GameSparks.Core.GSTypedResponse response) where T : class
        {
            // Returns null when there is no script data. Each caller decides whether that means
            // defaults or a rejection.
            if (response.ScriptData == null)
                return null;

            return BackendHelper.DeserializeJSON<T>(response.ScriptData.JSON);
        }
    }

    public class GamesparkWebsocketProxyOverride
    {
        public static System.Net.EndPoint Endpoint { get { return null; } }
        /// <summary>
        /// The bootstrap sets GameSparksWebSocket.Proxy from Endpoint only when this returns true;
        /// as shown, it returns false.
        /// </summary>
        public static bool IsEnabled { get { return false; } }
    }
}
