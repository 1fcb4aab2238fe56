// Stand-in for the Appoxee inbox (a messaging service): it opens, gets focus, marks its messages
// read and closes, telling the AppoxeeManager object each step by native message.
namespace com.appoxee
{
	public static class Inbox
	{
		public static int unread = 1;

		public static void show()
		{
			com.unity3d.player.UnityPlayer.UnitySendMessage("AppoxeeManager", "OnAppoxeeMsgBoxRequestFocus", string.Empty);
			unread = 0;
			com.unity3d.player.UnityPlayer.UnitySendMessage("AppoxeeManager", "OnAppoxeeUpdateBadge", unread.ToString());
			com.unity3d.player.UnityPlayer.UnitySendMessage("AppoxeeManager", "OnAppoxeeMsgBoxClosed", string.Empty);
		}
	}
}
