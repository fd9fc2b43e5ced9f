using System.Collections;
using UnityEngine;

[System.Serializable]
public class ShareScreenshot{

	public static IEnumerator share(){
		
		// The capture is written to persistentDataPath, the same folder the path below points at.
		// It may not be finished within this frame, so the old file is removed first and the share
		// waits for the new one.
		string screenShotUrl = Application.persistentDataPath + "/Screenshot.jpg";
		System.IO.File.Delete(screenShotUrl);
		Application.CaptureScreenshot("Screenshot.jpg");

		while (!System.IO.File.Exists(screenShotUrl)) yield return null;
		Debug.Log(screenShotUrl);

		AndroidJavaClass imageClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject imageObject = imageClass.CallStatic<AndroidJavaObject>("parse","file://" + screenShotUrl);
		
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject shareIntent = new AndroidJavaObject("android.content.Intent");
		
		shareIntent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		// A wildcard image type lets every image-accepting app appear as a share target.
		shareIntent.Call<AndroidJavaObject>("setType", "image/*");
		shareIntent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), imageObject);
		shareIntent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
		shareIntent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "This is my text to send.");
		shareIntent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Title");
		
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", shareIntent);
	}
}
