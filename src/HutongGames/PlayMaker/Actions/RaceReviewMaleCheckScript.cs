/*
 * Sends "yes" when the current horse's sex type equals MaleID and "no" otherwise, reading a
 * default HorseData when none is set.
 */
namespace HutongGames.PlayMaker.Actions
{
	using System;
	using UnityEngine;

	[ActionCategory("DOCM Custom Action")]
	public class RaceReviewMaleCheckScript : FsmStateAction
	{

		public int MaleID = 0;

		public override void Reset ()
		{

		}
		
		public override void OnEnter ()
		{
			_NetTask.HorseData data = GameContext.instance.mCurrHorseData;
			if(data == null){
				data = new _NetTask.HorseData();
			}
	
			if(data.mSexType == MaleID){
				Fsm.Event("yes");
			}else{
				Fsm.Event("no");
			}
		}
	}
}
