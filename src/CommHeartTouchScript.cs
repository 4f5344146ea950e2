/*
 * A touchable heart ball that attaches itself to a collision chip and shrinks as it is hit, then
 * is used up when its scale runs out. A Util.Mode state machine drives it: startAction enters
 * START_WAIT, which leads into ACTION. collisionHit stores the hit power for the next ACTION Proc,
 * which drains scale and sends heart effects toward tgtObj. When scale goes negative, it makes
 * sparkles, reports HighPower to CommSceneScript and sets WAIT. Update eases the displayed scale
 * and spins the ball.
 */
using UnityEngine;

public class CommHeartTouchScript : MonoBehaviour {

	public GameObject horseObj;
	
	CommSceneScript mCommSceneScript;
	public CommTransSyncScript mCommTransSyncScript;

	/// <summary>
	/// Defaults only; setDifficulty replaces both, and MODE_ACTION_Init copies them into scale and
	/// subScale.
	/// </summary>
	float mBaseScale = 3.0f;
	float mSubScale = 0.5f;

	public GameObject particlePrefab;
	

	bool mIsHit;
	public int mID;
	float mHitPower;

	public float scale = 3.0f;
	float powScale = 3.0f;
	public float subScale = 0.4f;

	public float sinAdd = 0.1f;
	float sinPow = 1.0f;
	float sinCount;

	Vector3 mScale;
	Vector3 mLocalScale;
	Vector3 mSetScale,mTgtScale;
	Vector3 mScreenPos = Vector3.zero;
	Vector3 mRotate;

	public bool mIsFront=true;

	bool mIsHeartMake;
	float totalMakeHeart,countMakeHeart;

	int mCount=0;

	enum MODE {
		MODE_WAIT = 0,
		MODE_START_WAIT,
		MODE_ACTION,
		MODE_END,
	};
	Util.Mode<CommHeartTouchScript, MODE> m_st_mode;

	public GameObject EffectObj;
	public Transform tgtObj;

	int audioCount=0;

	bool isHotSpotMark = false;

	Vector3 CamBias;

	/// <summary>
	/// Passed to setGoodAction when the ball is used up; setDifficulty sets it to 35, 70 or 200 for
	/// levels 0 to 2, and any other level keeps the current value.
	/// </summary>
	float HighPower = 40.0f;

	bool mIsActive = false;

	int mDiff = 0;


	void Awake()
	{
		m_st_mode = new Util.Mode<CommHeartTouchScript, MODE>(this);
		m_st_mode.Set(MODE.MODE_WAIT);
	}

	// Use this for initialization
	void Start () {
		mCommSceneScript = horseObj.GetComponent<CommSceneScript>();

		CamBias = new Vector3(Camera.main.pixelWidth*0.5f,Camera.main.pixelHeight*0.5f,0.0f);


		// With scale 3, a new effect is spawned every 0.6 of drained scale, but the first one
		// comes after only 0.06.
		totalMakeHeart = scale/5;
		countMakeHeart = totalMakeHeart*0.1f;

		// The ball stays invisible until the easing in Update grows it.
		transform.localScale = Vector3.zero;
	}

	public void setDifficulty(int diff , float bsc , float ssc )
	{
		mBaseScale = bsc;
		mSubScale  = ssc;
		mDiff = diff;
		switch(mDiff){
		case 0: HighPower = 35.0f; break;
		case 1: HighPower = 70.0f; break;
		case 2: HighPower = 200.0f; break;
		}
	}


