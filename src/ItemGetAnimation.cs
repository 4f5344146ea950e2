/*
 * Plays a card reveal: setRarity picks a wipe sound and a starting state from the rarity, then
 * Update runs a small state machine each frame that grows the card from zero scale to 0.8 while
 * spinning it. Common cards spin once and stop. UC cards spin more slowly while spawning sparkles,
 * then enter an effect phase that fades in the text while shaking this object. Other rarities spin
 * twice quickly before that slow spin. frame, captured in Start, is the rest position the shake
 * returns to.
 */
using UnityEngine;

public class ItemGetAnimation : MonoBehaviour {

	public GameObject cardObj;
	public GameObject card_wipe_normal;
	public GameObject card_wipe_gold;
	public GameObject card_wipe_prisme;
	private int rarity;
	private Vector3 frame;

    // SE
    private AudioSource _audio = null;
    private SpriteText text_ = null;

	private enum State{
		RotNormal,
		RotRare,
		RotLegend,
		Effect,
		End,
	}

	private Vector3 mRot = Vector3.zero;
    private Vector3 mScale = new Vector3(0f,0f,1f);

	private float mCount = 0.5f;
	/// <summary>
	/// Decremented at the end of each legend spin: going from 3 to 2 repeats the spin, and going
	/// from 2 to 1 switches to the rare spin.
	/// </summary>
	private int rareLoop = 3;
	/// <summary>
	/// Base index into kirakiraObj. makeKirakira adds 0 or 1, so a base of 2 uses elements 2 and 3,
	/// and a base of 0 uses elements 0 and 1.
	/// </summary>
	private int rareID = 2;

	private const float QuakeCount = 0.3f;
	public GameObject[] kirakiraObj;
	private int id = 0;
	private float quakeCount = 0f;

	private State state_ = State.End;

	
	private void initialize(){
		mCount = 0.5f;
		mRot = Vector3.zero;
		mScale = new Vector3(0f,0f,1f);
		cardObj.transform.localScale = mScale;
		cardObj.transform.eulerAngles = mRot;
	}


	// Use this for initialization
	private void Start () {
		frame = gameObject.transform.position;
	}

    /// <summary>
    /// SE再生停止
    /// </summary>
    public void stopSE()
    {
        if (null != _audio && _audio.isPlaying)
        {
            GameObject audioObj = _audio.gameObject;
            // Fades out over 0.5 s through a component added to the cloned audio object.
            AudioFadeEffect fadeEffect = audioObj.AddComponent<AudioFadeEffect>();
            fadeEffect.setFadeOutTime(0.5f);
            fadeEffect.stopOverScene();
        }
    }

	public void setRarity(int rar,SpriteText text){
        this.rarity = rar;
		text_ = text;

        // 演出効果音の取得
        AudioDB _audioDB = GameContext.instance.mAudioDB;

        switch (rarity) 
		{
		case (int)Rarity.None: 
		case (int)Rarity.C:
			this._audio = card_wipe_normal.GetComponent<AudioSource>();
			this.state_ = State.RotNormal;
			break;
		case (int)Rarity.UC:
			this._audio = card_wipe_gold.GetComponent<AudioSource>();
			this.rareID = 0 + 2;
			initRotRare();
			text_.gameObject.SetActive(false);
			this.state_ = State.RotRare;
			break;
		default:
			this._audio = card_wipe_prisme.GetComponent<AudioSource>();
			this.rareID = 0;
			text_.gameObject.SetActive(false);
			this.state_ = State.RotLegend;
			break;
		}

        // 音再生
        if (this._audio != null){
            // Plays a clone parented to this object and keeps it in _audio, so stopSE fades the
            // clone rather than the source.
            GameObject obj = GameObject.Instantiate(this._audio.gameObject) as GameObject;
            obj.transform.parent = this.transform;
            this._audio = obj.GetComponent<AudioSource>();
            this._audio.Play();
        }

		// initRotRare has already reset the transform for the rare case.
		if(this.state_ != State.RotRare){
			initialize();
		}
	}

