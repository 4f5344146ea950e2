/*
 * Holds a per-frame input record that init clears, and the sixteen-horse race size used to size
 * packet arrays.
 */
using System.IO.Compression;

/// <summary>
/// 入力ログ
/// </summary>
public struct InputInfo
{
	public int frame;
	public INPUT_TYPE input;
	public void init()
	{
		frame = 0;
		input = INPUT_TYPE.IT_NONE;
	}
}

public class RaceParam
{
	public const int RACE_HORSE_NUM = 16;       //レースに出走する馬の頭数 
}
