using GameSparks.Api.Requests;
using GameSparks.Core;

namespace NORLAFEN.Venus.Backend
{
    public class GamesparkAchievementUnclaimer : GamesparkEventProcess
    {
        public string ID;

        protected override string EventKey { get { return "AchievementUnclaim"; } }

        protected override void SetAttributes(LogEventRequest request)
        {
            request.SetEventAttribute("ID", ID);
        }

        protected override Error? MapError(GSData errors)
        {
            switch (errors.GetString("ID"))
            {
                case "not_found": return Error.AchievementNotFound;
                case "not_claimed": return Error.AchievementNotClaimed;
            }
            return null;
        }
    }
}
