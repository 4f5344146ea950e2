/*
 * The group of a data match race program (DMatchProgram.mGroup).
 */
public enum VSDATA_RACE_GROUP
{
	GROUP1	= 1,	// プログラムのグループ1
}
