// Stands in for the EZ GUI plug-in: SimpleSprite, a sprite with one fixed part of its texture.
using UnityEngine;

public class SimpleSprite : SpriteRoot
{
	public void Setup(float w, float h, Vector2 lowerleftPixel, Vector2 pixeldimensions)
	{
		SetSize(w, h);
		lowerLeftPixel = lowerleftPixel;
		pixelDimensions = pixeldimensions;
		UpdateUVs();
	}
}
