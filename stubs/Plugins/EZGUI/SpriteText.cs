// Stands in for the EZ GUI plug-in: SpriteText, a text drawn with a bitmap font: its text, colour, character
// size, anchor, alignment and width limit are kept (nothing is drawn). Widths are measured with a fixed metric:
// half the character size for an ASCII character, the full size for any other. The text may hold colour codes
// (a Color's ToString, "RGBA(r, g, b, a)"), kept as they are.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public enum Anchor_Pos
	{
		Upper_Left,
		Upper_Center,
		Upper_Right,
		Middle_Center,
		Lower_Center,
	}

	public enum Alignment_Type
	{
		Left,
		Center,
		Right,
	}

	public string text = "";
	public TextAsset font;
	public float characterSize = 1f;
	public float lineSpacing = 1.1f;
	public Anchor_Pos anchor;
	public Alignment_Type alignment;
	public Color color = Color.white;
	public float maxWidth;			// 0: no limit

	bool mHidden;
	Rect3D mClippingRect;
	bool mClipped;

	public string Text {
		get { return text; }
		set { text = value ?? ""; }
	}

	public Color Color {
		get { return color; }
		set { SetColor(value); }
	}

	public float Opacity {
		get { return color.a; }
		set { color.a = value; }
	}

	public Anchor_Pos Anchor {
		get { return anchor; }
		set { anchor = value; }
	}

	public Rect3D ClippingRect {
		get { return mClippingRect; }
		set { mClippingRect = value; mClipped = true; }
	}

	// The height of one line.
	public float BaseHeight {
		get { return characterSize; }
	}

	// The width of the widest line.
	public float TotalWidth {
		get {
			float widest = 0f;
			foreach (string line in text.Split('\n')) {
				widest = Mathf.Max(widest, GetWidth(line));
			}
			return widest;
		}
	}

	// The lower right corner of the text, in local space, from where the anchor puts the text.
	public Vector2 BottomRight {
		get {
			float w = TotalWidth;
			float h = characterSize + (text.Split('\n').Length - 1) * characterSize * lineSpacing;
			switch (anchor) {
			case Anchor_Pos.Upper_Left:
				return new Vector2(w, -h);
			case Anchor_Pos.Upper_Center:
				return new Vector2(w * 0.5f, -h);
			case Anchor_Pos.Upper_Right:
				return new Vector2(0f, -h);
			case Anchor_Pos.Middle_Center:
				return new Vector2(w * 0.5f, -h * 0.5f);
			default:
				return new Vector2(w * 0.5f, 0f);
			}
		}
	}

	public float GetWidth(string str)
	{
		float w = 0f;
		foreach (char c in str) {
			w += c < 0x80 ? characterSize * 0.5f : characterSize;
		}
		return w;
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	public void Hide(bool tf)
	{
		mHidden = tf;
	}

	public bool IsHidden()
	{
		return mHidden;
	}

	// Nothing is drawn, so there is no mesh to rebuild.
	public void UpdateMesh()
	{
	}

	public void Copy(SpriteText s)
	{
		text = s.text;
		font = s.font;
		characterSize = s.characterSize;
		lineSpacing = s.lineSpacing;
		anchor = s.anchor;
		alignment = s.alignment;
		color = s.color;
		maxWidth = s.maxWidth;
	}
}
