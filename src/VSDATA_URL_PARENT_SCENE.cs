/*
 * Which page the ranking scene opens (VsDataParam.MUrl): 0 the owners' ranking, RANKING_URL the data
 * match ranking.
 */
public static class VSDATA_URL_PARENT_SCENE
{
	public const int RANKING_URL = 1;	// データマッチのランキング
}
