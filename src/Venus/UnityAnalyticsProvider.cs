/*
 * Sends analytics events through Unity Analytics custom events, with an optional prefix on the
 * event name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace NORLAFEN.Venus
{

    public class UnityAnalyticsProvider : IAnalyticsProvider
    {

        #region Variables

        string _prefix = string.Empty;

        #endregion

        #region Initialization

        public void SetEventNamePrefix (string prefix)
        {
            // Appends an underscore, so prefix "game" turns event "run" into "game_run".
            _prefix = prefix + "_";
        }

        #endregion

        #region IAnalyticsProvider implementation

        void IAnalyticsProvider.PostEvent (string name, IDictionary<string, object> eventData)
        {
            AnalyticsResult result = UnityEngine.Analytics.Analytics.CustomEvent(_prefix + name, eventData);
            // Any result other than Ok is logged as a warning naming the unprefixed event; the
            // event is not retried.
            if (result != AnalyticsResult.Ok)
            {
                Debug.LogWarning ("Unable to send " + name + " analytics. Reason: " + result);
            }
        }

        #endregion

    }

}
