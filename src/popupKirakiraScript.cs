/*
 * Animates one sparkle that flies outward from mPos in a random direction and slows until its
 * speed reaches zero, then destroys its GameObject. Its scale pulses around scaleBase with a sine
 * wave. When effectColor is set, its material color cross-fades through lerpedColorList from a
 * random entry while alpha rises toward 1. Position is set locally, or in world space from the
 * position captured at Start when isUseOriginalPos is set.
 */
using UnityEngine;

public class popupKirakiraScript : MonoBehaviour
{
    Vector3 mVec = new Vector3 (0, 0, 0);
    public Vector3 mPos = new Vector3 (0, 0, -1);
    public float mSp = 4f;
    public float mSubSp = 0.05f;
    float mSn;
    public float r = 10f;
    public float kirakiraLoop = 8f;

    float lerpCount = 1.0f;
    Color lerpedColor = Color.white;
    Color lerpedColorOld = Color.white;

    public bool effectColor = false;
    public Vector3 scaleBase = new Vector3 (0.5f, 0.5f, 1);
    public float lerpedCount = 0.5f;
    int gold;
    public Color[] lerpedColorList;
    float alpha;
    public bool isUseOriginalPos;
    Vector3 mOriginalPos = Vector3.zero;

    void Start ()
    {
        // Random starting phase in [0, π], so sparkles do not pulse in sync.
        mSn = 3.1415926535f * Random.value;
        if (isUseOriginalPos) {
            mOriginalPos = transform.position;
        }
        float a =  Random.value * 3.1415926535f * 2.0f;

        mVec.x = Mathf.Sin (a);
        mVec.y = Mathf.Cos (a);

        transform.localScale = scaleBase;
        // Starts r units out along the direction; for example r=10 at a=0 moves mPos from (0,0,-1)
        // to (0,10,-1).
        mPos += mVec * r;
        // Speed is scaled to 50–100% of the set value.
        mSp *= Random.value * 0.5f + 0.5f;
        lerpCount = Random.value;
        gold = Random.Range (0, lerpedColorList.Length);
        // Applies the first frame's motion and transform at once, before the first render.
        Update ();
    }

    void Update ()
    {
        // Frame-rate factor relative to 60 fps: 1.0 at 60 fps, 2.0 at 30 fps.
        var difTime = 60.0f * Time.deltaTime;
        float scaleNoise = Mathf.Sin(mSn) * 0.25f;
        mPos += mVec * mSp;
        if (mSp > 0) {
            // Example: a speed of 3 with mSubSp 0.05 at 60 fps reaches zero after 60 frames.
            mSp -= mSubSp * difTime;
        } else {
            Object.Destroy (this.gameObject);
            return;
        }

        if (effectColor) {
                
            // lerpCount counts down from 1; with lerpedCount 0.5, each color step takes 2 seconds.
            lerpCount -= Time.deltaTime * lerpedCount;

            // On wrap, the color just reached becomes the new start and the index advances
            // cyclically.
            if (0 > lerpCount) {
                lerpCount = 1;
                lerpedColorOld = lerpedColor;
                lerpedColor = lerpedColorList [gold];
                gold++;
                if (gold >= lerpedColorList.Length) {
                    gold = 0;
                }
            } else {
                lerpedColor = Color.Lerp (lerpedColorOld, lerpedColorList [gold], 1.0f - lerpCount);
            }

            // Alpha eases toward 1 by 30% of the remaining gap per frame: 0, 0.3, 0.51 and so on.
            alpha += (1.0f-alpha) * 0.3f;
            lerpedColor.a = alpha;

            GetComponent<Renderer> ().material.SetColor ("_Color", lerpedColor);
        }

        if (isUseOriginalPos) {
            transform.position = mOriginalPos + mPos;
        } else {
            transform.localPosition = mPos;
        }

        transform.localScale = new Vector3 (scaleBase.x + scaleNoise, scaleBase.y + scaleNoise, 1);

        // Phase drops by π/kirakiraLoop per 60 fps frame, so with 8 the scale pulse completes a
        // cycle in 16 frames.
        mSn -= ((float)System.Math.PI) / kirakiraLoop * difTime;
    }
}
