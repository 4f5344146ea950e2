/*
 * Sends the event named in JUMP_EVENT on every update while the state is active.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Pop up Message Window.")]
	public class JumpScript : FsmStateAction
	{
		public string JUMP_EVENT;		
		
		public override void Reset()
		{
		}
		
		public override void OnUpdate()
		{
			Fsm.Event(JUMP_EVENT);
		}
	}
}
