// Stand-in for 2D Toolkit's sprite collection: only the sprite names, an id being a name's index.
using System.Collections.Generic;

public class tk2dSpriteCollectionData
{
	public List<string> spriteNames = new List<string>();
}
