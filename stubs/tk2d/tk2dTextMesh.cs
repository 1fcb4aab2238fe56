// Stand-in for 2D Toolkit's tk2dTextMesh: the text and colour that the host's screen command lists.
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = new Color(1, 1, 1, 1);

	/// <summary>
	/// Nothing to rebuild: there is no mesh.
	/// </summary>
	public void Commit()
	{
	}

	public void EnableWordWrap(bool wordWrap)
	{
	}

	public void SetWordWrapWidth(int width)
	{
	}
}
