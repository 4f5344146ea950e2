/*
 * Animates a short-lived sprite: Start picks a random direction and spin, each frame
 * refreshPosition moves it outward, slows it and eases its scale toward 0.1, and Update destroys
 * the object once mCount seconds run out.
 */
using UnityEngine;

public class NicknameEffectScript : MonoBehaviour {
	private Vector3 mVec = Vector3.zero;
	private float mSn;
	private Vector3 mPos;
	private float mSp = 15.0F;
	private const float mSubSp = 0.1F;
	public float mWbias;
	public float mCount = 0.5f;
	private float mSc = 0.6F;
	private const float mTsc = 0.1F;

	void Start () {
		mSn  = Mathf.PI;
		mPos = Vector3.zero;
		mPos.x += mWbias;
		transform.localPosition = Vector3.zero;
		float tmp = Random.value * Mathf.PI*2.0f;
		mVec.x = Mathf.Sin(tmp);
		mVec.y = Mathf.Cos(tmp);
		refreshPosition();
		// The first step in Start uses the full speed of 15, since mSp is randomized to 50–100%
		// only afterwards.
		mSp *= Random.value*0.5F+0.5F;
		transform.eulerAngles = new Vector3(0F,0F,Random.value*360F);
	}
	
	void Update () {
		refreshPosition();
		mCount -= Time.deltaTime;
		if (0>mCount) Object.Destroy(this.gameObject);
	}
	
	void refreshPosition() {
		mPos += mVec*mSp;
		if (mSp>mSubSp) mSp-=mSubSp;
		transform.localPosition = mPos;
		mSc += (mTsc-mSc)*0.05F;
		transform.localScale = new Vector3(mSc,mSc,1.0f);
	}
}
