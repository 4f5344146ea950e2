/*
 * Course scenes of the race, indexed as RaceBeforeSetting's list of course scene names; Tokyo
 * is 0.
 */
namespace _AssetsDef
{
	public enum eTableId
	{
		ID_STR_COURSE_TOKYO,
		ID_STR_COURSE_NAKAYAMA,
		ID_STR_COURSE_ARIMA,
		ID_STR_COURSE_NIIGATA,
		ID_STR_COURSE_KYOTO,
		ID_STR_COURSE_HANSIN,
		ID_STR_COURSE_OIKAWA,
		ID_STR_COURSE_TENNO,
		ID_STR_COURSE_SAPPORO,
		ID_STR_COURSE_FUKUSHIMA,
		ID_STR_COURSE_KOKURA,
		ID_STR_COURSE_QUEST,
		ID_STR_COURSE_NISEKO,
	}
}
