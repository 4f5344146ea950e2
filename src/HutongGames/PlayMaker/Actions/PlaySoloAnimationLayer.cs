/*
 * Plays one clip on layer 0 of a target's Animation component and sends finishEvent when it ends.
 * OnEnter applies wrap mode, blend mode, layer 0 and speed 1 to the clip's state. It then plays
 * the clip using the editable animBlendTime. OnUpdate polls the stored state's time, and OnExit
 * can stop the clip.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Animation)]
	[Tooltip("Set the Wrap Mode, Blend Mode, Layer and Speed of an Animation.\nNOTE: Settings are applied once, on entering the state, NOT continuously. To dynamically control an animation's settings, use Set Animation Speede etc.")]
	public class PlaySoloAnimationLayer : FsmStateAction
	{
		[RequiredField]
        [CheckForComponent(typeof (Animation))]
		[Tooltip("A Game Object with an Animation Component.")]
		public FsmOwnerDefault gameObject;
		
		[RequiredField]
		[UIHint(UIHint.Property)]
        [Tooltip("The  Animation")]
		public FsmString AnimName;

        [Tooltip("The behavior of the animation when it wraps.")]
        public WrapMode WrapMode;

        AnimationState anim;
		public FsmEvent finishEvent;
		public bool stopOnExit;
		
		/// <summary>
		/// Clip time from the previous update, set after each check so the next check compares
		/// against it.
		/// </summary>
		float prevAnimTime;
        /// <summary>
        /// Cross-fade length in seconds, 0.8 by default; 0 switches to an instant Play. Reset
        /// leaves this value and stopOnExit unchanged.
        /// </summary>
        public FsmFloat animBlendTime = 0.8f;

        public override void Reset()
		{
			gameObject = null;
            AnimName = null;
            WrapMode = WrapMode.Loop;
			finishEvent = null;
		}
		
		public override void OnEnter()
		{
			prevAnimTime = 0f;

			// Passed as the speed argument, so the clip plays at normal speed; layer 0 is passed
			// the same way.
			FsmFloat blendTime = 1.0f;
            AnimationBlendMode blendMode = AnimationBlendMode.Blend;

            SetAnimation(AnimName, WrapMode, blendMode, 0, blendTime);

            // Other clips on layer 0 are stopped or faded out, while clips on other layers keep
            // playing.
            PlayMode playMode = PlayMode.StopSameLayer;

            PlayAnimation(AnimName, animBlendTime, playMode);
        }

		private void SetAnimation(FsmString animName, WrapMode wrapMode, AnimationBlendMode blendMode, FsmInt layer, FsmFloat speed)
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null) return;
			
			if (string.IsNullOrEmpty(animName.Value)) return;
			
			if (go.GetComponent<Animation>() == null) 
			{
				LogWarning("Missing animation component: " + go.name);
				return;
			}
			
			AnimationState a = go.GetComponent<Animation>()[animName.Value];
			
			if (a == null)
			{
				LogWarning("Missing animation: " + animName.Value);
				return;
			}
			
			a.wrapMode = wrapMode;
			a.blendMode = blendMode;
			
			if (!layer.IsNone)
				a.layer = layer.Value;
			if (!speed.IsNone)
				a.speed = speed.Value;
		}

        private void PlayAnimation(FsmString animName, FsmFloat blendTime, PlayMode playMode)
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
            // A missing target, name, component or clip calls Finish, so the action ends without
            // sending finishEvent and without storing anim.
            if (go == null || string.IsNullOrEmpty(animName.Value))
            {
                Finish();
                return;
            }
			
			if (string.IsNullOrEmpty(animName.Value))
			{
				LogWarning("Missing animName!");
				Finish();
				return;
			}
			
			if (go.GetComponent<Animation>() == null)
			{
				LogWarning("Missing animation component!");
				Finish();
				return;
			}
			
			AnimationState a = go.GetComponent<Animation>()[animName.Value];

			if (a == null)
			{
				LogWarning("Missing animation: " + animName.Value);
				Finish();
				return;
			}

            // Stored so OnUpdate can read the state's time.
            anim = a;

		    var blend = blendTime.Value;
			
			if (blend == 0f)
			{
				go.GetComponent<Animation>().Play(animName.Value,playMode);
			}
			else
			{
				go.GetComponent<Animation>().CrossFade(animName.Value, blend, playMode);	
			}
		}
		
		public override void OnUpdate()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
            // Without a stored state there is nothing to poll, so the update does nothing.
            if (go == null || anim == null)
            {
                return;
            }

			var finished = ActionHelpers.HasAnimationFinished(anim, prevAnimTime, anim.time);
			if (finished)
			{
				Fsm.Event(finishEvent);
				Finish();
			}
			prevAnimTime = anim.time;
		}
		
		public override void OnExit()
		{
			if (stopOnExit)
			{
				StopAnimation();
			}
		}
		
		private void StopAnimation()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			// Stops only the named clip and leaves other clips on the object running.
			if (go != null && go.GetComponent<Animation>() != null && !string.IsNullOrEmpty(AnimName.Value))
			{
			    go.GetComponent<Animation>().Stop(AnimName.Value);
			}
		}
	}
}
