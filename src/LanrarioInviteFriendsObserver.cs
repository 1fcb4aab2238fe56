/*
 * Implements the Java invite friends observer. It forwards the start of an invite, and the number
 * of friends invited, to the supplied actions. A null action makes its event do nothing. Java
 * reaches these private methods through the proxy by name.
 */
using UnityEngine;
using System;

public class LanrarioInviteFriendsObserver : AndroidJavaProxy
{
	private Action onInviteFriendsIntent_;
	private Action<int> onInvitedFriends_;
	
	public LanrarioInviteFriendsObserver (Action onInviteFriendsIntent, Action<int> onInvitedFriends) : base("com.lanrario.sdk.UnitiyInviteFriendsObserver")
	{
		onInviteFriendsIntent_ = onInviteFriendsIntent; 
		onInvitedFriends_ = onInvitedFriends;
	}

	private void onInviteFriendsIntent() {
		if (onInviteFriendsIntent_ != null)
		{
			onInviteFriendsIntent_();
		}
	}

	private void onInvitedFriends(int friendsInvited) {
		if (onInvitedFriends_ != null)
		{
			onInvitedFriends_(friendsInvited);
		}
	}
}
