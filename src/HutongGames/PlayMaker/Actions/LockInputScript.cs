/*
 * Locks or unlocks UI input either on state entry or after delayCount updates. With delayCount 2,
 * for example, the second update acts. doLock changes input only when blockInput differs from
 * isLockInput.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Pop up Message Window.")]
	public class LockInputScript : FsmStateAction
	{		
		public int delayCount;
		public bool isLockInput = true;
		private int remainingCount;
		
		public override void Reset()
		{
		}
		
		public override void OnEnter()
		{
			remainingCount = delayCount;
			if (remainingCount == 0)
			{
				doLock();
			}
		}
		
		private void doLock()
		{
			bool isPrevLockInput = UIManager.instance.blockInput;
			
			if (remainingCount == 0 && isPrevLockInput != isLockInput)
			{
				if (isLockInput)	UIManager.instance.LockInput();
				else
				{
					// Unlocking calls UnlockInput again and again until blockInput reads false,
					// rather than calling it once.
					while (UIManager.instance.blockInput)
					{
						UIManager.instance.UnlockInput();
					}
				}
			}
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			if (remainingCount <= 0) 
			{
				return;
			}
			
			remainingCount--;
			
			if (remainingCount <= 0)
			{
				doLock();
			}
		}
	}
}
