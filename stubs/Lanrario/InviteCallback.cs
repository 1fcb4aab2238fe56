// Stand-in for the Java SDK's own callback of an invite: it keeps the outcome and tells the
// invite-friends listener how many were invited.
namespace com.lanrario.sdk
{
	public class InviteCallback
	{
		readonly UnitySDK m_Sdk;
		public int invited = -1;
		public bool cancelled;
		public LanrarioApiException error;

		public InviteCallback(UnitySDK sdk)
		{
			m_Sdk = sdk;
		}

		public void onComplete(int invitedFriends)
		{
			invited = invitedFriends;
			if (m_Sdk.inviteFriendsListener != null)
			{
				m_Sdk.inviteFriendsListener.Invoke("onInvitedFriends", new object[] { invitedFriends });
			}
		}

		public void onCancel()
		{
			cancelled = true;
		}

		public void onError(LanrarioApiException e)
		{
			error = e;
		}
	}
}
