/*
 * Asks GameContext to switch to the chosen scene on state entry, then sends Finished at once
 * without waiting for the load.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Pop up Message Window.")]
	public class ChangeScene : FsmStateAction
	{
		private GameObject m_dialog;
		
		public GameContext.Scene	m_scene;
		public bool m_popup;
		
		public override void Reset()
		{
		}
		
		public override void OnEnter()
		{
			GameContext.instance.ChangeScene(m_scene); 
			Fsm.Event(FsmEvent.Finished);
		}
	}
}
