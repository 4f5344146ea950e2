/*
 * Picks a "Branch_" event from the current horse's win percentage: the index of the first winRate
 * threshold above it, or the last index if none is.
 */
namespace HutongGames.PlayMaker.Actions
{
	using System;
	using UnityEngine;

	[ActionCategory("DOCM Custom Action")]
	public class RaceReviewWinRateCheckScript : FsmStateAction
	{
		public float[] winRate;

		public override void Reset ()
		{

		}
		
		public override void OnEnter ()
		{
			_NetTask.HorseData data = GameContext.instance.mCurrHorseData;
			if(data == null){
				data = new _NetTask.HorseData();
			}

			float win = (float)data.mWinCount;
			float count = (float)data.mRaceCount;
			if(count == 0){
				count = 1;
			}
			// For example, 3 wins in 12 races gives 25; with thresholds {10, 30, 60}, index 1 is
			// chosen and "Branch_1" is sent. Zero races count as one.
			float rate = (win/count)*100;

			int len = winRate.Length;
			int evtIndex = len-1;
			for(int i=0;i<len;i++){
				if(winRate[i] > rate){
					evtIndex = i;
					break;
				}
			}

			string evtStr = "Branch_"+evtIndex;
			Fsm.Event( evtStr );
		}
	}
}
