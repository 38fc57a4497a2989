using GameSparks.Api.Requests;
using GameSparks.Core;

namespace NORLAFEN.Venus.Backend
{
    public class GamesparkCharacterFetcher : GamesparkEventProcess<Character[], GamesparkCharacterFetcher.Response>
    {
        public class Response
        {
            public Character[] Characters = null;
        }

        protected override string EventKey { get { return "CharacterFetch"; } }

        protected override Character[] Convert(Response response)
        {
            return response.Characters;
        }
    }

    public class GamesparkCharacterToggler : GamesparkEventProcess
    {
        public enum Action
        {
            Unlock,
            Lock
        }

        public Action Mode;
        public string Kind;

        protected override string EventKey { get { return Mode == Action.Unlock ? "CharacterUnlock" : "CharacterLock"; } }

        protected override void SetAttributes(LogEventRequest request)
        {
            request.SetEventAttribute("Kind", Kind);
        }

        protected override Error? MapError(GSData errors)
        {
            switch (errors.GetString("Kind"))
            {
                case "invalid": return Error.CharacterInvalid;
                case "already_unlocked": return Error.CharacterAlreadyUnlocked;
                case "not_unlocked": return Error.CharacterNotLocked;
            }
            return null;
        }
    }
}
