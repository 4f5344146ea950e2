/*
 * Opens a common dialog with the configured title and message on entering the state, then turns
 * the pressed button into an FSM event, with button 0 sending "NG" and button 1 sending "OK".
 */
namespace HutongGames.PlayMaker.Actions
{
	using System;
	using UnityEngine;

	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Pop up Message Window.")]
	public class TouchHere : FsmStateAction
	{
		public FsmInt m_icon;
		public FsmString m_title = string.Empty;
		public FsmString m_message = string.Empty;
		public FsmFloat m_offsetZ = 0.3f;

		private GameObject m_dialog;
		

		public override void Reset()
		{
		}

		public override void OnEnter()
		{
			m_dialog = CommonDialog.createInstance(false,true,false, m_title.Value, m_message.Value, new CommonDialog.OnClickButton(OnClick), null, null, false, m_offsetZ.Value, true);
		}
		
		public void OnClick (GameObject dialog, int buttonNo)
	    {
	        switch ( buttonNo )
	        {
	            case 0: // NG
					this.Fsm.Event( "NG" );
	                break;
	
	            case 1: // OK
					this.Fsm.Event( "OK" );
	                break;
	        }
	        
	        // The dialog is destroyed for every button number, including numbers that send no
	        // event.
	        GameObject.Destroy( m_dialog );
	        m_dialog = null;
	    }

	}
}
