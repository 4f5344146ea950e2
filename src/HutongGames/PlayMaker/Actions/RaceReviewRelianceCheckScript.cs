/*
 * Sends "RelianceHigh" when the current horse's reliance is at least LimitReliance, otherwise
 * "RelianceLow"; with the default limit of 9, a reliance of 9 counts as high.
 */
namespace HutongGames.PlayMaker.Actions
{
	using System;
	using UnityEngine;

	[ActionCategory("DOCM Custom Action")]
	public class RaceReviewRelianceCheckScript : FsmStateAction
	{
		public int LimitReliance = 9;

		public override void Reset ()
		{

		}
		
		public override void OnEnter ()
		{
			_NetTask.HorseData data = GameContext.instance.mCurrHorseData;
			if(data == null){
				data = new _NetTask.HorseData();
			}
			
			if(data.mReliance >= this.LimitReliance){
				Fsm.Event("RelianceHigh");
			}else{
				Fsm.Event("RelianceLow");
			}
		}
	}
}
