/*
 * When Java asks for a screenshot with a receiver object, starts the screenshot coroutine, which
 * later sends the image bytes to that object. A null receiver is ignored.
 */
using UnityEngine;
using GalneLia;

public class LanrarioOnTakeScreenShotListener : AndroidJavaProxy
{
	public LanrarioOnTakeScreenShotListener() : base("com.lanrario.sdk.UnitySDK$OnTakeScreenshotListenerUnity")
	{
	}



	void onTakescreenshot(AndroidJavaObject androidJavaObject)
	{
		if (androidJavaObject != null) {
			Debug.Log ("ScreenshotUnity onTakeScreenshot called");
			Lanrario.screenshotCoroutine.SaveScreenshot(androidJavaObject);
		}
	}


}
