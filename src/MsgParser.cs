/*
 * Reads a value out of an XML string by searching for the first "<key>" and "</key>" text, without
 * an XML parser. getString unescapes the five standard entities, and getInt parses the text as an
 * integer.
 */
using UnityEngine;
using System;

/**
<summary>
ウマデータ(XmlDocument.OuterXml()されたもの)から名前・値を取得する。
</summary>
*/
public class MsgParser
{
	public MsgParser()
	{ }
	
	/**
	<summary>
	指定名に対する値を取得する。
	</summary>
	@return 見つからない場合は空文字列を返す。
	*/
	public static string getString(string msg, string key)
	{
		string tag_begin = '<' + key + '>';
		int start = msg.IndexOf(tag_begin);
		string tag_end = "</" + key + '>';
		// The closing tag is searched from the start of msg, not after the opening tag. If it is
		// absent, the value runs to the end of msg.
		int end = msg.IndexOf(tag_end);
		
		if (start < 0)
			return string.Empty;
		
		start += tag_begin.Length;
		
		if (end < 0)
			return unescapeXml(msg.Substring(start));
		
		return unescapeXml(msg.Substring(start, end - start));
	}

	private static string unescapeXml(string s)
	{
		// "&amp;" is replaced last, so "&amp;lt;" becomes "&lt;" rather than "<".
		return s.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
	}

	/**
	<summary>
	指定名に対する値を整数取得する。
	</summary>
	@return 見つからない場合は0を返す。
	*/
	public static int getInt(string msg, string key)
	{
		string tag_begin = '<' + key + '>';
		int start = msg.IndexOf(tag_begin);
		string tag_end = "</" + key + '>';
		int end = msg.IndexOf(tag_end);
		
		if (start < 0)
			return 0;
		
		start += tag_begin.Length;
		// If the text is not a valid integer, TryParse leaves result at 0, which is also what a
		// missing tag returns.
		int result = 0;
		if (end < 0)
			int.TryParse(msg.Substring(start), out result);
		else
			int.TryParse(msg.Substring(start, end - start), out result);
		
		return result;
	}
}
