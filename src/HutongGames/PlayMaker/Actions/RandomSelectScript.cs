namespace HutongGames.PlayMaker.Actions
{
	using System;
	using UnityEngine;

	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Pop up Message Window.")]
	public class RandomSelectScript : FsmStateAction
	{
		public override void Reset ()
		{

		}
		
		/// <summary>
		/// Code that runs on entering the state.
		/// </summary>
		public override void OnEnter ()
		{
		}
		
		/// <summary>
		/// Code that runs every frame.
		/// </summary>
		public override void OnUpdate ()
		{
			int len = this.branchEvent.Length;
			int selectIndex = UnityEngine.Random.Range(0, len);
			Fsm.Event( this.branchEvent[selectIndex] );
		}

		public FsmEvent[] branchEvent;
	}
}
