// Stands in for the EZ GUI plug-in: FontStore, the fonts read so far, one for each font definition.
using System.Collections.Generic;
using UnityEngine;

public static class FontStore
{
	static readonly Dictionary<TextAsset, SpriteFont> sFonts = new Dictionary<TextAsset, SpriteFont>();

	public static SpriteFont GetFont(TextAsset fontDef)
	{
		SpriteFont font;
		if (!sFonts.TryGetValue(fontDef, out font)) {
			font = new SpriteFont(fontDef);
			sFonts[fontDef] = font;
		}
		return font;
	}
}
