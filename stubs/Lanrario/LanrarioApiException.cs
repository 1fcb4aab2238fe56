// Stand-in for the Java SDK's com.lanrario.sdk.LanrarioApiException: a message and an error code.
namespace com.lanrario.sdk
{
	public class LanrarioApiException
	{
		public readonly string message;
		public readonly int code;

		public LanrarioApiException(string message, int code)
		{
			this.message = message;
			this.code = code;
		}

		public string getMessage()
		{
			return message;
		}
	}
}
