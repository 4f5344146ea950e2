// Stands in for PlayMaker: HutongGames.PlayMaker.ActionHelpers, helpers the animation actions share.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public static class ActionHelpers
	{
		/// <summary>
		/// True on the update where a clip that does not loop reaches its end: its time passed the clip's
		/// length since the previous update, or it stopped playing.
		/// </summary>
		public static bool HasAnimationFinished(AnimationState anim, float prevTime, float currentTime)
		{
			if (anim.wrapMode == WrapMode.Loop || anim.wrapMode == WrapMode.PingPong)
			{
				return false;
			}
			if (!anim.enabled)
			{
				return true;
			}
			return prevTime < anim.length && currentTime >= anim.length;
		}
	}
}
