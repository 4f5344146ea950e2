/*
 * The data match's rounds, as the reward table's mRewardType holds them; the values are
 * those of VsDataParam's reward types, so the rounds come in the order the match plays them.
 */
public static class _MC_MasterDef
{
	public enum MatchType
	{
		TYPE_REVIVAL		= VsDataParam.REWARD_REVIVAL,		// 敗者復活戦
		TYPE_SEMIFINAL		= VsDataParam.REWARD_SEMIFINAL,		// 準決勝
		TYPE_FINAL			= VsDataParam.REWARD_FINAL,			// 決勝戦
	}
}
