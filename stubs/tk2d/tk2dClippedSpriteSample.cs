// Stand-in for 2D Toolkit's clipped sprite: the fraction of the sprite shown, up to the top-right
// corner.
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class tk2dClippedSpriteSample : MonoBehaviour
{
	public Vector2 clipTopRight = new Vector2(1, 1);
}
