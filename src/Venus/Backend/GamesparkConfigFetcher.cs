using System;
using System.Globalization;

namespace NORLAFEN.Venus.Backend
{
    public class GamesparkConfigFetcher : GamesparkEventProcess<Config, GamesparkConfigFetcher.Response>
    {
        public class Response
        {
            public bool NextMapUnlockEnabled = false;
            public string NextMapUnlockDate = null;
        }

        protected override string EventKey { get { return "ConfigFetch"; } }

        protected override Config Convert(Response response)
        {
            return new Config()
            {
                NextMapUnlockEnabled = response.NextMapUnlockEnabled,
                NextMapUnlockDate = DateTime.Parse(response.NextMapUnlockDate, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
            };
        }
    }
}
