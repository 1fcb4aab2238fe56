/*
 * Logs badge and message box events passed to its three handlers. On Android it opens the message
 * box by calling a static ShowAppoxee on the current Unity player activity, and other platforms
 * only log.
 */
using UnityEngine;

public class AppoxeeManager : MonoBehaviour
{
	public void OnAppoxeeUpdateBadge(string badgeNr)
	{ 
		Debug.Log ("SelraniaAppoxee: UpdateBadge: " + badgeNr);
	}

	public void OnAppoxeeMsgBoxClosed(string msg)
	{
		Debug.Log ("SelraniaAppoxee: MsgBoxClosed");
	}

	public void OnAppoxeeMsgBoxRequestFocus(string msg)
	{
		Debug.Log ("SelraniaAppoxee: MsgBoxRequestedFocus");
	}

	public void OpenAppoxeeMsgBox()
	{
		Debug.Log ("Opening Appoxee");
		
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			jo.CallStatic("ShowAppoxee");
		}
	}
}
