/*
 * Branches the FSM on the current horse's character type by sending the enum value's name as the
 * event, so the FSM needs a transition named after each type; an invalid type falls back to
 * CHARACTER_MILD.
 */
namespace HutongGames.PlayMaker.Actions
{
	using System;
	using UnityEngine;

	[ActionCategory("DOCM Custom Action")]
	public class RaceReviewChrCheckScript : FsmStateAction
	{
		public override void Reset ()
		{
		}
		
		public override void OnEnter ()
		{
			_NetTask.HorseData data = GameContext.instance.mCurrHorseData;
			if(data == null){
				// With no current horse, a default HorseData is read instead.
				data = new _NetTask.HorseData();
			}
			DOCMParam.CHARACTER_TYPE toNum = (DOCMParam.CHARACTER_TYPE)data.mCharacter;
			if(toNum == DOCMParam.CHARACTER_TYPE.CHARACTER_TYPE_INVALID){
				toNum = DOCMParam.CHARACTER_TYPE.CHARACTER_MILD;
			}
			
			if(toNum == DOCMParam.CHARACTER_TYPE.CHARACTER_TYPE_INVALID){
				toNum = DOCMParam.CHARACTER_TYPE.CHARACTER_MILD;
			}
			
			
			Fsm.Event(toNum.ToString());
		}
	}
}
