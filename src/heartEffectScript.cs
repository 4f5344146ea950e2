/*
 * Flies a heart sprite in screen space from a world point to a target, curving away from a given
 * start angle and dropping sparkles along the way. setBasePos must be called before the first
 * Update to set the start, target and initial velocity.
 */
using UnityEngine;

public class heartEffectScript : MonoBehaviour {

    public int baseCount = 30;
    int mCount;
    
    Vector3 mVec = new Vector3(1f, 0, 0);
    Vector3 mTgtPos = new Vector3(0, 0, 0);
    Vector3 mScreen;

    public GameObject kirakiraObj;
    public GameObject kirakira2Obj;
    int mKirakiraCount = 4;
    int kiraNum;

    public float Zp = 1f;
    public AudioSource se_heart_;
    
    public void setBasePos(Vector3 p, Vector3 t, Vector3 offset, float rndRad)
    {
        mVec.x = Mathf.Sin(rndRad);
        mVec.y = Mathf.Cos(rndRad);

        mTgtPos = t + offset;
        this.GetComponent<SimpleSprite>().offset = -offset;
        mScreen = Camera.main.WorldToScreenPoint(p);
        mCount = baseCount;
        mScreen.z = mTgtPos.z;

        Vector3 vd = mTgtPos - mScreen;
        // The initial velocity points along the given angle with the length of the straight path,
        // so the first steps bow away from the target.
        mVec *= (vd.magnitude);
        transform.position = mScreen;
    }

	// Use this for initialization
    void Start()
    {
        AudioSource a = se_heart_;
        a.Play();
    }
    void Update()
    {
        
        Vector3 vt = mTgtPos - mScreen;
        // p rises from 0 toward 1, turning the velocity ever more directly onto the remaining
        // path.
        float p = 1.0f / baseCount * (baseCount - mCount);
        mVec = Vector3.Slerp(mVec, vt, p);
        if (mCount > 0)
        {
            // Dividing by the frames left spreads the remaining motion over them.
            mScreen += mVec / mCount;
        }
        mScreen.z = -10f;
        transform.position = mScreen;

        // A sparkle spawns every fifth frame, starting with kirakira2Obj.
        if (0 > (mKirakiraCount-=1) )
        {
            kiraNum++;
            if ((kiraNum & 1) == 0)
            {
                Instantiate(kirakiraObj, transform.position, transform.rotation);
            }
            else
            {
                Instantiate(kirakira2Obj, transform.position, transform.rotation);
            }
            mKirakiraCount = 4;
        }
        if (1 > (mCount--))
        {
            Destroy(gameObject);
        }
    }
}
