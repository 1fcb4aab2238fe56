namespace GalneLia
{
	/// <summary>
	/// Marks a plugin that Lanrario.registerPlugin takes; IAuthPlugin and IInvitePlugin say what it
	/// does.
	/// </summary>
	public interface IPlugin {
	}
}
