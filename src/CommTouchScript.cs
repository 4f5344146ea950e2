/*
 * Runs one touch target that grows a spinning ball, shrinks it as it is rubbed, and rewards the
 * player when it is used up. startAction leaves the idle mode and starts a short countdown. The
 * action stage then spawns the ball, and each step either pulses it or, if collisionHit flagged a
 * hit, subtracts the hit power from scale and sends heart effects toward tgtObj. When scale falls
 * below zero it spawns sparkles, reports a good action, clears the bad count on the scene script,
 * plays a reward sound and returns to waiting. Update eases the ball's displayed scale and keeps
 * it placed and rotating.
 */
using UnityEngine;


public class CommTouchScript : MonoBehaviour {

	public GameObject ballObj;
	GameObject heartObj;
	public GameObject horseObj;
	CommSceneScript mCommSceneScript;
	/// <summary>
	/// Set by collisionHit and cleared at the end of every action step, so each hit is consumed by
	/// the next action Proc call.
	/// </summary>
	bool mIsHit;
	public int mID;
	float mHitPower;
    
	float sinCount;
	/// <summary>
	/// Remaining size budget: each hit subtracts subScale times the hit power, and the target is
	/// finished once this drops below zero.
	/// </summary>
	public float scale = 3.0f;
    /// <summary>
    /// Grows by the same amount scale loses, so the ball swells while it is rubbed.
    /// </summary>
    float powScale = 3.0f;
	public float subScale = 0.4f;
	public float sinAdd = 0.1f;
    float sinPow = 1.0f;
	/// <summary>
	/// Scale chain: mScale is the base size and mLocalScale moves a tenth of the way toward it each
	/// step. mSetScale is 2 plus half of mLocalScale, and mTgtScale, which is applied to the ball,
	/// closes half of its gap to mSetScale every frame.
	/// </summary>
	Vector3 mScale;
	Vector3 mLocalScale;
	Vector3 mSetScale;
	Vector3 mTgtScale;
	/// <summary>
	/// Ball position in pixels relative to the screen center, with depth in z; kirakiraMake places
	/// its fallback sparkles here.
	/// </summary>
	Vector3 mScreenPos = Vector3.zero;
    /// <summary>
    /// Strength passed to setGoodAction when the target is finished.
    /// </summary>
    float HighPower = 40f;


	Vector3 mRotate;
	public bool mIsFront = true;
    bool mIsHeartMake;
    /// <summary>
    /// countMakeHeart falls with each hit, and a heart effect is emitted when it goes negative,
    /// after which it refills to totalMakeHeart.
    /// </summary>
    float totalMakeHeart;
    float countMakeHeart;
    public GameObject EffectObj;
    public Transform tgtObj;
    /// <summary>
    /// Frame countdown that spaces out the hit sound.
    /// </summary>
    int audioCount;
    bool isHotSpotMark;
    /// <summary>
    /// Half the screen size in pixels, subtracted from screen coordinates so the screen center
    /// becomes the origin.
    /// </summary>
    Vector3 CamBias;
    bool mIsActive;
    public GameObject particlePrefab;
    int mCount;
    
    enum MODE
    {
        MODE_WAIT = 0,
        MODE_START_WAIT,
        MODE_ACTION,
        MODE_END
    };
    Util.Mode<CommTouchScript, MODE> m_st_mode;

    // Use this for initialization
	void Awake () {
        // horseObj must carry a CommSceneScript, which receives the reward calls and supplies the
        // sparkle prefabs.
        mCommSceneScript = horseObj.GetComponent<CommSceneScript>();

        m_st_mode = new Util.Mode<CommTouchScript,MODE>(this);
        m_st_mode.Set(MODE.MODE_WAIT);

        CamBias = new Vector3(Camera.main.pixelWidth * .5f, Camera.main.pixelHeight * .5f, 0f);
	}
    void Start()
    {
        // With scale at its default of 3 this is 0.6, and the first heart needs only a tenth of
        // that, 0.06. One full-power hit (0.5) emits a heart at once; each later heart needs 0.6,
        // which at power 1 is two hits.
        totalMakeHeart = scale / 5f;
        countMakeHeart = totalMakeHeart * 0.1f;
    }
	
