namespace GalneLia
{
	/// <summary>
	/// Sent to Java as its int value.
	/// </summary>
	public enum LanrarioSocialBarPosition
	{
		LEFT,
	}
}
