/*
 * Shows a marker that starts below its placed position by per of the screen height and glides back
 * up, closing UpPer of the gap each frame. It bobs its vertical scale with an absolute sine and
 * destroys itself after a fixed count.
 */
using UnityEngine;

public class HotSpotMarkScript : MonoBehaviour {
		
    public int mCount = 120;
    public float UpPer = 0.2f;
    public float per = 0.05f;
    Vector3 mTgtPosition;
    Vector3 mPos;
    public float sinAdd = 0.1f;
    public float sinPow = 0.5f;
    float sinCount;

    Vector3 mSc;
    // Use this for initialization
    void Start()
    {
        mPos = transform.position;
        mPos.y -= Camera.main.pixelHeight * per;
        mTgtPosition = mPos;
        mTgtPosition.y += Camera.main.pixelHeight * per;
        mSc = transform.localScale;
    }

	// Update is called once per frame
	void Update () {

        float rand = Mathf.Abs(Mathf.Sin(sinCount)*sinPow);
        sinCount += sinAdd;
        transform.localScale = new Vector3(mSc.x, mSc.y+rand, mSc.z);
		mPos += (mTgtPosition-mPos)*UpPer;

        transform.position = mPos;

        // Post-decrement: starting from 120, the marker survives until the 122nd frame.
        if (0 > (mCount--))
        {
            Destroy(gameObject);
        }
	}
}
