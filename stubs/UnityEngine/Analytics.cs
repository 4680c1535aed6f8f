// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): the events the game sends are not
// sent anywhere; each one is printed with Debug.Log. Only the calls the game makes: CustomEvent,
// SetUserId.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		InvalidData,
	}

	public static class Analytics
	{
		static string _userId = string.Empty;

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (string.IsNullOrEmpty(customEventName))
				return AnalyticsResult.InvalidData;

			string data = eventData == null ? string.Empty
				: string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));

			Debug.Log("Analytics: CustomEvent \"" + customEventName + "\" {" + data + "} user \"" + _userId + "\"");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserId(string userId)
		{
			_userId = userId ?? string.Empty;

			Debug.Log("Analytics: SetUserId \"" + _userId + "\"");
			return AnalyticsResult.Ok;
		}
	}
}
