namespace _NetTask {
	// オーナーグレード。1 (最低) から 20 (最高) まで、C, B, A, S の 5 段ずつ (色分けは DOCMStringUtil)。
	// DOCMParam.getOwnerClass で +6 するとオーナークラス (GameStatic.RankName の添字) になる
	public enum OWNER_GRADE
	{
		NONE = 0,

		OWNER_GRADE_I = 1,	// 最低グレード
		Rank_C4 = 1,
		Rank_C3,
		Rank_C2,
		Rank_C1,
		Rank_C,
		Rank_B4,
		Rank_B3,
		Rank_B2,
		Rank_B1,
		Rank_B,
		Rank_A4,
		Rank_A3,
		Rank_A2,
		Rank_A1,
		Rank_A,
		Rank_S4,
		Rank_S3,
		Rank_S2,
		Rank_S1,
		Rank_S,				// 最高グレード (20)
	}
}
