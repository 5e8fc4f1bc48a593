/*
 * Holds a recording-primed flag and a recording-started event for replay capture. Available and
 * IsRecording report true only when debug is set, and Initialize sets debug to false. After
 * Initialize, StartRecording changes nothing and IsRecording returns false.
 */
using UnityEngine;

public static class eReplay {
	
	private static bool debug = false;

	public delegate void ReplayEventHandler();
	
	public static event ReplayEventHandler onRecordingStartedEvent;
	
	public static bool isPrimed;
	
	public static void Initialize() {
		debug = false;
		
	}
	
	public static void RecordingStartedEvent() {
		// Listeners run before isPrimed is set.
		if(onRecordingStartedEvent != null) onRecordingStartedEvent();
		
		isPrimed = true;
		if(debug) Debug.Log("EREPLAY: recordingStartedEvent");
	}
	
	public static void Prime() {
		isPrimed = true;
	}
	
	public static void StartRecording() {
		if(Available()) isPrimed = true;
	}
	
	public static void StopRecording() {
		isPrimed = false;
	}
	
	public static void ShowPreview() {

	}
	
	public static bool Available() {
		bool available = false;
		
		if(debug) available = true;
		
		return available;
	}
	
	public static bool IsRecording() {
		bool isRecording = false;
		if(debug) isRecording = isPrimed;
		
		return isRecording;
	}
	
}
