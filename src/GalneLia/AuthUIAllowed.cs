namespace GalneLia
{
	/// <summary>
	/// Whether a plugin may show its own screens while verifying the user.
	/// </summary>
	public enum AuthUIAllowed
	{
		AUTH_UI_ALLOWED,
		AUTH_UI_NOT_ALLOWED,
	}
}
