/*
 * The advice that the race result carries to the server (SendRaceResult's mCommentID), worked
 * out from the player's horse at the goal. RaceModeCtrl sets bit 1 when too few whips took
 * effect for the distance, bit 2 when the whip was used past the warning, bit 4 when stamina was
 * left at the goal, and ORs in the RACE_ADVICE reason of getReasonWell: on a long or a short
 * course the bit of that distance for the horse's leg type (FR, SD, LS, SR, AM in the order of
 * DOCMParam.LEG_TYPE), on a middle course APTITUDE when the leg type does not suit it.
 */
public static class ResultAdvice
{
	// 距離ごとに必要な有効ムチの回数（短・中・長）
	private static readonly int[] NeedEffectiveWhip = { 1, 2, 3 };

	public static bool isNotEffectiveWhip(int whipEffectiveNum, DOCMParam.DISTANCE_TYPE dist)
	{
		int need = NeedEffectiveWhip[UnityEngine.Mathf.Clamp((int)dist, 0, NeedEffectiveWhip.Length - 1)];
		return whipEffectiveNum < need;
	}

	// ムチの使いすぎ（警告が出ていたフレームがある）
	public static bool isLimitoverWhip(int whipWarningTotalFrm)
	{
		return 0 < whipWarningTotalFrm;
	}

	// スタミナを残してゴールした
	public static bool isRemainWhip(int stmNow)
	{
		return 0 < stmNow;
	}

	public static _NetTask.RACE_ADVICE getReasonWell(DOCMParam.DISTANCE_TYPE dist, DOCMParam.LEG_TYPE leg)
	{
		if (DOCMParam.LEG_TYPE.LEG_TYPE_INVALID <= leg) {
			return _NetTask.RACE_ADVICE.RACE_ADVICE_NOREASON;
		}
		switch (dist) {
		case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_LONG:
			return (_NetTask.RACE_ADVICE)((int)_NetTask.RACE_ADVICE.RACE_ADVICE_LONG_FR << (int)leg);
		case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_SHORT:
			return (_NetTask.RACE_ADVICE)((int)_NetTask.RACE_ADVICE.RACE_ADVICE_SHORT_FR << (int)leg);
		}
		return RaceUtil.isLegJustdist(leg, dist) ? _NetTask.RACE_ADVICE.RACE_ADVICE_NOREASON : _NetTask.RACE_ADVICE.RACE_ADVICE_APTITUDE;
	}
}
