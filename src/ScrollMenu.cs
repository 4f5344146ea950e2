/*
 * Opens and closes a menu panel from one button, disabling the button while the panel's
 * transitions play and re-enabling it when any of them ends.
 */
using UnityEngine;
using System;

public class ScrollMenu : MonoBehaviour {
	
	public UIButton btnMenu_;
	public UIBistateInteractivePanel panelMenu_;
	
	void Start()
	{
		foreach( EZTransition transition in panelMenu_.Transitions.list )
		{
			transition.AddTransitionEndDelegate(new EZTransition.OnTransitionEndDelegate(OnTransitionEnd));
		}
		
		AudioDB mAudioDB = GameContext.instance.mAudioDB;		
		
		btnMenu_.soundOnClick	= mAudioDB.get(AudioDB.Category.System, (UInt16)AudioDB.System.kettei);
	}

	public void toggleMenu()
	{
		btnMenu_.controlIsEnabled = false;
		panelMenu_.ToggleState();
		
		AudioDB mAudioDB = GameContext.instance.mAudioDB;		
		
		// After toggling, a hidden panel means the next click opens it, so it gets the kettei
		// sound; a shown panel gets ok.
		if( panelMenu_.State == UIBistateInteractivePanel.STATE.HIDDEN ) {
			btnMenu_.soundOnClick   =  mAudioDB.get( AudioDB.Category.System, (UInt16)AudioDB.System.kettei );
		}else{
			btnMenu_.soundOnClick   =  mAudioDB.get( AudioDB.Category.System, (UInt16)AudioDB.System.ok );
		}
	}
	
	public void OnTransitionEnd( EZTransition transition )
	{
		btnMenu_.controlIsEnabled = true;
	}
}
