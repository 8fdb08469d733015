// Stand-in for the maker's analytics service (MirevexAnalytics): logs each event with its parameters.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace MirevexAnalytics
{
    public static class MirevexAnalyticsService
    {
        const string DEBUG_LOG_PREFIX = "[MirevexAnalytics] ";

        #region Public_Methods

        public static void LogEvent(string eventName, IDictionary<string, object> parameters)
        {
            StringBuilder line = new StringBuilder(DEBUG_LOG_PREFIX).Append(eventName);
            if (parameters != null)
            {
                string separator = " {";
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    line.Append(separator).Append(parameter.Key).Append('=').Append(parameter.Value);
                    separator = ", ";
                }
                if (parameters.Count > 0)
                    line.Append('}');
            }
            Debug.Log(line.ToString());
        }

        #endregion
    }
}
