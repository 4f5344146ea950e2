/*
 * On state entry, locks or unlocks the main menu camera depending on isMask.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DOCM Custom Action")]
	public class FieldMaskScript : FsmStateAction
	{
		public bool isMask;
		
		public override void Reset()
		{
		}
		
		public override void OnEnter()
		{
			MainMenuCamera.LockCamera(isMask);
		}
	}
}
