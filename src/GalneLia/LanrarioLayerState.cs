namespace GalneLia
{
	/// <summary>
	/// Java's layer states, cast from its ints by the layer listener.
	/// </summary>
	public enum LanrarioLayerState
	{
	}
}
