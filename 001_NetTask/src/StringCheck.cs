/*
 * Checks of the text the player types before it goes to the server. getLength counts a string as
 * the screen and the server's limits do: a half-width character (ASCII, half-width katakana) is 1,
 * any other is 2, so an owner name of 16 holds 8 full-width characters. A pass code takes
 * half-width characters only, without spaces.
 */
namespace _NetTask
{
	public class StringCheck
	{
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

		private static bool isHalfWidth(char c)
		{
			return c <= '~' || ('\uFF61' <= c && c <= '\uFF9F');
		}
	}
}
