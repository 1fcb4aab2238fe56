// Stand-in for 2D Toolkit's tk2dSprite: a sprite of a collection, with a colour and a size the host
// gives it. Nothing is drawn; the host's screen command lists what would be.
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class tk2dSprite : MonoBehaviour
{
	public Color color = new Color(1, 1, 1, 1);
	public int spriteId;
	public tk2dSpriteCollectionData Collection = new tk2dSpriteCollectionData();
	public Vector2 size;

	/// <summary>
	/// Each name of the collection has its own id; a name without art is added as a blank
	/// placeholder.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		int id = Collection.spriteNames.IndexOf(name);
		if (id < 0)
		{
			Collection.spriteNames.Add(name);
			id = Collection.spriteNames.Count - 1;
		}
		return id;
	}

	/// <summary>
	/// Centred on the object's position.
	/// </summary>
	public Bounds GetBounds()
	{
		return new Bounds(new Vector3(size.x, size.y, 0));
	}
}
