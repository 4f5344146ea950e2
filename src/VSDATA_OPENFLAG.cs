/*
 * The values of UserData.mDatamatchAvailable that the menus test: the data match is open, or it is
 * closed and only its results are shown.
 */
public enum VSDATA_OPENFLAG
{
	OPEN_NOW		= 1,	// 利用可能
	OPENDATA_CLOSE	= 2,	// 応援だけ (結果発表中)
}
