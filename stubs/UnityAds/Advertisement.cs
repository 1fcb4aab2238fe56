// Stand-in for Unity Ads (an ad service): no ad ever loads, so nothing is shown.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Initialize(string appId, bool testMode)
		{
		}

		public static bool isReady()
		{
			return false;
		}

		public static void Show()
		{
		}
	}
}
