// Stand-in for Unity's analytics service (UnityEngine.Analytics): events are printed with their data,
// nothing is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        InvalidData
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder line = new StringBuilder("[analytics] " + customEventName);
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                    line.Append(' ').Append(pair.Key).Append('=').Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            Console.WriteLine(line.ToString());
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult FlushEvents()
        {
            // Does nothing and reports Ok; Unity Analytics sends its queued events on.
            return AnalyticsResult.Ok;
        }
    }
}
