/*
 * Drives Camera.main from two smoothed points: a look point easing toward mLookObj and a camera
 * position easing toward CamBaseObj. mLookObj sits on one mTgtTransform entry, and the left/right
 * handlers step camID, move mLookObj there and send a turn event to this object's PlayMaker FSM.
 */
using UnityEngine;

public class CommCamScript : MonoBehaviour
{
	private PlayMakerFSM m_fsm;
	public GameObject CamBaseObj;
    private Vector3 mCamPos;
    private Quaternion mCamAngle;
	public Transform mTransform;
	public GameObject mLookObj;

	public float mCamSpeed=1.0f;
	public float mTgtCamSpeed=1.0f;
	private Vector3 mHorseTgtPos=new Vector3(0,0,0);
	private Vector3 mHorsePos=new Vector3(0,0,0);

	public Transform[] mTgtTransform;
	public int camID;	// ｶﾒﾗﾎﾟｼﾞｼｮﾝ

	// Use this for initialization
	void Start()
	{
		m_fsm = gameObject.GetComponent<PlayMakerFSM>();

		// Start attaches mLookObj to entry 1 whatever camID holds, and seeds the smoothed look
		// point there instead of at the origin.
		mHorsePos=mTgtTransform[1].position;
		mHorseTgtPos=mHorsePos;

		mLookObj.transform.parent = mTgtTransform[1].transform;
		mLookObj.transform.localPosition = new Vector3(0,0,0);
	}
	
	// Update is called once per frame
	void Update()
	{

		mHorseTgtPos = mLookObj.transform.position;	// 目標位置
		// Each frame covers the fraction mCamSpeed of the remaining gap: from 0 toward 10 with 0.5
		// gives 5, then 7.5; 1.0 snaps.
		mHorsePos += (mHorseTgtPos-mHorsePos)*mCamSpeed;	// ワープ抑制

		// mCamPos starts at zero and eases toward the base object the same way.
		mCamPos += (CamBaseObj.transform.position-mCamPos)*mTgtCamSpeed;

		// マスコットが画面の中央に来るように、カメラを動かす


		// 視線ベクトルを計算してカメラの向きを決める
		Vector3 vEyeVec = new Vector3( mHorsePos.x-mCamPos.x, mHorsePos.y-mCamPos.y, mHorsePos.z-mCamPos.z );
		
		Quaternion quat=Quaternion.LookRotation(vEyeVec);
		
		Camera.main.transform.position = mCamPos;
		Camera.main.transform.rotation = quat;
	}

	private void playSE(AudioDB.Category category, int id)
	{
		AudioDB adb = GameContext.instance.mAudioDB;
		AudioSource sound = adb.get(category,id);
		sound.Play();
	}

	public void isLeftButton()
	{
		addCamID(-1);
		string name = "LEFT_TURN";
		m_fsm.Fsm.Event(name);
		playSE(AudioDB.Category.System,(int)AudioDB.System.ok);
	}
	public void isRightButton()
	{
		addCamID(+1);
		string name = "RIGHT_TURN";
		m_fsm.Fsm.Event(name);
		playSE(AudioDB.Category.System,(int)AudioDB.System.ok);
	}

	private void addCamID(int id)
	{
		// Adding 4 keeps the sum non-negative before the modulo: camID 0 with -1 gives 3, camID 3
		// with +1 gives 8 % 4 = 0; mTgtTransform needs four entries.
		camID += id+4;	// 4をﾌﾟﾗｽすると+-どちらも割とき可能
		camID %= 4;
		setTransformParent(camID);
	}

	public void setTransformParent(int id)
	{
		mLookObj.transform.parent = mTgtTransform[id].transform;
		mLookObj.transform.localPosition = new Vector3(0,0,0);

	}

	public void setActionID(int id)
	{
		string name = "ACTION_"+id;
		m_fsm.Fsm.Event(name);
	}

	public void setLoopout()
	{
		string name = "LOOP_OUT";
		m_fsm.Fsm.Event(name);
	}
}
