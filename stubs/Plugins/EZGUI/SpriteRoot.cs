// Stands in for the EZ GUI plug-in: SpriteRoot, the base of its sprites: a quad of width x height (local units)
// showing a part of its texture (given in pixels, or as UVs), coloured, and maybe truncated, clipped or hidden.
// Nothing is drawn: the values are kept for the callers.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public enum ANCHOR_METHOD
	{
	}

	public float width;
	public float height;
	public Vector3 offset;
	public Color color = Color.white;
	public Vector2 lowerLeftPixel;		// the part of the texture, in pixels from its top left corner
	public Vector2 pixelDimensions;

	protected Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	protected Texture mTexture;
	protected bool mHidden;
	protected Rect3D mClippingRect;
	protected bool mClipped;
	protected float mTruncLeft = 1f;	// how much of the sprite shows, from its right edge
	protected float mTruncRight = 1f;	// from its left edge
	protected float mTruncTop = 1f;		// from its bottom edge

	public Color Color {
		get { return color; }
		set { SetColor(value); }
	}

	public Rect3D ClippingRect {
		get { return mClippingRect; }
		set { mClippingRect = value; mClipped = true; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetOffset(Vector3 o)
	{
		offset = o;
	}

	public void Hide(bool tf)
	{
		mHidden = tf;
	}

	public bool IsHidden()
	{
		return mHidden;
	}

	public void Unclip()
	{
		mClipped = false;
	}

	public void TruncateRight(float pct)
	{
		mTruncRight = Mathf.Clamp01(pct);
	}

	public void TruncateLeft(float pct)
	{
		mTruncLeft = Mathf.Clamp01(pct);
	}

	public void TruncateTop(float pct)
	{
		mTruncTop = Mathf.Clamp01(pct);
	}

	public void Untruncate()
	{
		mTruncLeft = mTruncRight = mTruncTop = 1f;
	}

	public void SetMaterial(Material mat)
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null) {
			r.sharedMaterial = mat;
		}
		if (mat != null && mat.mainTexture != null) {
			mTexture = mat.mainTexture;
		}
	}

	public void SetTexture(Texture2D tex)
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null && r.sharedMaterial != null) {
			r.material.mainTexture = tex;
		}
		mTexture = tex;
		UpdateUVs();
	}

	public void SetUVs(Rect uv)
	{
		uvRect = uv;
	}

	public void SetLowerLeftPixel(Vector2 lowerLeft)
	{
		lowerLeftPixel = lowerLeft;
		UpdateUVs();
	}

	public void SetLowerLeftPixel(int x, int y)
	{
		SetLowerLeftPixel(new Vector2(x, y));
	}

	public void SetPixelDimensions(int x, int y)
	{
		pixelDimensions = new Vector2(x, y);
		UpdateUVs();
	}

	// Works out the UVs from the pixel values once the texture's size is known.
	public void UpdateUVs()
	{
		if (mTexture == null || mTexture.width <= 0 || mTexture.height <= 0) {
			return;
		}
		float w = mTexture.width;
		float h = mTexture.height;
		uvRect = new Rect(lowerLeftPixel.x / w, 1f - lowerLeftPixel.y / h, pixelDimensions.x / w, pixelDimensions.y / h);
	}

	// Sizes the sprite to its part of the texture, one unit a pixel.
	public void CalcSize()
	{
		SetSize(pixelDimensions.x, pixelDimensions.y);
	}

	public virtual void Copy(SpriteRoot s)
	{
		width = s.width;
		height = s.height;
		offset = s.offset;
		color = s.color;
		lowerLeftPixel = s.lowerLeftPixel;
		pixelDimensions = s.pixelDimensions;
		uvRect = s.uvRect;
		mTexture = s.mTexture;
	}
}