	// Update is called once per frame
	void Update () {
		m_st_mode.Proc();

		// The displayed scale moves halfway toward mSetScale each frame.
		mTgtScale += (mSetScale-mTgtScale)*0.5f;

		Vector3 worldPos = transform.position;
		Vector3 scrPos = Camera.main.WorldToScreenPoint( worldPos );

		// Shifts pixel coordinates so that the centre of the screen becomes the origin.
		Vector2 toCanvasPos = new Vector2 ( scrPos.x - Camera.main.pixelWidth*0.5f , scrPos.y - Camera.main.pixelHeight*0.5f );
		mScreenPos = new Vector3( toCanvasPos.x,toCanvasPos.y,scrPos.z );
		
		transform.position = transform.position;
		transform.localScale = mTgtScale;

		transform.eulerAngles = mRotate;
		mRotate.y += 90 * Time.deltaTime;

		// audioCount counts down until it reaches -1; collisionHit plays its sound only when the
		// count is negative and then resets it to 8, so the sound repeats at most about once every
		// 9 frames.
		if (0 <= audioCount) {
			audioCount--;
		}
	}

	void makeBall()
	{
		// The ball is parented to chip mID and placed at the chip's origin with no local rotation,
		// so it follows the chip.
		transform.parent = mCommTransSyncScript.collisionUnit[mID].collisionChipObj.transform;
		transform.localPosition = new Vector3(0,0,0);
		transform.localRotation = Quaternion.identity;
	}
	void termBall()
	{
		// Removed from the sync script's heart list before destruction, so the list does not keep
		// this object.
		mCommTransSyncScript.removeHeartList ( mID , this.gameObject );

		Destroy ( this.gameObject );
	}

	public void MODE_WAIT_Init()
	{
		mScale = new Vector3(0,0,0);
		mLocalScale = mScale;
		mSetScale = mScale;
		mTgtScale = mScale;

	}
	public void MODE_WAIT_Proc()
	{

	}
	public void MODE_WAIT_Term()
	{
		
	}
	
	public void startAction()
	{
        mIsActive = true;
		m_st_mode.Set(MODE.MODE_START_WAIT);
	}
	
	public void MODE_START_WAIT_Init()
	{
		mCount = (int)(Random.value*10)*6;
		mCount = 20;
		
	}

	public void MODE_START_WAIT_Proc()
	{
		// The post-decrement tests the old value, so with mCount 20 the switch happens on the 22nd
		// call, when the old value is -1.
		if( 0 > mCount-- )
		{
			m_st_mode.Set(MODE.MODE_ACTION);
		}
	}
	public void MODE_START_WAIT_Term()
	{

	}

	public void MODE_ACTION_Init()
	{
		// Each ACTION starts from the base scale; powScale grows by exactly what scale loses.
		scale = mBaseScale;
		powScale = scale;
		subScale = mSubScale;
		mIsHit = false;
		mHitPower = 0.0f;
		sinCount = 0.0f;

		makeBall();
		
		mScale = new Vector3(scale,scale,scale);

		mLocalScale = new Vector3(0,0,0);

		// The displayed scale starts at 0.5 per axis, and Update eases it from there.
		mTgtScale =  new Vector3(0.5f+mLocalScale.x,0.5f+mLocalScale.y,0.5f+mLocalScale.z);

		transform.localScale = mTgtScale*2.5f;

		isHotSpotMark  = false;

        mIsActive = true;
	}