	// Update is called once per frame
	void Update () {
        m_st_mode.Proc();
		// Eases the displayed scale halfway to mSetScale each frame, so size changes settle over a
		// few frames instead of jumping.
		mTgtScale += (mSetScale - mTgtScale) * 0.5f;
		if(heartObj != null){
			Vector3 pp = transform.position;
			Vector3 sp = Camera.main.WorldToScreenPoint(pp);

			// Stored with the screen center as origin for kirakiraMake's fallback sparkles.
			Vector2 tsp = new Vector2(sp.x-Camera.main.pixelWidth*0.5f,sp.y-Camera.main.pixelHeight*0.5f);
			mScreenPos = new Vector3(tsp.x,tsp.y,sp.z);
            heartObj.transform.position = transform.position;
            heartObj.transform.localScale = mTgtScale;
            heartObj.transform.eulerAngles = mRotate;
		}
		// Spins the ball 90 degrees per second around y; the new angle is applied on the next
		// frame.
		mRotate.y += 90.0f*Time.deltaTime;
        // Counts down to -1 and stops there; collisionHit plays its sound only while this is
        // negative.
        if (audioCount >= 0)
        {
            audioCount--;
        }
	}
    void makeBall()
    {
        if (heartObj == null)
        {
            heartObj = Instantiate(ballObj);
        }
        // Reuses an existing ball if there is one; either way it is re-parented and reset to the
        // local origin.
        heartObj.transform.parent = transform;
        heartObj.transform.localPosition = new Vector3(0,0,0);
        heartObj.transform.localRotation = Quaternion.identity;
        
    }
    void termBall()
    {
        if(heartObj!=null){
            Destroy(heartObj);
            heartObj = null;
        }
    }
    //------------------------------------------------------------------------
    // MODE_WAIT
    public void MODE_WAIT_Init()
    {
        // Resets every scale stage to zero whenever the target goes idle.
        mScale = new Vector3(0, 0, 0);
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

    //------------------------------------------------------------------------
    public void startAction()
    {
        mIsActive=true;
        m_st_mode.Set(MODE.MODE_START_WAIT);
    }

    //------------------------------------------------------------------------
    public void MODE_START_WAIT_Init()
    {
		mCount = (int)(Random.value*10.0f)*6;
		mCount = 20;
    }
    public void MODE_START_WAIT_Proc()
    {
		// Post-decrement: starting at 20, the test fails for values 20 down to 0, so the action
		// stage starts on the 22nd call.
		if(0>mCount--)
        {
            m_st_mode.Set(MODE.MODE_ACTION);
        }
    }
    public void MODE_START_WAIT_Term()
    {
    }

    //------------------------------------------------------------------------
    public void MODE_ACTION_Init()
    {
        // Resets the budget to 3 whatever the inspector value is. At subScale 0.5 and full power
        // it takes seven hit steps to pass below zero (3 minus 3.5 gives -0.5).
        scale = 3f;
		powScale = scale;
		subScale = 0.5f;
        mIsHit = false;
		mHitPower = 0.0f;
		sinCount = 0.0f;

        makeBall();
		mScale = new Vector3(scale,scale,scale);
		mLocalScale = new Vector3(0,0,0);
    	// The ball starts at 0.5 and is shown at 2.5 times that until Update begins easing
    	// mTgtScale toward mSetScale.
    	mTgtScale = new Vector3(0.5f+mLocalScale.x,0.5f+mLocalScale.y,0.5f+mLocalScale.z);
    	heartObj.transform.localScale = mTgtScale*2.5f;
        isHotSpotMark = false;
        mIsActive = true;
	}
    public void MODE_ACTION_Proc()
    {
        mIsHeartMake = false;
        if (mIsHit)
        {
            scale -= subScale * mHitPower;
            powScale += subScale * mHitPower;
            countMakeHeart -= subScale * mHitPower;
            // Emits a heart effect that flies from this target toward tgtObj, with a start angle
            // taken from the shared CommTransSyncScript.getRand sequence.
            if (0f > countMakeHeart)
            {
                mIsHeartMake = true;
                countMakeHeart = totalMakeHeart;
                GameObject ho = Instantiate(EffectObj);
                Vector3 hp = transform.position;
                Vector3 ht = tgtObj.position;
                float r = CommTransSyncScript.getRand();
                ho.GetComponent<heartEffectScript>().setBasePos(hp, ht, CamBias, r);
                if (!isHotSpotMark)
                {
                    Vector3 hp2 = Camera.main.WorldToScreenPoint(transform.position);
                    hp2 -= CamBias;
                    isHotSpotMark = true;
                }
            }
            
            // Finishing: clamp scale, leave the action stage, report the good action with this
            // target's mID and side, clear the bad count and play the reward sound.
            if (0f > scale)
            {
                kirakiraMake();
                scale = 0f;
                m_st_mode.Set(MODE.MODE_WAIT);

                mCommSceneScript.setGoodAction(HighPower, mID, mIsFront);
                // Badを0へ
				mCommSceneScript.badReset();

                // 効果音
                AudioDB adb = GameContext.instance.mAudioDB;
                AudioSource audio= adb.get(AudioDB.Category.System, (int)AudioDB.System.reward_up_02);
                // The bool cast uses Unity's object check, so nothing plays if the database
                // returns no usable source.
                if ((bool)audio) {
                    audio.Play();
                }
            }
            else 
            {
            }

            // While the target is rubbed, the base size tracks the growing powScale and the idle
            // pulse restarts from zero.
            mScale = new Vector3(powScale*1.5f,powScale*1.5f,powScale*1.5f);
            sinCount = 0;
            mLocalScale += (mScale-mSetScale)*0.1f;
        }
        else
        {
            // Idle pulse is the absolute sine times sinPow, scaled by scale/3, so the throb
            // weakens as the budget is spent; at scale 1.5 it peaks at half of sinPow.
            float po = Mathf.Abs(Mathf.Sin(sinCount) * sinPow);
            po *= scale / 3f;
            Vector3 bm = mScale;
            bm.x += po;
            bm.y += po;
            bm.z += po;
            mLocalScale += (bm-mSetScale)*0.1f;
            sinCount += sinAdd;
        }
        // Maps the smoothed size to the value Update eases toward, 2 plus half of mLocalScale; for
        // example 2.5 when mLocalScale is 1.
        mSetScale = new Vector3(2f+mLocalScale.x*0.5f,2f+mLocalScale.y*0.5f,2f+mLocalScale.z*0.5f);

        // Because the flag is cleared here, a hit must be reported again every frame to keep
        // shrinking the target.
        mIsHit = false;
        mHitPower = 0f;
    }


    public void MODE_ACTION_Term()
    {
        mSetScale = Vector3.zero;
        mIsActive = false;
        mIsHeartMake = false;
        // Disables this whole object, then destroys the ball.
        gameObject.SetActive(false);
        termBall();
    }
    /// <summary>
    /// True only for an action step that emitted a heart effect; it is reset at the start of each
    /// action step.
    /// </summary>
    public bool isMake() { return mIsHeartMake; }
    public bool isActive() { return mIsActive; }
    void kirakiraMake()
    {
        // A configured particle prefab replaces the 24 screen-space sparkles.
        if (particlePrefab != null)
        {
            GameObject kko = Instantiate(particlePrefab);
            kko.transform.position = transform.position;
            kko.transform.parent = transform.root;
        }
        else
        {
            for (int i = 0; i < 24; i++)
            {
                // Alternates between the scene's first two sparkle prefabs.
                int ii = i & 1;
                GameObject ko = Instantiate(mCommSceneScript.kirakiraObj[ii]);
                ko.transform.parent = transform.parent;
                ko.transform.position = mScreenPos;

                popupKirakiraScript pk = ko.GetComponent<popupKirakiraScript>();
                pk.isUseOriginalPos = true;
            }
            
        }
    }
    //------------------------------------------------------------------------
    public void MODE_END_Init()
    {
    }
    public void MODE_END_Proc()
    {
    }
    public void MODE_END_Term()
    {
    }


	public void collisionHit(float hitPow){
        // Hits are ignored unless startAction has run and the action stage has not ended.
        if (mIsActive)
        {
            mIsHit = true;
            // Only the latest power reported in a frame is kept; powers are not summed.
            mHitPower = hitPow;
            if (0 > audioCount)
            {
                AudioDB adb = GameContext.instance.mAudioDB;
                AudioSource audio = adb.get(AudioDB.Category.System, (int)AudioDB.System.reliance_up);
                if ((bool)audio)
                {
                    audio.Play();
                }
                // Blocks the hit sound for about nine Update frames while Update counts this down
                // to -1.
                audioCount = 8;
            }
        }
	}
}
