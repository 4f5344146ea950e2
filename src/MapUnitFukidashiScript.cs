/*
 * Shows a floating speech bubble above a facility on the map and cycles it through time-limited
 * messages. setFukidashi (or setForClubMatch for club-match facilities) collects unexpired entries
 * from user data into _StringList, creates the bubble prefab as a child of this object, and picks
 * its z depth. setGrowCenter creates a bubble with fixed text instead. Each frame, Update projects
 * the facility centre from the main camera into the first UI camera, adds a bobbing offset and
 * eases the scale toward fukidashiScale. Every two seconds it moves to the next entry whose time
 * window contains now; if no entries were collected, the bubble and this component are destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using _NetTask;

public class MapUnitFukidashiScript : MonoBehaviour
{
    /// <summary>
    /// Resource names passed to AssetBundleManager.ResourcesLoad; createGrowCenter uses PrefabName,
    /// and an icon name of "-" falls back to one of these by advertise type.
    /// </summary>
    private const string PrefabName = "FukidashiPrefab";
    private const string VSPrefabName = "FukidashiVSPrefab";
    private const string ClubMatchPrefabName = "FukidashiAirportPrefab";

    /// <summary>
    /// One rotating message and its display window; both times are converted from UTC with
    /// DOCMTimeUtil.fromUTC.
    /// </summary>
    private struct Entry
    {
        public string message_;
        public DateTime timeFrom_;
        public DateTime timeTo_;
    }

    /// <summary>
    /// Bobbing phase, advanced by sinAdd on each frame the bubble is displayed.
    /// </summary>
    private float mSin;				// 三角関数

    public GameObject	FukidashiPrefab;				// 吹き出しオブジェ！
    private float		sinAdd = 0.08f;					// 加算値
    private float		mov = 0.5f;						// 移動値
    public Vector3		fukidashiScale =  new Vector3(1.0f, 1.0f, 1.0f);		// 大きさ
    /// <summary>
    /// The bob adds -(|sin| * mov * bias) to y; with mov 0.5 and bias -32 the bubble rises between
    /// 0 and 16 units above its projected point.
    /// </summary>
    public float		bias = -32.0f;

    /// <summary>
    /// Starts at zero so the bubble grows in through the easing in Update.
    /// </summary>
    private Vector3		scale = Vector3.zero;			// 大きさ
    /// <summary>
    /// Index into _StringList of the message shown now.
    /// </summary>
    private int         current_ = 0;
    private FacilityUI  FacilityUIscrpt;                // 施設情報！
    /// <summary>
    /// Depth forced onto the bubble every displayed frame, chosen per facility type.
    /// </summary>
    private float z_ = 0;
    /// <summary>
    /// Seconds accumulated toward the next two-second message rotation.
    /// </summary>
    private float updateCount_ = 0.0f;

    /// <summary>
    /// Filled by setFukidashi or setForClubMatch; in this class entries are only appended.
    /// </summary>
    List<Entry> _StringList = new List<Entry>();

    /// <summary>
    /// Set through isDisp; when false, Update holds the bubble at zero scale without destroying it.
    /// </summary>
    private bool mIsDisp = true;

    /// <summary>
    /// 初回無料のプレハブ作成
    /// </summary>
    public static GameObject createGrowCenter()
    {
        // The "as" cast gives null if the loaded asset is not a GameObject, so callers must check
        // the result.
        GameObject obj = UnityEngine.Object.Instantiate(AssetBundleManager.ResourcesLoad(PrefabName)) as GameObject;
        if (null != obj)
        {
            obj.GetComponentInChildren<SpriteText>().Text = "初回無料\n初回信頼度MAX";        // テキスト流し込み
        }

        return obj;
    }

    /// <summary>
    /// 初回無料設定！
    /// </summary>
    public GameObject setGrowCenter()
    {
        // Any earlier bubble is destroyed first, so only one bubble hangs under this object.
        ObjectUtil.destroyGameObject(ref FukidashiPrefab);

        // レベルアップスクリプトを取得！
        FacilityUIscrpt = GetComponent<FacilityUI>();

        FukidashiPrefab = createGrowCenter();
        if (null == FukidashiPrefab)
        {
            return null;
        }

        // Zero scale hides the new bubble until Update eases it up to fukidashiScale.
        FukidashiPrefab.transform.localScale = UnityEngine.Vector3.zero;
        FukidashiPrefab.transform.parent = transform;

        z_ = 23.5f;
        return FukidashiPrefab;
    }

    /// <summary>
    /// Instantiates the named resource at zero scale under this object; returns null when the
    /// result is not a GameObject.
    /// </summary>
    private GameObject createPrefab(string name)
    {
        GameObject obj = UnityEngine.Object.Instantiate(AssetBundleManager.ResourcesLoad(name)) as GameObject;

        if (obj != null)
        {
            obj.transform.localScale        = UnityEngine.Vector3.zero;     // サイズ
            obj.transform.parent            = transform;
        }

        return obj;
    }

    /// <summary>
    /// イベント実行中吹き出し設定
    /// </summary>
    public GameObject setFukidashi()
    {
        // A FacilityUI must be on the same object; club-match facilities take their entries from
        // mCvCInfo rather than advertise info.
        FacilityUIscrpt = GetComponent<FacilityUI>();

        OBJECT_TYPE type = (OBJECT_TYPE)FacilityUIscrpt.mFacilityData.mType;
        if (type == OBJECT_TYPE.CLUB_MATCH)
        {
            return setForClubMatch();
        }
        
        AdvertiseInfo[] info = GameContext.instance.mUserData.mAdvertiseInfo;

        // With no advertise info at all, only this component is removed and null is returned.
        if (info.Length <= 0)
        {
            Destroy(this);
            return null;
        }

        ObjectUtil.destroyGameObject(ref FukidashiPrefab);

        // Facility types the switch does not list return null and leave the component in place.
        ADVERTISE_TYPE advertiseType = ADVERTISE_TYPE.ADV_TYPE_EVENT;
        z_ = 26.0f;
        switch (type)
        {
        case OBJECT_TYPE.BLACKJACK:
        {
            advertiseType = ADVERTISE_TYPE.ADV_TYPE_EVENT;
            z_ = 26.0f;
            break;
        }
        case OBJECT_TYPE.ICECREAM_DEVICE:
        {
            advertiseType = ADVERTISE_TYPE.ADV_TYPE_VS_EVENT;
            z_ = 25.0f;
            break;
        }
        case OBJECT_TYPE.SONY:
        {
            advertiseType = ADVERTISE_TYPE.ADV_TYPE_EVENT;
            z_ = 26.0f;
            break;
        }
        case OBJECT_TYPE.CLUB_MATCH:
        {
            advertiseType = ADVERTISE_TYPE.ADV_TYPE_GATHERING_RACE;
            z_ = 24.0f;
            break;
        }
        default:
        {
            return null;
        }
        }

        DateTime now = DOCMTimeUtil.getLocalNow(); // 現在時間を出しておく
        string icon = null;

        // ここで฀MajiでLocal時間。
        for (int i = 0; i < info.Length; ++i)
        {
            // Only entries of this facility's advertise type are kept, and entries already past
            // their end are skipped; entries that have not started yet are kept and stay hidden
            // until their window opens.
            if (advertiseType != info[i].mAdvType)
            {
                continue;
            }

            DateTime    timeTo = DOCMTimeUtil.fromUTC(info[i].mInfoEnd);

            if (timeTo < now) // 表示時間つぶれてたらはなす。
            {
                continue;
            }

            Entry entry;

            entry.timeFrom_ = DOCMTimeUtil.fromUTC(info[i].mInfoStart);
            entry.timeTo_ = timeTo;
            entry.message_ = info[i].mMessage;
            _StringList.Add(entry);

            // The first kept entry's icon name picks the prefab, and later entries only add
            // messages; for example an icon of "-" under ADV_TYPE_VS_EVENT loads VSPrefabName.
            if (icon == null)
            {
                icon = info[i].mIconName;

                if (null == FukidashiPrefab)
                {
                    if (icon == "-")
                    {
                        switch (advertiseType)
                        {
                        case ADVERTISE_TYPE.ADV_TYPE_EVENT:
                        {
                            icon = PrefabName;
                            break;
                        }
                        case ADVERTISE_TYPE.ADV_TYPE_VS_EVENT:
                        {
                            icon = VSPrefabName;
                            break;
                        }
                        default:
                        {
                            icon = ClubMatchPrefabName;
                            break;
                        }
                        }
                    }

                    FukidashiPrefab = createPrefab(icon);
                }
            }
        }

        // Shows the first message and lets updateCurrent hide the bubble if that entry's window
        // has not started; otherwise everything is torn down.
        if (0 < _StringList.Count && null != FukidashiPrefab)
        {
            current_ = 0;
            FukidashiPrefab.GetComponentInChildren<SpriteText>().Text = _StringList[current_].message_;
            updateCurrent(now);
        }
        else
        {
            ObjectUtil.destroyGameObject(ref FukidashiPrefab);
            // Destroying this component leaves its GameObject in place.
            UnityEngine.Object.Destroy(this);
        }

        return FukidashiPrefab;
    }

    /// <summary>
    /// Builds the bubble from club-match entry periods; players whose club role is NONE or
    /// MEMBER_REQ get no bubble, and the component is kept.
    /// </summary>
    private GameObject setForClubMatch()
    {
        UserData data = GameContext.instance.mUserData;
        if (data.mClubRoll == CLUB_ROLL.CLUB_ROLL_NONE || data.mClubRoll == CLUB_ROLL.CLUB_ROLL_MEMBER_REQ)
        {
            return null;
        }

        ObjectUtil.destroyGameObject(ref FukidashiPrefab);

        z_ = 24.0f;

        CvCInfo[] info = data.mCvCInfo;
        DateTime now = DOCMTimeUtil.getLocalNow();
        string icon = string.Empty;

        for (int i = 0; i < info.Length; ++i)
        {
            // A race ID of 0 marks an empty slot; each valid slot adds the same fixed message,
            // windowed by its entry start and end.
            if (info[i].mRaceID == 0)
            {
                continue;
            }

            DateTime timeEnd = DOCMTimeUtil.fromUTC(info[i].mEntryEnd);
            if (timeEnd < now)
            {
                continue;
            }

            Entry entry;
            entry.timeFrom_ = DOCMTimeUtil.fromUTC(info[i].mEntryStart);
            entry.timeTo_ = timeEnd;
            entry.message_ = "　　クラブ対戦\nエントリー受付中！";
            _StringList.Add(entry);

            // The prefab is created once, on the first valid slot.
            if (null == FukidashiPrefab)
            {
                FukidashiPrefab = createPrefab(ClubMatchPrefabName);
            }
        }

        if (0 < _StringList.Count && null != FukidashiPrefab)
        {
            current_ = 0;
            FukidashiPrefab.GetComponentInChildren<SpriteText>().Text = _StringList[current_].message_;
            updateCurrent(now);
        }
        else
        {
            ObjectUtil.destroyGameObject(ref FukidashiPrefab);
            UnityEngine.Object.Destroy(this);
        }

        return FukidashiPrefab;
    }

    /// <summary>
    /// Needs a non-empty list and a live prefab; the bubble is active only while now lies between
    /// timeFrom_ and timeTo_, both ends included.
    /// </summary>
    private void updateCurrent(DateTime now)
    {
        if (now < _StringList[current_].timeFrom_ || _StringList[current_].timeTo_ < now)
        {
            FukidashiPrefab.SetActive(false);
        }
        else
        {
            FukidashiPrefab.SetActive(true);
        }
    }

    void OnEnable()
    {
        // Skipped on an empty list, where current_ would be no valid index.
        if (0 < _StringList.Count)
        {
            updateCurrent(DOCMTimeUtil.UTCNow());
        }
    }

    void Start()
    {
        if (null != FukidashiPrefab)
        {
            FukidashiPrefab.transform.localScale = UnityEngine.Vector3.zero;
        }
    }

    void Update()
    {
        if (null == FukidashiPrefab)
        {
            return;
        }

        bool tutorial   = QuestMng.instance.isInvokeTutorial();

        // During a tutorial, or when hidden through isDisp, the scale is held at zero, but message
        // rotation below still runs.
        if (!mIsDisp||
            tutorial == true)
        {
            FukidashiPrefab.transform.localScale = UnityEngine.Vector3.zero;     // サイズ
        }
        else
        {
            if (Camera.main == null)
            {
                return;
            }

            // Goes from world to screen through the main camera and back to world through the UI
            // camera, so the bubble follows the facility while drawn by the UI camera.
            Vector3     wk_mWorldPosition       = FacilityUIscrpt.getCenterPosition();
            Vector3     wk_mScreenPosition      = Camera.main.WorldToScreenPoint(wk_mWorldPosition);
            Camera      fukidashi_camera        = UIManager.instance.uiCameras[0].camera;

            UnityEngine.Vector3 fpos            = fukidashi_camera.ScreenToWorldPoint(wk_mScreenPosition);

            float       wk_mYposition = 0.0f;

            wk_mYposition                       = Mathf.Sin(mSin) * mov;
            mSin                                += sinAdd;

            fpos.y                              +=  -(Mathf.Abs(wk_mYposition) * bias);     // ふわふわを足す
            FukidashiPrefab.transform.position  = fpos;
            
            // Closes 40% of the remaining gap each frame; from zero toward 1 the scale goes 0.4,
            // 0.64, 0.784 and so on.
            scale += (fukidashiScale - scale) * 0.4f;

            FukidashiPrefab.transform.localScale = scale;     // サイズ
            // Ｚ軸の補正
            Vector3 lpos = FukidashiPrefab.transform.position;
            lpos.z = z_;
            FukidashiPrefab.transform.position = lpos;
        }

        updateCount_ += Time.deltaTime;
        if (2.0f < updateCount_)
        {
            // Subtracting rather than zeroing keeps the overshoot; 2.1 seconds leaves 0.1 toward
            // the next turn.
            updateCount_ -= 2.0f;

            if (0 < _StringList.Count)
            {
                DateTime    now         = DOCMTimeUtil.getLocalNow();

                // Searches forward with wraparound for an entry that is live now; if none is live,
                // the loop stops back at current_. For example, with 3 entries and current_ 1, it
                // checks 2, then 0, then stops at 1.
                int         temp        = (current_ + 1) % _StringList.Count;
                while (temp != current_)
                {
                    if (_StringList[temp].timeFrom_ <= now && now <= _StringList[temp].timeTo_)
                    {
                        break;
                    }
                    temp = (temp + 1) % _StringList.Count;
                }

                current_ = temp;

                // The text is swapped while the bubble is active, and the bubble is then hidden
                // again if the chosen entry is outside its window.
                FukidashiPrefab.SetActive(true);
                FukidashiPrefab.GetComponentInChildren<SpriteText>().Text = _StringList[current_].message_;

                if (now < _StringList[current_].timeFrom_ || _StringList[current_].timeTo_ < now)
                {
                    FukidashiPrefab.SetActive(false);
                }
            }
            else
            {
                // With no entries, only the bubble is destroyed; the component stays and later
                // Updates return early.
                ObjectUtil.destroyGameObject(ref FukidashiPrefab);
            }
        }
    }

    public void isDisp(bool isActive)
    {
        mIsDisp = isActive;
    }
}
