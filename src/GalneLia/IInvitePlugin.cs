/*
 * Plugin contract for inviting friends, with separate completion, cancel and error callbacks.
 */
using System;

namespace GalneLia
{
	public interface IInvitePlugin : IPlugin {

		void inviteFriends(Action<int> completeCallback, Action cancelCallback, Action<Exception> errorCallback);

	}
}
