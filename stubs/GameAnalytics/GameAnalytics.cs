// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): no service is contacted; every event the
// game reports is recorded as a readable line in GameAnalytics.Events, e.g.
// "resource:Sink:Coins:100:character:Harry", "design:chestOpened:CHEST_1", "progression:Start:Level_04[:score]".
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType { Source, Sink }
	public enum GAProgressionStatus { Start, Complete, Fail }

	public static class GameAnalytics
	{
		public static readonly List<string> Events = new List<string>();

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Events.Add("resource:" + flowType + ":" + currency + ":" + amount.ToString(CultureInfo.InvariantCulture) + ":" + itemType + ":" + itemId);
		}

		public static void NewDesignEvent(string eventName)
		{
			Events.Add("design:" + eventName);
		}

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01)
		{
			Events.Add("progression:" + status + ":" + progression01);
		}

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score)
		{
			Events.Add("progression:" + status + ":" + progression01 + ":" + score);
		}
	}
}
