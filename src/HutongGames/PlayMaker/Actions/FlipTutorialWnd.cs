/*
 * Entering the state flips the MainMenuFlipper on TutorialWndPrefab to its Tutorial page and fills
 * the child text sprite, and leaving flips it back to Status. Without that window in the scene,
 * both steps do nothing.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Tutorial Window.")]
	public class FlipTutorialWnd : FsmStateAction
	{
		public string		comment = string.Empty;
		
		public override void OnExit()
		{
			GameObject wnd = GameObject.Find("TutorialWndPrefab");
			
			if (wnd != null)
			{
				MainMenuFlipper flipper = wnd.GetComponent<MainMenuFlipper>();
				if (flipper != null)
				{
					flipper.CurrentFlipMenu = MainMenuFlipper.FlipMenu.Status;
				}
			}
		}
		
		public override void Reset()
		{
			
		}
		
		public override void OnEnter()
		{
			GameObject wnd = GameObject.Find("TutorialWndPrefab");
			
			if (wnd != null)
			{
				MainMenuFlipper flipper = wnd.GetComponent<MainMenuFlipper>();
				if (flipper != null)
				{
					flipper.CurrentFlipMenu = MainMenuFlipper.FlipMenu.Tutorial;
				}
				
				SpriteText text = wnd.transform.Find("text").gameObject.GetComponent<SpriteText>();
				if (text != null)
				{
					GameContext.instance.mCommonDialogDB.setParam(GameContext.instance.mUserData);
					GameContext.instance.mCommonDialogDB.setParam(GameContext.instance.mCurrHorseData);
					
					// comment is a key into the tutorial text table, and the string it finds goes
					// through the dialog DB, which was given the user and horse data above.
					string found = GameStatic.instance.getTable(GameStatic.TableID.TutorialText).get(comment);
					text.Text = GameContext.instance.mCommonDialogDB.getText(found);
				}
			}
		}
	}
}
