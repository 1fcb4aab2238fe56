namespace GalneLia
{
	/// <summary>
	/// Sent to Java as its int value; the values are Java's.
	/// </summary>
	public enum LanrarioSocialBarHandleVisibility
	{
	}
}
