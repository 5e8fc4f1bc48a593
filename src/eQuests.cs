// The game's quests: events counted by the games service, the quest badge and the quests screen with its rewards.
using UnityEngine;
using GooglePlayGames.BasicApi;

public static class eQuests {
	
	private static bool debug = false;
	
	public static int activeQuests;
	public static bool canCollect;
	
	public delegate void QuestEventHandler(string rewardData);
	
	public static event QuestEventHandler onClaimed;
	
	public static void IncrementEvent(string eventId, uint steps) {
		if(!eSocial.LoggedIn()) return;
		eSocial.client.IncrementEvent(eventId, steps);
		if(debug) Debug.Log("EQUESTS: " + eventId + " +" + steps);
		// Recounted after each increment, so activeQuests and canCollect reflect the new event
		// count.
		UpdateQuests();
	}
	
	public static void UpdateQuests() {
		// Cleared before the sign-in check, so a signed-out player shows no badge rather than
		// stale counts.
		activeQuests = 0;
		canCollect = false;
		if(!eSocial.LoggedIn()) return;
		
		foreach(Quest quest in eSocial.client.GetQuests()) {
			if(quest.claimed) continue;
			activeQuests++;
			if(quest.complete) canCollect = true;
		}
		if(debug) Debug.Log("EQUESTS: active " + activeQuests + ", can collect " + canCollect);
	}
	
	public static void ViewQuests() {
		if(!eSocial.LoggedIn()) return;
		eSocial.client.ShowQuestsUI(Claimed);
		UpdateQuests();
	}
	
	private static void Claimed(string rewardData) {
		if(debug) Debug.Log("EQUESTS: claimed " + rewardData);
		if(onClaimed != null) onClaimed(rewardData);
	}
	
}