	public void MODE_ACTION_Proc()
	{

		mIsHeartMake = false;
		if( mIsHit )
		{
			// With subScale 0.5 and power 2, each hit frame removes 1, so a base of 3 goes 2, 1,
			// 0, -1 and is used up on the 4th hit.
			scale -= subScale*mHitPower;
			powScale += subScale*mHitPower;
			countMakeHeart -= subScale*mHitPower;

			// At most one effect is spawned per frame, even if the drain covers several intervals;
			// the counter is refilled to the full interval.
			if( 0 > countMakeHeart )
			{
				mIsHeartMake = true;
				countMakeHeart = totalMakeHeart;

				GameObject particle = Instantiate(EffectObj);

				Vector3 start = transform.position;
				Vector3 target = tgtObj.position;
				float rand01 = CommTransSyncScript.getRand();

				particle.GetComponent<heartEffectScript>().setBasePos ( start , target , CamBias , rand01 );

				if (false == isHotSpotMark) {
					isHotSpotMark = true;
				}
			}

			if( 0 > scale )
			{

				kirakiraMake();

				scale = 0.0f;
				m_st_mode.Set(MODE.MODE_WAIT);
				mCommSceneScript.setGoodAction ( HighPower , mID , mIsFront );

				mCommSceneScript.badReset();

				var setting  = GameContext.instance.mAudioDB;
				var se = setting.get(AudioDB.Category.System , 8 );
				if(se)
				{
					se.Play();
				}

			}
			// While it is being hit, the ball swells toward 1.5 times powScale, and the idle pulse
			// restarts from zero.
			mScale = new Vector3(powScale*1.5f,powScale*1.5f,powScale*1.5f);
			sinCount = 0.0f;
			mLocalScale += (mScale-mSetScale)*0.1f;
		}
		else{
			// When not hit, the ball pulses with the absolute value of a sine wave, weighted by
			// scale/3, so the pulse fades as the ball drains.
			float panWave = Mathf.Abs( Mathf.Sin(sinCount)*sinPow );
			panWave *= scale/3.0f;
			Vector3 scaleSin = mScale;
			scaleSin.x += panWave;
			scaleSin.y += panWave;
			scaleSin.z += panWave;
			mLocalScale += (scaleSin-mSetScale)*0.1f;
			sinCount+=sinAdd;
		}
		// For example, an mLocalScale of 3 gives an mSetScale of 3.5.
		mSetScale = new Vector3(2.0f+mLocalScale.x*0.5f,2.0f+mLocalScale.y*0.5f,2.0f+mLocalScale.z*0.5f);

		// Hit data lasts one frame; collisionHit must be called again for the drain to continue.
		mIsHit = false;
		mHitPower = 0.0f;
	}
	public void MODE_ACTION_Term()
	{
		mSetScale = Vector3.zero;
        mIsActive = false;
		mIsHeartMake = false;
		termBall();
	}
	
	public bool isMake()
	{
		// True only right after a Proc that spawned an effect.
		return mIsHeartMake;
	}

    public bool isActive()
    {
        return mIsActive;
    }

	void kirakiraMake()
	{
		if( particlePrefab != null )
		{
			GameObject particle = Instantiate(particlePrefab);
			particle.transform.position = this.transform.position;
			particle.transform.parent = this.transform.root;
		}
		else
		{
			Vector3	 pos = transform.position;

			Vector3 v = Camera.main.WorldToScreenPoint(pos);
			Camera uiCamera = UIManager.instance.uiCameras[0].camera;
			Vector3 wpos = uiCamera.ScreenToWorldPoint(v);
			pos = new Vector3(wpos.x , wpos.y , 0);

			// Makes 24 sparkles that alternate between kirakiraObj[0] and [1]; their radius scales
			// with the base scale, so a base of 3 gives 51.
			for( int n=0; 24>n ; n++)
			{
				int maxnum = (n&0x01);
				GameObject kira = Instantiate(mCommSceneScript.kirakiraObj[maxnum]);
				kira.transform.parent = this.transform.parent;
				kira.transform.position = pos;
				popupKirakiraScript p = kira.GetComponent<popupKirakiraScript>();
				p.isUseOriginalPos = true;
				p.r = mBaseScale*17;
			}
		}

	}

	public void MODE_END_Init()
	{
		
	}
	
    public void MODE_END_Proc()
	{
		
	}
    public void MODE_END_Term()
	{

	}

    public void collisionHit(float hitPow)
	{
        // Hits are ignored unless the ball is active; startAction sets the flag and
        // MODE_ACTION_Term clears it.
        if (mIsActive)
        {
            mIsHit = true;
            mHitPower = hitPow;

            if (0 > audioCount)
            {
                var setting = GameContext.instance.mAudioDB;
                var se = setting.get(AudioDB.Category.System, (int)AudioDB.System.reliance_up);
                if (se)
                {
                    se.Play();
                }
                audioCount = 8;
            }
        }

	}


}
