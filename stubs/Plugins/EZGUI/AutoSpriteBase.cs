// Stands in for the EZ GUI plug-in: AutoSpriteBase, a sprite with animations (states) of texture frames, which
// steps through the playing one's frames each frame at its frame rate.
using UnityEngine;

public abstract class AutoSpriteBase : SpriteRoot, ISpriteAnimatable
{
	public TextureAnim[] states = new TextureAnim[0];

	protected int mAnimIndex;
	protected int mFrame;
	protected float mFrameTime;
	protected int mCycles;
	protected bool mAnimating;
	ISpriteAnimatable mPrev;
	ISpriteAnimatable mNext;

	public ISpriteAnimatable prev {
		get { return mPrev; }
		set { mPrev = value; }
	}

	public ISpriteAnimatable next {
		get { return mNext; }
		set { mNext = value; }
	}

	// The first frame of the first state, or the part of the texture shown now.
	public CSpriteFrame DefaultFrame {
		get {
			if (states.Length > 0 && states[0] != null && states[0].spriteFrames.Length > 0) {
				return states[0].spriteFrames[0];
			}
			CSpriteFrame frame = new CSpriteFrame();
			frame.uvs = uvRect;
			return frame;
		}
	}

	public void PlayAnim(int index)
	{
		mAnimIndex = index;
		mFrame = 0;
		mFrameTime = 0f;
		mCycles = 0;
		TextureAnim anim = index >= 0 && index < states.Length ? states[index] : null;
		mAnimating = anim != null && anim.spriteFrames.Length > 1;
		if (anim != null && anim.spriteFrames.Length > 0) {
			SetUVs(anim.spriteFrames[0].uvs);
		}
	}

	// Moves the playing animation on by time seconds; false once it has ended.
	public bool StepAnim(float time)
	{
		if (!mAnimating) {
			return false;
		}
		TextureAnim anim = states[mAnimIndex];
		mFrameTime += time;
		float frameLength = 1f / Mathf.Max(anim.framerate, 0.001f);
		while (mFrameTime >= frameLength) {
			mFrameTime -= frameLength;
			if (++mFrame >= anim.spriteFrames.Length) {
				if (anim.loopCycles >= 0 && ++mCycles > anim.loopCycles) {
					mFrame = anim.spriteFrames.Length - 1;
					mAnimating = false;
					break;
				}
				mFrame = 0;
			}
		}
		SetUVs(anim.spriteFrames[mFrame].uvs);
		return mAnimating;
	}

	protected virtual void Update()
	{
		StepAnim(Time.deltaTime);
	}

	public override void Copy(SpriteRoot s)
	{
		base.Copy(s);
		AutoSpriteBase a = s as AutoSpriteBase;
		if (a != null) {
			states = a.states;
		}
	}
}
