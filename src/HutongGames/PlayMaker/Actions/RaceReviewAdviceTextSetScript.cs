/*
 * Writes one kind of race-review comment through RaceReviewAdviceCommentScript, keyed by the
 * current state's name, then fires the configured jump event.
 */
namespace HutongGames.PlayMaker.Actions
{
	using System;
	using UnityEngine;

	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Pop up Message Window.")]
	public class RaceReviewAdviceTextSetScript : FsmStateAction
	{
		public enum WriteCommentType
		{
			WriteCondition = 0,
			WriteAnalyze,
			WriteAdvice
		}

		public string JUMP_EVENT;

		public WriteCommentType mWriteType = WriteCommentType.WriteCondition;
		public Texture2D mIcon;

		public override void Reset ()
		{

		}
		public override void OnEnter ()
		{
		}

		/// <summary>
		/// Code that runs every frame.
		/// </summary>
		public override void OnUpdate ()
		{
			// The state name is the key, so each advice state in the FSM picks its text by how it
			// is named.
			string action_name =State.Name;
			switch( this.mWriteType ){
				case WriteCommentType.WriteCondition:
					RaceReviewAdviceCommentScript.setAdviceConditionComment( action_name );
					break;

				case WriteCommentType.WriteAnalyze:
					RaceReviewAdviceCommentScript.setAdviceAnalyzeComment( action_name, mIcon );
					break;
				
				case WriteCommentType.WriteAdvice:
					RaceReviewAdviceCommentScript.setAdviceAdviceComment( action_name );
					break;
			}
			// The event fires on the first update, so the state writes its comment once and
			// leaves.
			Fsm.Event(JUMP_EVENT);
		}
	}
}
