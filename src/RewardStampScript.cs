/*
 * Animates a stamp: it stays hidden for 1.25 seconds, then shrinks from mScale down to mBase at
 * rate sp. Once it lands, it plays a sound once and briefly jitters the background object around
 * its saved position. Japan records enlarge the stamp and also reveal star and king objects.
 */
using System;
using UnityEngine;

public class RewardStampScript : MonoBehaviour {
    public GameObject backGroundPrefab;
    public UIStateToggleBtn mButton;
    public _RecordState mState;

    public enum _RecordState {
        _Err = -1,
        _MyRecord = 0,
        _FriendRecord = 1,
        _JapanRecord = 2,
    }

    public GameObject m_starObj;
    public GameObject m_kingObj;

    private Vector3 mSpritePos;
    private float mWait = 0.0f;

    private float countLimit = 0.5f;
    private float mCount = 0.25f;
    private float quake = 4.0f;
    private float mScale = 1.5f;
    private float mBase = 1.0f;
    private bool isPlay = true;
    private bool isPlay2 = true;

    public float sp = 1f;

    void Start() {
        string[] list = { "My", "Friend", "Japan" };
        if (mState != _RecordState._Err) {
            // The list index follows the enum values 0 to 2, and _Err is skipped because -1 would
            // be out of range.
            mButton.SetToggleState(list[(int)mState]);
        }
        mSpritePos = backGroundPrefab.transform.position;
        transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
    }

    public void setState(_RecordState stat) {
        mState = stat;

        //JapanRecordなら押印が大きくなる
        if (mState == _RecordState._JapanRecord) {
            // Each call with _JapanRecord multiplies again, so two calls compound: mBase becomes
            // 1.0 × 1.17 × 1.17 ≈ 1.37.
            mBase *= 1.17f;
            mScale *= 1.17f;
            quake *= 1.17f;
        }
    }

    void Update() {
        if (mState == _RecordState._Err) {
            transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
            return;
        }
        //印を押すまではスケールを0に
        if (1.25f > mWait) {
            transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
            mWait += Time.deltaTime;
            return;
        }

        mWait += Time.deltaTime;
        Vector3 posTemp = mSpritePos;

        //印を縮めていく
        if (mScale > mBase) {
            // Starting at 1.5 with sp at 1, this takes about 0.5 s; the last step can overshoot
            // below mBase, and the landed branch then resets the scale to mBase.
            mScale -= Time.deltaTime * sp;
        }
        //最終的に印が固定
        else {
           if(isPlay){
            if (mState == _RecordState._JapanRecord) {
                m_starObj.SetActive (true);
            }

            RaceBeforeSetting.instance.RaceSEManager.play (RaceSEAudioManager.SE.Race);

                isPlay = false;
            }                    

            // mWait keeps counting from Start, so the king appears 3 seconds after Start, not 3
            // seconds after landing.
            if (isPlay2 && 3.0f < mWait) {
                if (mState == _RecordState._JapanRecord) {
                    m_kingObj.SetActive (true);
                } 

                isPlay2 = false;
            }

            mScale = mBase;
            // mCount begins at 0.25, so with countLimit at 0.5 the shake lasts about 0.25 s after
            // landing.
            mCount += Time.deltaTime;

            //ぐらつき
            if (countLimit > mCount) {
                float angle = UnityEngine.Random.value * Mathf.PI * 2;
                posTemp.x += (Mathf.Sin(angle)) * quake;
                posTemp.y += (Mathf.Cos(angle)) * quake;
            }
        }
        // The position is rebuilt from the saved start position each frame, so the jitter offsets
        // never accumulate.
        backGroundPrefab.transform.position = posTemp;
        transform.localScale = new Vector3(mScale, mScale, 1.0f);
    }
}
