/*
 * Plays a face clip on layer 0 and a body clip on layer 1 of one target's Animation component,
 * then sends finishEvent when the body clip ends. OnEnter first sets wrap mode, blend mode, layer
 * and speed on both states, then starts both clips. OnUpdate polls the body state that
 * PlayAnimation stored. On its first run it also finds a child transform and follows that child's
 * position every frame. mPos gathers the child's movement while the clip runs and is cleared when
 * it finishes. OnExit can stop both clips.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Animation)]
	[Tooltip("Set the Wrap Mode, Blend Mode, Layer and Speed of an Animation.\nNOTE: Settings are applied once, on entering the state, NOT continuously. To dynamically control an animation's settings, use Set Animation Speede etc.")]
	public class PlayAnimationLayer : FsmStateAction
	{
		[RequiredField]
        [CheckForComponent(typeof (Animation))]
		[Tooltip("A Game Object with an Animation Component.")]
		public FsmOwnerDefault gameObject;
		
		[RequiredField]
		[UIHint(UIHint.Property)]
        [Tooltip("The Face Animation")]
		public FsmString faceAnimName;

        [Tooltip("The behavior of the animation when it wraps.")]
        public WrapMode faceWrapMode;

		[RequiredField]
		[UIHint(UIHint.Property)]
        [Tooltip("The Body Animation")]
		public FsmString bodyAnimName;

        [Tooltip("The behavior of the animation when it wraps.")]
        public WrapMode bodyWrapMode;
		
		public FsmEvent finishEvent;
		public bool stopOnExit;
		
		/// <summary>
		/// Body state saved by PlayAnimation; it is the only state checked for completion.
		/// </summary>
		AnimationState anim;
		/// <summary>
		/// Body playback time from the previous update, compared with the current time to detect
		/// the end.
		/// </summary>
		float prevAnimTime;

        public Transform m_nullTran;
        /// <summary>
        /// Set false after the first child lookup and never set back, so the lookup runs once for
        /// the action's lifetime.
        /// </summary>
        private bool init=true;
        public Vector3 mOldPos;
        /// <summary>
        /// Running offset opposite to the child's motion, built by adding mOldPos minus newPos each
        /// update; a move from (0,0,0) to (0,0,2) adds (0,0,-2).
        /// </summary>
        public Vector3 mPos;
        public override void Reset()
		{
			gameObject = null;
            faceAnimName = null;
			faceWrapMode = WrapMode.Loop;
            bodyAnimName = null;
			bodyWrapMode = WrapMode.Loop;
			finishEvent = null;
		}
		
		public override void OnEnter()
		{
			prevAnimTime = 0f;
            // A later run follows the child from where it stands now, not from the last run's end.
            if (m_nullTran != null)
                mOldPos = m_nullTran.transform.position;

			// Passed as the speed argument, so both states play at normal speed 1.
			FsmFloat blendTime = 1.0f;
            AnimationBlendMode blendMode = AnimationBlendMode.Blend;

            SetAnimation(faceAnimName, faceWrapMode, blendMode, 0, blendTime);
            SetAnimation(bodyAnimName, bodyWrapMode, blendMode, 1, blendTime);

		    // Zero makes PlayAnimation call Play rather than CrossFade, so both clips start at
		    // once. StopSameLayer stops only the other clips on that clip's own layer.
		    FsmFloat AniBlendTime = 0.0f;
            PlayMode playMode = PlayMode.StopSameLayer;

            PlayAnimation(faceAnimName, AniBlendTime, 0, playMode);
            PlayAnimation(bodyAnimName, AniBlendTime, 1, playMode);
        }

		/// <summary>
		/// Returns quietly without a target or name. Layer and speed are applied only when they are
		/// not None.
		/// </summary>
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

		private void PlayAnimation(FsmString animName, FsmFloat blendTime, int layer,PlayMode playMode)
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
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

		    // Only the body clip on layer 1 is kept for end detection; the face clip is started
		    // but not watched.
		    if (layer == 1)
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
            // Looks up the child transform the first time a target resolves, and its starting
            // position seeds mOldPos.
            if (init && go != null)
            {
                m_nullTran = go.transform.FindChild("model/_0UMA_NULL");
                if (m_nullTran != null)
                    mOldPos = m_nullTran.transform.position;
                init = false;
            }
            if (go == null || anim == null)
            {
                return;
            }

			// Runs before prevAnimTime is updated, so the previous and current times bracket this
			// frame.
			var finished = ActionHelpers.HasAnimationFinished(anim, prevAnimTime, anim.time);
			if (finished)
			{
				Fsm.Event(finishEvent);
				Finish();
                mPos = new Vector3(0, 0, 0);
			}else if (m_nullTran != null)
            {
                var newPos = m_nullTran.transform.position;
                mPos += (mOldPos - newPos);
                mOldPos = newPos;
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

			if (go != null && go.GetComponent<Animation>() != null)
			{
				if (!string.IsNullOrEmpty(faceAnimName.Value))
                    go.GetComponent<Animation>().Stop(faceAnimName.Value);
                if (!string.IsNullOrEmpty(bodyAnimName.Value))
                    go.GetComponent<Animation>().Stop(bodyAnimName.Value);
			}
		}
	}
}
