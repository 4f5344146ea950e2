/*
 * What the ClipImage scene clips, sent to it as Param0 (ImageTest reads 1 as the club's icon).
 */
public enum ClubFlagSelect
{
	CLUB_ICON = 1,		// クラブアイコン
}
