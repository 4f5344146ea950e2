/*
 * A runner's six ability bars, in the order that every ability board of the game uses (start,
 * corner, box, competition, tenacity, agility). RaceClubMemberInfo indexes its bars with these.
 */
public static class PlayerRaceUnit
{
	public const int SelectTypeStart = 0;	// スタート
	public const int SelectTypeCorner = 1;	// コーナー
	public const int SelectTypeBox = 2;		// 馬群
	public const int SelectTypeCompe = 3;	// 勝負根性
	public const int SelectTypeTenac = 4;	// 粘り
	public const int SelectTypeAgility = 5;	// 瞬発力
}
