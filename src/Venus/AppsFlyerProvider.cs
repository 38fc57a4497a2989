/*
 * Forwards analytics events to AppsFlyer as rich events, turning every value into its string form
 * and putting an optional prefix before the name.
 */
using System.Collections.Generic;

namespace NORLAFEN.Venus
{

    public class AppsFlyerProvider : IAnalyticsProvider
    {
        #region Variables
        Dictionary<string, string> _convertedData = new Dictionary<string, string>();
        string _prefix = string.Empty;
        #endregion

        #region Initialization
        public void SetEventNamePrefix(string prefix)
        {
            // With prefix "game", event "start" is sent as "game_start"; until this is called,
            // names go out without a prefix.
            _prefix = prefix + "_";
        }
        #endregion

        #region IAnalyticsProvider implementation

        void IAnalyticsProvider.PostEvent(string name, IDictionary<string, object> eventData)
        {
            // The same dictionary is reused for every event, so it is emptied first to keep keys
            // from the previous event out of this one.
            _convertedData.Clear();
            if (eventData != null)
            {
                foreach (var entry in eventData)
                {
                    _convertedData.Add(entry.Key, entry.Value.ToString());
                }
            }
            AppsFlyer.trackRichEvent(_prefix + name, _convertedData);
        }

        #endregion
    }

}
