// Stands in for the EZ GUI plug-in: CSpriteFrame, one frame of a sprite: the part of the texture it shows.
using UnityEngine;

public class CSpriteFrame
{
	public Rect uvs = new Rect(0f, 0f, 1f, 1f);
}
