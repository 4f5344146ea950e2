/*
 * Checks of the text the player types before it goes to the server. getLength counts a string as
 * the screen and the server's limits do: a half-width character (ASCII, half-width katakana) is 1,
 * any other is 2, so an owner name of 16 holds 8 full-width characters. A pass code takes
 * half-width characters only, without spaces. A horse name is full-width katakana (ー inside only,
 * no small kana first), at most NAME_LEN_JP characters; what the player types in hiragana or
 * half-width katakana is turned into it.
 */
namespace _NetTask
{
	public class StringCheck
	{
		public enum Result
		{
			Ok,
			BadLength,
			BadChar,
			BadStartWith,
		}

		public static Result checkHorseNameString(string str)
		{
			if (str.Length > (int)DOCMParam.NAME_LENGTH.NAME_LEN_JP) {
				return Result.BadLength;
			}
			foreach (char c in str) {
				if (!isKatakana(c)) {
					return Result.BadChar;
				}
			}
			if (0 < str.Length && 0 <= "ーァィゥェォッャュョヮヵヶ".IndexOf(str[0])) {
				return Result.BadStartWith;
			}
			return Result.Ok;
		}

		// 半角カナは全角に、ひらがなはカタカナにする。変わったときだけ true
		public static bool convertHorseNameString(string str, out string converted)
		{
			char[] chars = str.Normalize(System.Text.NormalizationForm.FormKC).ToCharArray();
			for (int i = 0; i < chars.Length; ++i) {
				if ('ぁ' <= chars[i] && chars[i] <= 'ゖ') {
					chars[i] = (char)(chars[i] + ('ァ' - 'ぁ'));
				}
			}
			converted = new string(chars);
			return converted != str;
		}

		public static int getLength(string str)
		{
			int length = 0;
			foreach (char c in str) {
				length += isHalfWidth(c) ? 1 : 2;
			}
			return length;
		}

		public static bool checkPassString(string str)
		{
			foreach (char c in str) {
				if (c <= ' ' || '~' < c) {
					return false;
				}
			}
			return true;
		}

		private static bool isKatakana(char c)
		{
			return ('ァ' <= c && c <= 'ヺ') || c == 'ー';
		}

		private static bool isHalfWidth(char c)
		{
			return c <= '~' || ('\uFF61' <= c && c <= '\uFF9F');
		}
	}
}
