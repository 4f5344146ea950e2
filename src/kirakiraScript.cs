/*
 * Moves a sparkle from a center-origin copy of its position along a random direction whose y part
 * is never positive. Its scale follows the sine of mSn, growing then shrinking, and the sparkle is
 * destroyed once mSn drops below zero.
 */
using UnityEngine;

public class kirakiraScript : MonoBehaviour {

    Vector3 mVec = new Vector3(0, 0, 0);
    float mSn;
    public float tgtScale = 0.5f;
    Vector3 mPos;
    public float mSp = 1f;

	// Use this for initialization
	void Start () {
        mSn = Mathf.PI;
        mPos = new Vector3(transform.position.x - Camera.main.pixelWidth * 0.5f, transform.position.y - Camera.main.pixelHeight * 0.5f, transform.position.z);
        // Angles from pi/2 to 3pi/2 give a cosine of zero or less.
        float rndRad = (Random.value * Mathf.PI) + Mathf.PI / 2;
        mVec.x = Mathf.Sin(rndRad);
        mVec.y = Mathf.Cos(rndRad);
        refreshPosition();
	}
	
	// Update is called once per frame
	void Update () {
        refreshPosition();

        mSn -= 0.09817477f;
        if(0f>mSn){
        	Destroy(gameObject);
        }
	}
    void refreshPosition()
    {
        float st = Mathf.Sin(mSn) * tgtScale;
		mPos += mVec*mSp;
		
        transform.position = mPos;

        transform.localScale = new Vector3(st, st, 1);
    }
}
