using GameSparks.Api.Requests;

namespace NORLAFEN.Venus.Backend
{
    public class GamesparkLeaderboardFetcher : GamesparkEventProcess<LevelLeaderboard, GamesparkLeaderboardFetcher.Response>
    {
        public class Response
        {
            public LeaderboardEntry[] Entries = null;
        }

        public string Map;
        public string Level;
        public bool Social;

        protected override string EventKey { get { return "LeaderboardFetch"; } }

        protected override void SetAttributes(LogEventRequest request)
        {
            request.SetEventAttribute("Leaderboard", GamesparkHelper.MakeLevelLeaderboardKey(Map, Level));
            request.SetEventAttribute("Social", Social ? 1 : 0);
        }

        protected override LevelLeaderboard Convert(Response response)
        {
            return new LevelLeaderboard()
            {
                Map = Map,
                Level = Level,
                Entries = response.Entries
            };
        }
    }
}
