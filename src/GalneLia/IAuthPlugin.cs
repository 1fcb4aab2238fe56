/*
 * Plugin contract that verifies or clears user identity, answering through callbacks.
 */
using System;

namespace GalneLia
{
	public interface IAuthPlugin : IPlugin {
		
		void verifyUserIdentity(Action completeCallback, Action<Exception> errorCallback, AuthUIAllowed allowUI);
		void clearUserIdentity(Action completeCallback);

	}
}
