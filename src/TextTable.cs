/*
 * Builds an id-to-text lookup from a tab-separated text asset loaded through AssetBundleManager
 * and answers lookups against it. Each line's first field, trimmed, is the id and its second field
 * is the text, with $ escapes expanded by replace. load must run before get, because the
 * dictionary is only created in load.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Text;


public class TextTable
{
	public const int NumLangs = 1;

	public const int JPN = 0; 

	private Dictionary<string, string> idToStr_;


	// エスケープ文字
	private const char EscapeChar = '$';

	public TextTable()
	{
	}
	
	/// <summary>
	/// Returns the stored text for id, or the id itself when it is not in the table, so a missing
	/// entry shows up as its raw key.
	/// </summary>
	public string get(string id)
	{
		Debug.Log(id);
		string rval;
		if (idToStr_.TryGetValue(id, out rval) == true)
		{
			return rval;
		}
		
		return id;
	}

	/// <summary>
	/// Drops every raw CR and LF, turns $n into a newline and $$ into one $, and keeps any other $
	/// as is. Example: "a$nb$$c$" becomes "a", newline, "b$c$", with the final $ copied because
	/// nothing follows it.
	/// </summary>
	private string replace(string str)
	{
		char[] str_char = str.ToCharArray();
		StringBuilder dst = new StringBuilder();
		for(int pos = 0; pos < str.Length; ++pos)
		{
			char ch = str_char[pos];
			// 改行が含まれていたら
			if(ch == '\r' || ch == '\n')
			{
				// 改行は無視する。
				// 改行を変換するときは $nを入れてもらう。
				continue;
			}

			// エスケープ文字なら
			if(ch == EscapeChar)
			{
				// 次の文字を探り、エスケープ文字なら、転写。
				// nなら変換。

				int next = pos + 1;
				if(next >= str.Length)
				{
					// もう文字が無いので、転写
					dst.Append(ch);
				}
				else if(str_char[next] == '$')
				{
					// $が続いているので、最初の$を転写して、
					// 2文字目の$はスキップ
					dst.Append(ch);
					pos += 1;
				}
				else if(str_char[next] == 'n')
				{
					// 次が'n'だったので、改行文字に置き換え
					// 次はすでに処理したので、次はスキップ
					dst.Append('\n');
					pos += 1;
				}
				else
				{
					// そのまま。
					dst.Append(ch);
				}
			}
			else
			{
				// 通常の文字だからそのまま
				dst.Append(ch);
			}
		}
		return dst.ToString();
	}

	/*
	 * ファイルをロード
	 */
	public bool load(string filepath, int lang)
	{
		// Starts a fresh dictionary on every call, so earlier entries are discarded even if this
		// load fails.
		idToStr_ = new Dictionary<string, string>();
		bool rval = false;
		try
		{
			// AssetBundleから読み込む。
			TextAsset textasset = AssetBundleManager.ResourcesLoad(filepath, typeof(TextAsset)) as TextAsset;

			MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(textasset.text));
			StreamReader reader = new StreamReader(ms);
			
			string line;
			string[] strs = null;
			char[] del = {'\t'};
			while(reader.Peek() > 0) 
			{
				line = reader.ReadLine();
				strs = line.Split(del); 
				// Skips lines with no tab. Fields after the second are ignored.
				if(strs.Length < 2)
				{
					continue;
				}
				
				string id = strs[0].Trim();
				string message = replace(strs[1]);
				// When an id repeats, the first text is kept and later ones are dropped.
				if(idToStr_.ContainsKey(id))
				{
					// エラー
				}
				else
				{
					idToStr_.Add(id, message);
				}
			}
			
			rval = true;
		}
		catch
		{
		}
		
		return rval;
	}
}
