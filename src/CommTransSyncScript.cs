/*
 * Spawns rubbable heart targets on a set of collision chips and turns mouse movement over them
 * into hit strength. Entering the action stage picks the chip-index list for the current camera,
 * shuffles it and places one to three hearts; the rarer, smaller sets use harder prefabs. Each
 * action step raycasts from the mouse, measures how far the pointer moved in viewport space since
 * the last frame, passes that to the touched heart as power and plays a brushing sound. When
 * mHeartList is empty, the camera ID steps down by one, the camera script is notified and a new
 * set spawns. Update also copies collider transforms and flags which cameras have hearts.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class collisionUnitClass
{
    public GameObject collisionChipObj;
    /// <summary>
    /// Up to two camera IDs this chip belongs to; -1 marks an unused slot.
    /// </summary>
    public int[] camID = {-1,-1};
}

public class CommTransSyncScript : MonoBehaviour {

    // ゲームモード
    enum MODE
    {
        MODE_WAIT = 0,
        MODE_ACTION,
        MODE_CHANGE,
        MODE_END
    };
    Util.Mode<CommTransSyncScript, MODE> m_st_mode;
    public GameObject camObj;
    CommCamScript mCommCamScript;
    public collisionUnitClass[] collisionUnit;
    /// <summary>
    /// Indexed in parallel with collisionUnit; a non-null entry means that chip holds a heart.
    /// </summary>
    public GameObject[] HeartObj;
    public GameObject FrontObj;
    public GameObject RearObj;
    public AudioSource brushing_normal_;

    /// <summary>
    /// Shared across all instances and advanced by getRand.
    /// </summary>
    public static float mRand = 0;
	public Ray ray;
	public RaycastHit hit;

    Vector3 mOld;
    public Transform tgtObj;
    public GameObject CommSceneObj;
    CommSceneScript mCommSceneScript;

    private AudioSource _audio;

    public GameObject[]   HeartTouchObj;

    public Transform[] horseCollisionPos;
    public GameObject[] colliObj;

    /// <summary>
    /// Every live heart object; its count ends a round when it reaches zero and sets how many
    /// hearts updateButton adds.
    /// </summary>
    System.Collections.ArrayList mHeartList = new System.Collections.ArrayList();

    /// <summary>
    /// Pointer movement per frame, in viewport units, is ignored below col_min and clamped at
    /// col_max.
    /// </summary>
    float col_min = 0.001f;
	float col_max = 0.02f;

    int mMakeNum;

    int MakeCount;
    /// <summary>
    /// Replaced in Start by a round number from 30 to 36 on which the gold or silver set appears.
    /// </summary>
    int GoldRndNum = 7;
    int SilverRndNum = 7;
    int baseRndNum = 30;

    public int mCamID;
    
    void Awake()
    {
        int leng = collisionUnit.Length;
        // Replaces any inspector array so its length always matches collisionUnit.
        HeartObj = new GameObject[leng];
    }
    void Start()
    {
        mCommSceneScript = CommSceneObj.GetComponent<CommSceneScript>();
        mCommCamScript = camObj.GetComponent<CommCamScript>();
        m_st_mode = new Util.Mode<CommTransSyncScript, MODE>(this);
        m_st_mode.Set(MODE.MODE_WAIT);
        // Random.value is below 1, so the cast gives 0 to 6 and the result is 30 to 36. If both
        // draws match, gold wins in MODE_ACTION_Init.
        GoldRndNum = (int)(Random.value * GoldRndNum) + baseRndNum;
        SilverRndNum = (int)(Random.value * SilverRndNum) + baseRndNum;
    }
    void Update()
    {
        m_st_mode.Proc();
        // Clears all four camera-usage flags, then sets again only those listed by chips that
        // currently hold a heart.
        for (int i = 0; 4 > i; i++)
        {
            mCommSceneScript.setUsingCamID(i, false);
        }
        // colliObj must be at least as long as horseCollisionPos.
        for (int i = horseCollisionPos.Length, j = 0; i > j; j++)
        {
             colliObj[j].transform.position = horseCollisionPos[j].transform.position;
             colliObj[j].transform.rotation = horseCollisionPos[j].transform.rotation;
         }
         
         for (int i = collisionUnit.Length, j = 0; i > j; j++)
         {
             if (HeartObj[j] != null)
             {
                for (int ii = 0; 2 > ii; ii++)
                {
                    int ctmp = collisionUnit[j].camID[ii];
                    if (ctmp != -1)
                    {
                        mCommSceneScript.setUsingCamID(ctmp, true);
                    }
                }
            }
        }
    }
    public static float getRand() { 
        // Each call advances by a fixed step, so successive heart effects get different start
        // angles.
        mRand += 1.9039956f;
        return mRand;
    }
    public void isDisp(bool _isDisp)
    { 
		for(int i = collisionUnit.Length, j = 0; i > j ; j++ ){

			bool isdsp = _isDisp;
			isdsp = _isDisp;
			collisionUnit[j].collisionChipObj.SetActive(isdsp);
		}
    }
    public void setMakeNum(int n)
    {
        mMakeNum = n;
    }
    
    void updateButton()
    {
		int leng = collisionUnit.Length;
        // Number of hearts missing from the requested mMakeNum; each one is placed on a random
        // empty chip.
        int mnum = mMakeNum-mHeartList.Count;
        if (0 < mnum)
        {
            for (int j = 0; mnum > j; j++)
            {
                bool lp = true;
                while (lp)
                {
                    int ii = Random.Range(0, leng);
                    if (HeartObj[ii] == null)
                    {
                        makeHeart(ii,0);
                        lp = true;
                        break;
                    }
                }
            }
        }
    }

    //------------------------------------------------------------------------
    // MODE_WAIT
    public void MODE_WAIT_Init()
    {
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
        m_st_mode.Set(MODE.MODE_ACTION);
    }

    //------------------------------------------------------------------------
    public void MODE_ACTION_Init()
    {
		// One row per camera ID from 0 to 3, listing the chip indices that may receive hearts for
		// that view.
		int[][] asd = new int[][]{
			new int[]{20,21,22,23,24,25,  0,1,2,3,4,5,  12,13},
			new int[]{20,21,22,23,24,25,  26,27,1,2,4,5},
			new int[]{14,15,16,17,18,19,  26,27,7,8,10,11},
			new int[]{14,15,16,17,18,19,  6,7,8,9,10,11,12,13}
		};

		int man = mCamID;
		
		int cmxx_leging = asd[man].Length;
		int[] cmx = new int[cmxx_leging];
		for(int ii = 0, jj = cmxx_leging; jj > ii ;ii++)
		{
			cmx[ii] = asd[man][ii];
		}
		
		
		//シャッフルはここ
		for(int i =0; 20 > i; i++)
		{
			int r1 = (int)(Random.value*5.0f);
			int r2 = Random.Range(0, cmxx_leging);
			int tt = cmx[r1];
			cmx[r1] = cmx[r2];
			cmx[r2] = tt;
		}

		// 出現数
		int numHearts = 3;
		// The round whose number equals GoldRndNum spawns one gold heart and the SilverRndNum
		// round two silver ones; any other round spawns three bronze.
		if (MakeCount == GoldRndNum) {
			numHearts = 1;
		} else if (MakeCount == SilverRndNum) {
			numHearts = 2;
		}
		// diff selects both the HeartTouchObj prefab and the setDifficulty values in makeHeart.
		int diff = 0;
		switch (numHearts) {
		case 1: diff=2; break; //ゴールド
		case 2: diff=1; break; //シルバー
		case 3: default: break;// ブロンズ
		}
		// 出現数分を出す
		for(int i =0; numHearts>i ; i++)
		{
			bool lp = true;
			while(lp){
				// Hearts go onto the first numHearts entries of the shuffled list.
				int aa = cmx[i];
				if(HeartObj[aa] == null){
					makeHeart(aa, diff);
					break;
				}
			}
		}
		MakeCount++;
    }
    public void MODE_ACTION_Proc()
    {

        // Uses the mouse position on every step, whether or not a button is held.
        Vector3 pos = Input.mousePosition;

		ray = Camera.main.ScreenPointToRay(pos);
		
		Vector3 ss = Camera.main.ScreenToViewportPoint(pos);
		

		if(Physics.Raycast(ray, out hit, 2000)){
            Debug.DrawLine(ray.origin, hit.point);

			// For example, a move of 0.01 viewport units clears col_min and gives hitPow =
			// (1/0.02) times 0.01 = 0.5; any move of 0.02 or more gives 1.
			float d = Vector3.Distance(ss, mOld);
			if(d >col_max)d = col_max;

			if(d>col_min){
				CommHeartTouchScript hs = ((RaycastHit)hit).transform.gameObject.GetComponent<CommHeartTouchScript>();
				if(hs){
					float hitPow = (1.0f/col_max)*d;

					hs.collisionHit(hitPow);


                    bool isflg = false;
                    // Starts the brushing sound only when it is not already playing, so continuous
                    // rubbing does not restart it.
                    if (_audio == null)
                    {
                        isflg = true;
                    }
                    else
                    {
                        if (_audio.isPlaying == false)
                        {
                            isflg = true;
                        }
                    }
                    if (isflg)
                    {
                        _audio = brushing_normal_;
                        _audio.Play();
                    }
				}else{
				}
			}else{
			}
		}
		
		// mOldだけ更新
		mOld = ss;

        // An empty list ends the round and switches to the camera change.
        if (mHeartList.Count == 0)
        {
            m_st_mode.Set(MODE.MODE_CHANGE);
        }
	}
    public void MODE_ACTION_Term(){
        
    }
    void makeHeart(int index,int diff)
    {
        bool isF = false;
        // A chip counts as front when its parent's name equals FrontObj's name; only the names are
        // compared.
        if (collisionUnit[index].collisionChipObj.transform.parent.name == FrontObj.name)
        {
            isF = true;
        }
        GameObject obj = Instantiate(HeartTouchObj[diff]);
        // Registered before it is configured, so the chip slot is marked as taken immediately.
        addHeartList(index,obj);
        obj.transform.parent = collisionUnit[index].collisionChipObj.transform;
        obj.transform.localPosition = Vector3.zero;
        CommHeartTouchScript hts = obj.GetComponent<CommHeartTouchScript>();
        hts.mCommTransSyncScript = this;
        hts.horseObj = CommSceneObj;
        hts.tgtObj = tgtObj;
        hts.mID = index;
        hts.mIsFront = isF;
        hts.startAction();
        // Harder tiers pass larger counts and smaller factors: bronze 3 and 0.5, silver 6 and
        // 0.25, gold 8 and 0.125.
        switch (diff) {
        case 0:
        default:
				hts.setDifficulty(diff, 3, 0.5f);
            break;
        case 1:
				hts.setDifficulty(diff, 6, 0.25f);
            break;
        case 2:
				hts.setDifficulty(diff, 8, 0.125f);
            break;
        }
    }

    //------------------------------------------------------------------------
    // カメラ変更

    public void MODE_CHANGE_Init()
    {
        // Adding 3 and keeping two bits steps the ID down by one modulo 4, so 0 becomes 3 and 3
        // becomes 2.
        mCamID+=3;
        mCamID &= 0x3;
        mCommCamScript.isLeftButton();
    }

    public void MODE_CHANGE_Proc()
    {
        // Returns to the action stage on the next step, which spawns hearts from the new camera's
        // chip list.
        m_st_mode.Set(MODE.MODE_ACTION);
    }

    public void MODE_CHANGE_Term()
    {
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


    public void addHeartList(int index,GameObject obj)
    {
        mHeartList.Add(obj);
		HeartObj[index] = obj;
    }
    public void removeHeartList(int index,GameObject obj)
    {
        // Frees the chip slot so later spawns can reuse it; when the list reaches zero, the round
        // ends.
        mHeartList.Remove(obj);
		HeartObj[index] = null;
    }
}
