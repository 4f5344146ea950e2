/*
 * On entering the state, passes the configured reliance values to RaceReviewScript.setReliance;
 * the action sends no event and does nothing per frame.
 */
namespace HutongGames.PlayMaker.Actions
{
	using System;
	using UnityEngine;

	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Pop up Message Window.")]
	public class RaceReviewSeqScript : FsmStateAction
	{
		public int[] mReliance = new int[4];
		
		public override void Reset ()
		{

		}
		public override void OnEnter ()
		{
			RaceReviewScript.setReliance( mReliance );
		}

		/// <summary>
		/// Code that runs every frame.
		/// </summary>
		public override void OnUpdate ()
		{
		}
	}
}
