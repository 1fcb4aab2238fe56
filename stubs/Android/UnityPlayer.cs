// Stand-in for the Java side of Unity's Android player: the current activity, whose ShowAppoxee
// opens the Appoxee inbox, and UnitySendMessage, which sends a scene object a message by name.
namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			UnityEngine.GameObject.Find(objectName).SendMessage(methodName, message);
		}
	}

	public class UnityPlayerActivity
	{
		public static void ShowAppoxee()
		{
			com.appoxee.Inbox.show();
		}
	}
}
