// The game's analytics: one event a call, sent with its values to the analytics service.
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public static class eAnalytics {
	
	private static bool debug = false;
	
	public static void GameStart() {
		// Round start and end send only the event name, with no values.
		Send("game_start", new Dictionary<string, object>());
	}
	
	public static void GameOver() {
		Send("game_over", new Dictionary<string, object>());
	}
	
	public static void ScreenVisit(string screen) {
		Send("screen_visit", new Dictionary<string, object> { { "screen_name", screen } });
	}
	
	/// <summary>
	/// Purchases and earned items share the "item_acquired" event and differ only in currency type
	/// and transaction context.
	/// </summary>
	public static void ItemAcquiredPurchased(string id) {
		Send("item_acquired", new Dictionary<string, object> { { "currency_type", "premium" }, { "transaction_context", "purchase" }, { "item_id", id } });
	}
	
	public static void ItemAcquiredEarned(string id) {
		Send("item_acquired", new Dictionary<string, object> { { "currency_type", "soft" }, { "transaction_context", "earned" }, { "item_id", id } });
	}
	
	/// <summary>
	/// Rewarded-ad and timed coin grants also go out as "item_acquired" with item_id "coins",
	/// carrying the amount and the balance passed in.
	/// </summary>
	public static void CurrencyAcquiredRewardedAd(int amount, int balance) {
		Send("item_acquired", new Dictionary<string, object> { { "currency_type", "soft" }, { "transaction_context", "rewarded_ad" }, { "item_id", "coins" }, { "amount", amount }, { "balance", balance } });
	}
	
	public static void CurrencyAcquiredTimed(int amount, int balance) {
		Send("item_acquired", new Dictionary<string, object> { { "currency_type", "soft" }, { "transaction_context", "timed" }, { "item_id", "coins" }, { "amount", amount }, { "balance", balance } });
	}
	
	private static void Send(string eventName, Dictionary<string, object> data) {
		// The result is only logged, and only when debug is on; the caller never learns whether
		// sending failed.
		AnalyticsResult result = Analytics.CustomEvent(eventName, data);
		if(debug) Debug.Log("EANALYTICS: " + eventName + ": " + result);
	}
	
}
