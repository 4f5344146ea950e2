/*
 * Animates a leg-type change on sprites that all share legTypeMaterial_. set shows the old type,
 * and start switches to the W overlay. Each call to update, made by the caller rather than by
 * Unity, then advances the Prev, Wait and Next phases of 0.5 s each until isFinish reports End.
 * Prev fades base_ and the old type in while baseW_ fades out. Wait swaps the old type for the new
 * type's W sprite and plays a sound. Next crossfades that W sprite into the plain new type.
 */
using UnityEngine;

public class	TrainingLegType : MonoBehaviour {
    public enum Leg
    {
        Type0,
        Type1,
        Type2,
        Type3,
        Type4,

        Num
    }
    private enum State
        { 
            Init,
            Prev,
            Wait,
            Next,
            End
    }
    private const float ProcessTime = 0.5f;
    /// <summary>
    /// This must stay 1 / ProcessTime so each fade reaches alpha 1 exactly when its phase ends.
    /// </summary>
    private const float InvProcessTime = 2.0f;
    
    public	SpriteRoot      base_;
    public SpriteRoot baseW_;
    public SpriteRoot[] texType_;
    public SpriteRoot[] texTypeW_;

    public Material legTypeMaterial_;

    private float timeCount_;
    private State state_;
    private int prevType_;
    private int nextType_;
		
		/// <summary>
		/// Keeps an index within 0..4; for example, -1 gives 0 and 7 gives 4.
		/// </summary>
		private int clamp(int type)
		{
			if (type < 0) {
				return 0;
			}
			if (type >= (int)(Leg.Num) ) {
				return (int)Leg.Num - 1;
			}
			return type;
		}

    public void set(int prev, int next)
    {
        // The texture is read before base_'s material is replaced below, so the shared material
        // takes base_'s original texture.
        Texture texture = base_.GetComponent<Renderer>().material.mainTexture;
		legTypeMaterial_.mainTexture = texture;
		
		// texTypeW_ is indexed with the same range, so it needs at least as many entries as
		// texType_.
		for (int i=0; i<texType_.Length; i++) {
			texType_[i].GetComponent<Renderer>().material = legTypeMaterial_;
			texTypeW_[i].GetComponent<Renderer>().material = legTypeMaterial_;
			
			setAlpha( ref texType_[i], 0.0f);
			setAlpha( ref texTypeW_[i], 0.0f);
		}
        base_.GetComponent<Renderer>().material = legTypeMaterial_;        
        baseW_.GetComponent<Renderer>().material = legTypeMaterial_;

        setAlpha(ref baseW_, 0.0f);

        prevType_ = clamp(prev);
        nextType_ = clamp(next);
		
        setAlpha(ref texType_[prevType_], 1.0f);

        // update ignores Init, so nothing moves until start is called.
        state_ = State.Init;
        timeCount_ = 0.0f;
    }

    public void start()
    {
        state_ = State.Prev;
		setAlpha( ref baseW_, 1.0f);
		setAlpha(ref texType_[prevType_], 0.0f);
    }

     private void setAlpha(ref SpriteRoot sprite, float a)
    {
        Color color = Color.white;
        color.a = a;

        sprite.SetColor(color);
    }


    public	bool			isFinish() { return (state_ == State.End); }

    public void update()
    {
			switch (state_) {
				case State.Prev: {
					timeCount_ += Time.deltaTime;

					// For example, at 0.25 s the alpha is 0.5, and from 0.5 s on it stays at 1.
					float dot = Mathf.Clamp01(timeCount_ * InvProcessTime);
					float dotW = 1.0f - dot;

					setAlpha(ref base_, dot);
					setAlpha( ref texType_[prevType_], dot);
					setAlpha(ref baseW_, dotW);

					if (timeCount_ >= ProcessTime)
					{
							state_ = State.Wait;
							timeCount_ = 0.0f;
					}
					break;
				}
				case State.Wait: {
					timeCount_ += Time.deltaTime;
					if (timeCount_ >= ProcessTime)
					{
						state_ = State.Next;
						timeCount_ = 0.0f;

						setAlpha( ref texType_[prevType_], 0.0f);
						setAlpha( ref texTypeW_[nextType_], 1.0f);
						AudioSource audio = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.kokuchi);
						ObjectUtil.PlayOneShot(audio);
					}
					break;
				}
				case State.Next: {
					timeCount_ += Time.deltaTime;

					float dot = Mathf.Clamp01(timeCount_ * InvProcessTime);
					float dotW = 1.0f - dot;

					setAlpha(ref texType_[nextType_], dot);
					setAlpha(ref texTypeW_[nextType_], dotW);
					if (timeCount_ >= ProcessTime)
					{
						state_ = State.End;
						timeCount_ = 0.0f;
					}
					break;
				}
				default:
					break;
			}
    }
}
