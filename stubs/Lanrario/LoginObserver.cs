// Stand-in for the Java SDK's own observer of a login: it keeps how the verification ended.
namespace com.lanrario.sdk
{
	public class LoginObserver
	{
		public bool completed;
		public LanrarioApiException error;

		public void onComplete()
		{
			completed = true;
		}

		public void onError(LanrarioApiException e)
		{
			error = e;
		}
	}
}
