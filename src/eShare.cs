/*
 * Captures the screen to a PNG file and shares it through an Android send intent. CaptureImage
 * must finish first: it writes the file under persistentDataPath and sets destination and
 * imagePath. SendImage then loads imagePath, checks that the bytes are non-empty and calls Send,
 * which attaches the file at destination along with the subject and text. A persistent eShare
 * object, created on demand by Init, runs the coroutines.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class eShare : MonoBehaviour {
	public static eShare Instance;
	public static Texture2D screenshot;
	public static string destination;
	
	
	private static byte[] imgBytes;
	private static uint imgLength;
	
	private static string imagePath = string.Empty;

	
	void Awake () {
		DontDestroyOnLoad(this);
	}
	
	public static void Init(){		
		if(Instance == null){
			GameObject share_GO = new GameObject("eShare");
			Instance = share_GO.AddComponent (typeof(eShare)) as eShare;
		}
	}
	
	
	
	public static void SendImage(string subjectTitle, string textForSharing) {
		Init();

		Instance.StartCoroutine(Instance.LoadImageCR(subjectTitle, textForSharing));
	}
	
	public IEnumerator LoadImageCR(string subjectTitle, string textForSharing) {
		// imagePath stays empty until CaptureImageCR has written a file.
		WWW www = new WWW(imagePath);
		
		yield return www;
		
		if(www.error == null) {
			imgBytes = www.bytes;
			imgLength = (uint) imgBytes.Length;
			
			if (imgLength == 0)
			{
				Debug.Log("Image bytes array is null");
				yield break;
			}
			Send(subjectTitle, textForSharing);
			
		}else {
			Debug.Log("Error load image : " + www.error);
		}
	}
	
	public static void CaptureImage() {
		Init();

		Instance.StartCoroutine(Instance.CaptureImageCR());
	}
	
	public IEnumerator CaptureImageCR() {
		// ReadPixels needs the frame to be fully rendered, so the capture waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
		
		Debug.Log("ESHARE: Image capturing...");
		
        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();
 
        byte[] dataToSave = screenTexture.EncodeToPNG();
        // The PNG bytes are already encoded, so the texture is destroyed to free its memory.
        Destroy(screenTexture);
 
        // The timestamp (year-month-day-hourminutesecond) gives each capture its own file name, so
        // earlier captures are kept unless two fall in the same second.
        destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        File.WriteAllBytes(destination, dataToSave);
        imagePath = "file://" + destination;
		
		Debug.Log("ESHARE: Image captured.");
	}
	
	public static void Send(string subjectTitle, string textForSharing) {
		Init();
		
		// The Android Java calls are skipped in the editor, where no Android runtime exists.
		if(!Application.isEditor) {
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			// Uses destination directly, so calling Send on its own shares whatever file the last
			// capture wrote.
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), textForSharing);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subjectTitle);
			intentObject.Call<AndroidJavaObject>("setType", "image/png");
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity", intentObject); 
		}
	}

}
