/*
 * Plays a face clip and a body clip that may sit on two different objects, with face on layer 0
 * and body on layer 1. It sends finishEvent as soon as either clip ends. OnEnter sets each state's
 * wrap mode, blend mode, layer and speed, then cross-fades both clips in. The play methods store
 * the states that OnUpdate later polls. Each clip keeps its own previous-time field, so the two
 * ends are detected separately. OnExit can stop each clip on its own object.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Animation)]
    [Tooltip("Set the Wrap Mode, Blend Mode, Layer and Speed of an Animation.\nNOTE: Settings are applied once, on entering the state, NOT continuously. To dynamically control an animation's settings, use Set Animation Speede etc.")]
    public class PlayMultiAnimationLayer : FsmStateAction
    {
        /// <summary>
        /// Object whose Animation component holds the face clip; it may differ from gameObjectBody.
        /// </summary>
        [RequiredField]
        [CheckForComponent(typeof(Animation))]
        [Tooltip("A Game Object with an Animation Component.")]
        public FsmOwnerDefault gameObjectFace;

        [RequiredField]
        [UIHint(UIHint.Property)]
        [Tooltip("The Face Animation")]
        public FsmString faceAnimName;

        [Tooltip("The behavior of the animation when it wraps.")]
        public WrapMode faceWrapMode;

        /// <summary>
        /// Face state stored by PlayAnimationFace. OnUpdate does nothing until this state and
        /// animBody are both set.
        /// </summary>
        AnimationState animFace;
        /// <summary>
        /// Face playback time from the last update, compared with the current time to spot the end.
        /// </summary>
        float prevAnimTimeFace;

        [RequiredField]
        [CheckForComponent(typeof(Animation))]
        [Tooltip("A Game Object with an Animation Component.")]
        public FsmOwnerDefault gameObjectBody;

        [RequiredField]
        [UIHint(UIHint.Property)]
        [Tooltip("The Body Animation")]
        public FsmString bodyAnimName;

        [Tooltip("The behavior of the animation when it wraps.")]
        public WrapMode bodyWrapMode;

        AnimationState animBody;
        public FsmEvent finishEvent;
        public bool stopOnExit;
        /// <summary>
        /// Same role as prevAnimTimeFace, for the body clip.
        /// </summary>
        float prevAnimTimeBody;

        /// <summary>
        /// stopOnExit is not touched here, so it keeps its current value after a reset.
        /// </summary>
        public override void Reset()
        {
            gameObjectFace = null;
            gameObjectBody = null;
            faceAnimName = null;
            faceWrapMode = WrapMode.Loop;
            bodyAnimName = null;
            bodyWrapMode = WrapMode.Loop;
            finishEvent = null;
        }

        public override void OnEnter()
        {
            prevAnimTimeFace = 0f;
            prevAnimTimeBody = 0f;

            // Sent as the speed argument, so both states play at half speed. Blend mode Blend
            // mixes each clip with others playing by weight.
            FsmFloat blendTime = 0.5f;
            AnimationBlendMode blendMode = AnimationBlendMode.Blend;

            SetAnimationFace(faceAnimName, faceWrapMode, blendMode, 0, blendTime);
            SetAnimationBody(bodyAnimName, bodyWrapMode, blendMode, 1, blendTime);

            // Non-zero, so each play method cross-fades its clip in over 0.5 seconds instead of
            // switching at once.
            FsmFloat AniBlendTime = 0.5f;
            // StopSameLayer fades out only clips on the same layer, so the face fade on layer 0
            // leaves body layer 1 untouched, and the other way round.
            PlayMode playMode = PlayMode.StopSameLayer;
            
            PlayAnimationFace(faceAnimName, AniBlendTime, 0, playMode);
            PlayAnimationBody(bodyAnimName, AniBlendTime, 1, playMode);
        }

        /// <summary>
        /// Applies the settings to the face object's state. It returns without changes when the
        /// object, name, component or clip is absent, and only the last two cases log a warning.
        /// </summary>
        private void SetAnimationFace(FsmString animName, WrapMode wrapMode, AnimationBlendMode blendMode, FsmInt layer, FsmFloat speed)
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObjectFace);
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

        /// <summary>
        /// Same steps as SetAnimationFace, but it reads gameObjectBody.
        /// </summary>
        private void SetAnimationBody(FsmString animName, WrapMode wrapMode, AnimationBlendMode blendMode, FsmInt layer, FsmFloat speed)
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObjectBody);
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

        /// <summary>
        /// A missing object, name, component or clip calls Finish, which ends the action without
        /// sending finishEvent. The body clip is still started afterwards by OnEnter.
        /// </summary>
        private void PlayAnimationFace(FsmString animName, FsmFloat blendTime, int layer,PlayMode playMode)
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObjectFace);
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

            // Stored before playback so OnUpdate can poll this state's time.
            animFace = a;

            var blend = blendTime.Value;

            // Exact zero means an instant Play; any other value is a CrossFade lasting that many
            // seconds.
            if (blend == 0f)
            {
                go.GetComponent<Animation>().Play(animName.Value, playMode);
            }
            else
            {
                go.GetComponent<Animation>().CrossFade(animName.Value, blend, playMode);
            }
        }

        /// <summary>
        /// Same steps as PlayAnimationFace for the body object, storing animBody.
        /// </summary>
        private void PlayAnimationBody(FsmString animName, FsmFloat blendTime, int layer,PlayMode playMode)
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObjectBody);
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

            animBody = a;

            var blend = blendTime.Value;

            if (blend == 0f)
            {
                go.GetComponent<Animation>().Play(animName.Value, playMode);
            }
            else
            {
                go.GetComponent<Animation>().CrossFade(animName.Value, blend, playMode);
            }
        }

        public override void OnUpdate()
        {
            var goFace = Fsm.GetOwnerDefaultTarget(gameObjectFace);
            var goBody = Fsm.GetOwnerDefaultTarget(gameObjectBody);
            // Skips polling until both objects resolve and both states were stored. If either play
            // step failed, finishEvent is never sent from here.
            if (goFace == null || goBody == null || animFace == null || animBody == null)
            {
                return;
            }

            var finishedFace = ActionHelpers.HasAnimationFinished(animFace, prevAnimTimeFace, animFace.time);
            var finishedBody = ActionHelpers.HasAnimationFinished(animBody, prevAnimTimeBody, animBody.time);
            // Either clip ending is enough: a 1-second face clip ends the state even while a
            // 3-second body clip is still running.
            if (finishedFace || finishedBody)
            {
                Fsm.Event(finishEvent);
                Finish();
            }
            // Saved after the check so the next update compares against this frame's times.
            prevAnimTimeFace = animFace.time;
            prevAnimTimeBody = animBody.time;
        }

        public override void OnExit()
        {
            if (stopOnExit)
            {
                StopAnimationFace();
                StopAnimationBody();
            }
        }

        /// <summary>
        /// Each stop checks its own object, component and name, so a missing face target does not
        /// keep the body clip from stopping.
        /// </summary>
        private void StopAnimationFace()
        {
            var goFace = Fsm.GetOwnerDefaultTarget(gameObjectFace);

            if (goFace != null && goFace.GetComponent<Animation>() != null && !string.IsNullOrEmpty(faceAnimName.Value))
            {
                goFace.GetComponent<Animation>().Stop(faceAnimName.Value);
            }
        }
        private void StopAnimationBody()
        {
            var goBody = Fsm.GetOwnerDefaultTarget(gameObjectBody);

            if (goBody != null && goBody.GetComponent<Animation>() != null && !string.IsNullOrEmpty(bodyAnimName.Value))
            {
                goBody.GetComponent<Animation>().Stop(bodyAnimName.Value);
            }
        }
    }
}
