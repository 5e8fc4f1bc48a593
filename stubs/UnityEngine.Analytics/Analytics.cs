// Stand-in for the engine's analytics service: records and logs each custom event with its data.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult { Ok }

	public class SentEvent {
		public string name;
		public IDictionary<string, object> data;
	}

	public static class Analytics {
		public static readonly List<SentEvent> events = new List<SentEvent>();

		public static AnalyticsResult CustomEvent(string eventName, IDictionary<string, object> eventData) {
			events.Add(new SentEvent { name = eventName, data = eventData });
			Debug.Log("Analytics: " + eventName + " {" + string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value)) + "}");
			return AnalyticsResult.Ok;
		}
	}
}
