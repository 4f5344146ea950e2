// Stands in for the EZ GUI plug-in: SpriteFont, a bitmap font read from its definition (a BMFont text file:
// one "char id=N ..." line for each character it draws).
using System.Collections.Generic;
using UnityEngine;

public class SpriteFont
{
	readonly HashSet<int> mChars = new HashSet<int>();

	public SpriteFont(TextAsset def)
	{
		foreach (string line in def.text.Split('\n')) {
			string l = line.TrimStart();
			if (!l.StartsWith("char ")) {
				continue;
			}
			int at = l.IndexOf(" id=");
			int end = at < 0 ? -1 : l.IndexOf(' ', at + 4);
			int id;
			if (at >= 0 && int.TryParse(end < 0 ? l.Substring(at + 4) : l.Substring(at + 4, end - at - 4), out id)) {
				mChars.Add(id);
			}
		}
	}

	// A font whose definition lists no characters (a blank asset) is taken to draw them all.
	public bool ContainsCharacter(char c)
	{
		return mChars.Count == 0 || mChars.Contains(c);
	}
}
