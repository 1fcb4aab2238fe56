// Stand-in for the Java SDK's own callback of a screenshot request: it keeps the capture.
namespace com.lanrario.sdk
{
	public class ScreenshotCallback
	{
		public byte[] image;

		public void onScreenshotTaken(byte[] capture)
		{
			image = capture;
		}
	}
}
