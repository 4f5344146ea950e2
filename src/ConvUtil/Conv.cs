using System.IO;
using System.Text;

namespace ConvUtil
{
	// パケットの固定長文字列。UTF-8 で書き、フィールド長に満たない分は 0 で埋める。
	// 書くときも読むときもフィールドごとに同じ長さを渡す
	public static class Conv
	{
		/// <summary>
		/// 文字列を len バイトの配列にする。長い文字列は文字の途中で切らずに len バイト以内に詰める
		/// </summary>
		public static byte[] StringToByte(string str, int len)
		{
			byte[] result = new byte[len];
			if (string.IsNullOrEmpty(str)) {
				return result;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(str);
			int n = bytes.Length;
			if (n > len) {
				n = len;
				// 切る位置が文字の続きのバイトなら、その文字ごと落とす
				while (n > 0 && (bytes[n] & 0xC0) == 0x80) {
					n--;
				}
			}
			System.Array.Copy(bytes, result, n);
			return result;
		}

		/// <summary>
		/// len バイトのフィールドを読み、埋めた 0 を除いた文字列を返す
		/// </summary>
		public static string GetString(BinaryReader br, int len)
		{
			return Encoding.UTF8.GetString(br.ReadBytes(len)).TrimEnd('\0');
		}

		/// <summary>
		/// ネイティブプラグインが書いた C 文字列のフィールドを読む。終端の 0 より後ろは捨てる
		/// </summary>
		public static string GetStringS(BinaryReader br, int len)
		{
			byte[] bytes = br.ReadBytes(len);
			int n = System.Array.IndexOf(bytes, (byte)0);
			return Encoding.UTF8.GetString(bytes, 0, n < 0 ? bytes.Length : n);
		}
	}
}
