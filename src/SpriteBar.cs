/*
 * Draws a horizontal bar by scaling the sprite's width and pixel width by value_.
 */
using UnityEngine;

public class SpriteBar : MonoBehaviour
{
	public SimpleSprite bar_;

	public float value_;

	private float width_;

	private float v_;

	public void Awake()
	{
		if (this.bar_ == null)
		{
			this.bar_ = base.GetComponent<SimpleSprite>();
		}
		this.width_ = this.bar_.width;
		this.v_ = this.bar_.pixelDimensions.x;
		this.update();
	}

	public void update()
	{
		// The full width and full pixel width are captured in Awake, so repeated calls do not
		// compound. For example, a value_ of 0.5 halves both.
		float width = this.width_ * this.value_;
		float x = this.v_ * this.value_;
		Vector2 pixelDimensions = this.bar_.pixelDimensions;
		pixelDimensions.x = x;
		this.bar_.Setup(width, this.bar_.height, this.bar_.lowerLeftPixel, pixelDimensions);
	}
}