	void initRotRare(){
		initialize();
		mCount = 0.75f;
		
		for(int i=0;i<24;i++){
			makeKirakira();
		}
	}

	void initEffect(){
		mCount = 2f;
		text_.gameObject.SetActive(true);
		setTextAlpha(0f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(state_){
		case State.RotNormal:
			mCount -= Time.deltaTime;
			if(mCount>0){
				float dt = Time.deltaTime;
				// Over 0.5 s, 1.6*0.5 gives 0.8 scale and 720*0.5 gives 360 degrees, one full
				// turn. The else branch snaps to the exact end values to absorb frame-time
				// overshoot.
				mScale.x += 1.6f  * dt;
				mScale.y += 1.6f  * dt;
				mRot.z -= 720f * dt;
				cardObj.transform.localScale = mScale;
				cardObj.transform.eulerAngles = mRot;
			}
			else{
				cardObj.transform.localScale = new Vector3(0.8f,0.8f,1f);
				cardObj.transform.eulerAngles = Vector3.zero;
				state_ = State.End;
			}
			break;
		case State.RotRare:
			makeKirakira();
			mCount -= Time.deltaTime;
			if(mCount>0){
				float dt = Time.deltaTime;
				// Over 0.75 s, 1.0666667*0.75 gives 0.8 and 480*0.75 gives 360 degrees, the same
				// end pose as the fast spin, only slower.
				mScale.x += 1.0666667f * dt;
				mScale.y += 1.0666667f * dt;
				mRot.z -= 480f * dt;
				cardObj.transform.localScale = mScale;
				cardObj.transform.eulerAngles = mRot;
			}
			else{
				cardObj.transform.localScale = new Vector3(0.8f,0.8f,1f);
				cardObj.transform.eulerAngles = Vector3.zero;
				initEffect();
				state_ = State.Effect;
			}
			break;
		case State.RotLegend:
			mCount -= Time.deltaTime;
			if(mCount>0){
				float dt = Time.deltaTime;
				mScale.x += 1.6f * dt;
				mScale.y += 1.6f * dt;
				mRot.z -= 720f * dt;
				cardObj.transform.localScale = mScale;
				cardObj.transform.eulerAngles = mRot;
			}
			else{
				rareLoop --;
				if(rareLoop == 1){
					initRotRare();
					state_ = State.RotRare;
				}
				else{
					initialize();
				}
			}
			break;
		case State.Effect:
			makeKirakira();
			quakeCount += Time.deltaTime;
			if(quakeCount < QuakeCount){
				float alpha = quakeCount / QuakeCount;
				setTextAlpha(alpha);
				Vector3 pos = frame;
				// For the first 0.3 s, each axis gets a random offset between -8 and 8 around
				// frame, while the text alpha ramps from 0 to 1.
				pos.x += (Random.value * 8f - 4f) * 2f;
				pos.y += (Random.value * 8f - 4f) * 2f;
				gameObject.transform.position = pos;
			}
			else{
				gameObject.transform.position = frame;
				setTextAlpha(1f);
			}
			// The 2 s set by initEffect runs alongside the shake, so sparkles keep spawning after
			// it settles.
			mCount -= Time.deltaTime;
			if(0f > mCount){
				state_ = State.End;
			}
			break;
		case State.End:
			break;

		}
	}

	void setTextAlpha(float a){
		Color col = text_.Color;
		col.a = a;
		text_.Color = col;
	}

	void makeKirakira(){
		// Flips between 0 and 1 so that consecutive sparkles alternate between the two prefabs.
		id = id^1;
		GameObject obj = GameObject.Instantiate(kirakiraObj[(rareID+id)])as GameObject;
		obj.transform.parent = cardObj.transform;
	}
}
