/*
 * Builds the course overview map shown during a race by rendering course geometry, once, into
 * three render textures and then reusing that camera as an on-screen overlay. A state helper holds
 * the current STATE, and Update hands control to it every frame. Each public STATE_*_Proc method
 * moves it one step along the chain STATE_RENDER_RACEBEFORE_POLY, STATE_RENDER_POLY,
 * STETE_RACE_SCENE. Init stores the course, leg type and track ID that the render steps read, so
 * it has to run before those states. Temporary builder and model objects are destroyed once their
 * pixels sit in the textures, and only the texture planes and the arrow stay in the scene.
 */
using UnityEngine;

public class CourseMap : MonoBehaviour
{
    public enum STATE
    {
        STATE_NONE,
        STATE_RENDER_RACEBEFORE_POLY,
        STATE_RENDER_POLY,
        STETE_RACE_SCENE
    };

    // RenderMapEnable / setLocalPos の番号
    public enum LAYER_ID
    {
        COURCE = 0,     // コース
        MY_HORSE = 3,   // 自分の走るトラック
    };

    /// <summary>
    /// State helper that Update drives; the STATE_*_Init/_Proc/_Term methods are public and named
    /// after STATE values so it can reach them.
    /// </summary>
    private Util.Mode<CourseMap, STATE> mMode;

    /// <summary>
    /// Guards Start against running twice, because Init calls it directly when it runs before Unity
    /// does.
    /// </summary>
    bool m_is_start = false;

    /// <summary>
    /// Plane returned by the pre-race build; it stays null in replays or before that state runs, so
    /// every access to it is null-checked.
    /// </summary>
    GameObject m_race_before_plane_obj;

    private GameObject mCourseMapModel;
    private DOCMParam.COURSE mCourseID;
    private DOCMParam.LEG_TYPE mLegType;
    private uint mTrackID;
    /// <summary>
    /// Indexed by (int)mCourseID, like mCourseMapCameraPos; both hold 31 entries, so a course value
    /// of 31 or more throws.
    /// </summary>
    public GameObject[] mCourseMapModelPrefab = new GameObject[31];
    public GameObject mCourseMapBuilderPrefab;

    private Camera mCourseMapCamera;

    public RenderTexture mCourseRenderTex0;
    public RenderTexture mCourseRenderTex1;
    public RenderTexture mCourseRenderTex2;

    public GameObject mArrowModel;

    public GameObject mTex0Map;
    public GameObject mTex1Map;
    public GameObject mTex2Map;

    /// <summary>
    /// Lowest height reported by the builder during STATE_RENDER_POLY_Init, read before the builder
    /// object is destroyed.
    /// </summary>
    private float mMinHeight;

    /// <summary>
    /// Per-course camera setup indexed by (int)mCourseID: x, y, z give the camera's local position
    /// and w gives its orthographic size.
    /// </summary>
    static readonly Vector4[] mCourseMapCameraPos =
    {
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),                 //filler
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),                 //filler
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),                 //filler
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),                 //filler
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),                 //filler
        new Vector4(-871.9278f, 6578.839f, 3298.55f, 5500.0f),  //NADEMARU,
        new Vector4(-171.9278f, 6578.839f, 2468.55f, 5500.0f),  //YOHKHAMA,
        new Vector4(-171.9278f, 6578.839f, 2468.55f, 5000.0f),  //YOHKHAMA2,
        new Vector4(348.0722f, 6578.839f, 2968.55f, 5500.0f),  //YOHKHAMASP,
        new Vector4(-1471.9277f, 6578.839f, 2468.55f, 5500.0f),  //HANSHIN,
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),                 //filler
        new Vector4(1724.4f, 6578.839f, 3560.0f, 6800.0f),    //FRANCE(ENGLAND),
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),                 //filler
        new Vector4(-571.9278f, 6578.839f, 3268.55f, 4500.0f),  //OGI,
        new Vector4(404.65f, 8578.0f, 2468.5f, 10000.0f),  //CANADA,
        new Vector4(-1455.6f, 6578.839f, 1956.0f, 7300.0f), //NEW_ZEALAND
        new Vector4(-1882.0f, 7155.0f, 4641.0f, 8500.0f), //MEXICO_TRACK_A
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),                 //filler
        new Vector4(-1882.0f, 7155.0f, 3241.0f, 6800.0f), //MEXICO_TRACK_B
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),                 //filler
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),                 //filler
        new Vector4(-171.9278f, 6578.839f, 2468.55f, 5500.0f),  //YOHKHAMA_DEPARTURE,
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),
        new Vector4(0.0f, 0.0f, 0.0f, 5500.0f),
    };

    /// <summary>
    /// Fixed rotation that the arrow always takes when it is placed.
    /// </summary>
    static readonly Quaternion RotationY90 = Quaternion.Euler(0, 90.0f, 0); 

    /// <summary>
    /// Inspector-tuned values for each distance category, five per array, copied into
    /// CourseMapBuilder's static fields by Start.
    /// </summary>
    public float[] m_beginFrom_Short = new float[5];
    public float[] m_beginTwrd_Short = new float[5];
    public float[] m_endFrom_Short = new float[5];
    public float[] m_endTwrd_Short = new float[5];
    public float[] m_beginFrom_Middle = new float[5];
    public float[] m_beginTwrd_Middle = new float[5];
    public float[] m_endFrom_Middle = new float[5];
    public float[] m_endTwrd_Middle = new float[5];
    public float[] m_beginFrom_Long = new float[5];
    public float[] m_beginTwrd_Long = new float[5];
    public float[] m_endFrom_Long = new float[5];
    public float[] m_endTwrd_Long = new float[5];
    public float[] m_beginFrom_VeryShort = new float[5];
    public float[] m_beginTwrd_VeryShort = new float[5];
    public float[] m_endFrom_VeryShort = new float[5];
    public float[] m_endTwrd_VeryShort = new float[5];
    public float m_straight_rate = 2.0f;

    /// <summary>
    /// Screen viewport the camera takes on once the offscreen renders are done, so the map draws as
    /// an overlay.
    /// </summary>
    public Rect mViewPortRect = new Rect();
    
    private void Start()
    {
        if(m_is_start) return;

        mMode = new Util.Mode<CourseMap, STATE>(this);
        mMode.Set(STATE.STATE_NONE);
        // Each array must hold at least five entries or the copy throws; StraightRate gets the
        // same value on every pass.
        for(int i = 0; i < 5; ++i)
        {
            CourseMapBuilder.BeginFrom_Short[i] = m_beginFrom_Short[i];
            CourseMapBuilder.BeginTwrd_Short[i] = m_beginTwrd_Short[i];
            CourseMapBuilder.EndFrom_Short[i] = m_endFrom_Short[i];
            CourseMapBuilder.EndTwrd_Short[i] = m_endTwrd_Short[i];
            CourseMapBuilder.BeginFrom_Middle[i] = m_beginFrom_Middle[i];
            CourseMapBuilder.BeginTwrd_Middle[i] = m_beginTwrd_Middle[i];
            CourseMapBuilder.EndFrom_Middle[i] = m_endFrom_Middle[i];
            CourseMapBuilder.EndTwrd_Middle[i] = m_endTwrd_Middle[i];
            CourseMapBuilder.BeginFrom_Long[i] = m_beginFrom_Long[i];
            CourseMapBuilder.BeginTwrd_Long[i] = m_beginTwrd_Long[i];
            CourseMapBuilder.EndFrom_Long[i] = m_endFrom_Long[i];
            CourseMapBuilder.EndTwrd_Long[i] = m_endTwrd_Long[i];
            CourseMapBuilder.BeginFrom_VeryShort[i] = m_beginFrom_VeryShort[i];
            CourseMapBuilder.BeginTwrd_VeryShort[i] = m_beginTwrd_VeryShort[i];
            CourseMapBuilder.EndFrom_VeryShort[i] = m_endFrom_VeryShort[i];
            CourseMapBuilder.EndTwrd_VeryShort[i] = m_endTwrd_VeryShort[i];
            CourseMapBuilder.StraightRate = m_straight_rate;
        }
        // The camera is a child found by name and kept disabled, so it draws only when Render is
        // called explicitly.
        mCourseMapCamera = transform.Find("CourseMap Camera").GetComponent<Camera>();
        mCourseMapCamera.enabled = false;

        this.m_is_start = true;
    }

    private bool isReplay
    {
        // Any nonzero replay data ID counts as a replay, and replays skip building the lines and
        // the pre-race plane.
        get { return (0ul != GameContext.instance.mRaceReplayDataID); }
    }

    private void Update()
    {
        mMode.Proc();
    }

    void OnDestroy()
    {
    }

    public void Init(DOCMParam.COURSE crs,
                     DOCMParam.LEG_TYPE leg,
                     uint trackID)
    {
        if(!m_is_start)
        {
            Start();
        }
        mCourseID = crs;
        mLegType = leg;
        mTrackID = trackID;
        // Resetting to STATE_NONE stops any render step that is pending.
        mMode.Set(STATE.STATE_NONE);
        ArrowEnable(false);
    }

    public void setMode(STATE sta)
    {
        mMode.Set(sta);
    }

    public STATE getMode()
    {
        return mMode.Get();
    }

    public void ArrowEnable(bool flag)
    {
        mArrowModel.SetActive(flag);
    }

    public void SetArrowPos(Vector3 pos)
    {
        // The vertical scale is 10 on COURSE_CHUKYO and COURSE_MAX and 20 elsewhere; for example y
        // = 5 becomes 5 × 20 + 300 = 400 on other courses.
        float _mag = 20.0f;
        if ((byte)PluginImport.instance.GetRaceInitOut().course == (byte)DOCMParam.COURSE.COURSE_CHUKYO ||
            (byte)PluginImport.instance.GetRaceInitOut().course == (byte)DOCMParam.COURSE.COURSE_MAX)
        {
            _mag = 10f;
        }
        pos.y *= _mag;
        pos.y += 300;

        if (null != mCourseMapCamera)
        {
            mArrowModel.transform.LookAt(mCourseMapCamera.transform.position);
        }
        else
        {
            // Without a camera the arrow keeps its previous pose and position.
            return;
        }

        mArrowModel.transform.rotation = RotationY90;
        mArrowModel.transform.position = pos;
    }

    public void RenderMapEnable(int texid, bool flag)
    {
        switch (texid)
        {
            case 0:
                // Compared first so SetActive runs only when the state actually changes.
                if (mTex0Map.activeSelf != flag)
                {
                    mTex0Map.SetActive(flag);
                }
                break;
            case 1:
                if (mTex1Map.activeSelf != flag)
                {
                    mTex1Map.SetActive(flag);
                }
                break;
            case 2:
                if (mTex2Map.activeSelf != flag)
                {
                    mTex2Map.SetActive(flag);
                }
                break;
            case 3:
                // Index 3 is the pre-race plane, which may not exist, so the call does nothing
                // when it is null.
                if(null != m_race_before_plane_obj)
                {
                    if (m_race_before_plane_obj.activeSelf != flag)
                    {
                        m_race_before_plane_obj.SetActive(flag);
                    }
                }
                break;
            default:
                break;
        }
    }

    public void setLocalPos(int texid, Vector3 pos)
    {
        // Index values outside 0 to 3 are ignored.
        switch (texid)
        {
            case 0:
                mTex0Map.transform.localPosition = pos;
                break;
            case 1:
                mTex1Map.transform.localPosition = pos;
                break;
            case 2:
                mTex2Map.transform.localPosition = pos;
                break;
            case 3:
                if (null != m_race_before_plane_obj)
                {
                    m_race_before_plane_obj.transform.localPosition = pos;
                }
                break;
        }
    }

    /// <summary>
    /// Unity does not pass a parent's layer on to its children, so the whole hierarchy is walked.
    /// </summary>
    private static void SetLayerRecursively(GameObject gob, int layer)
    {
        gob.layer = layer;
        foreach (Transform t in gob.transform)
        {
            SetLayerRecursively(t.gameObject, layer);
        }
    }

    public void STATE_RENDER_RACEBEFORE_POLY_Init()
    {
        ArrowEnable(false);
        if(null == mCourseMapCamera)
        {
            mCourseMapCamera = transform.Find("CourseMap Camera").GetComponent<Camera>();
        }
        // Stays off because this step only builds geometry and renders nothing.
        mCourseMapCamera.enabled = false;    // default state off

        //マップのポリゴン
        GameObject builderObj = GameObject.Instantiate(mCourseMapBuilderPrefab);
        builderObj.transform.parent = this.transform;

        CourseMapBuilder builder = builderObj.GetComponent<CourseMapBuilder>();
        SetLayerRecursively(builderObj, LayerMask.NameToLayer("CourseMap"));
        if(0ul == GameContext.instance.mRaceReplayDataID)
        {
            // The plane is built only outside replays, so in a replay m_race_before_plane_obj
            // keeps its earlier value.
            m_race_before_plane_obj = builder.RaceBeforeBuild(mLegType);
        }
        // Only the builder object is destroyed here; the reference returned by RaceBeforeBuild is
        // kept for RenderMapEnable and setLocalPos.
        Destroy(builderObj);
    }

    public void STATE_RENDER_RACEBEFORE_POLY_Proc()
    {
        // The next state is set before the planes are hidden, and none of the four maps shows
        // until a caller enables it.
        mMode.Set(STATE.STATE_RENDER_POLY);
        RenderMapEnable(0, false);
        RenderMapEnable(1, false);
        RenderMapEnable(2, false);
        RenderMapEnable(3, false);
    }

    public void STATE_RENDER_RACEBEFORE_POLY_Term()
    {
    }

    public void STATE_RENDER_POLY_Init()
    {
        mArrowModel.SetActive(false);
        
        //コースのモデルデータ
        mCourseMapModel = GameObject.Instantiate(mCourseMapModelPrefab[(int)mCourseID]);
        mCourseMapModel.transform.parent = this.transform;
        SetLayerRecursively(mCourseMapModel, LayerMask.NameToLayer("CourseMap"));

        if (mCourseID == DOCMParam.COURSE.COURSE_ASCOT)
        {
            // The goal board is moved to the position supplied by the plugin, with x negated; on
            // track 194 it is also raised by 100.
            Float3 boardPos = PluginImport.instance.GetRaceInitOut().goalBoardPos;

            if (mTrackID == 194)
            {
                boardPos.y += 100.0f;
            }

            Vector3 trans = new Vector3(-boardPos.x, boardPos.y, boardPos.z);
            // Throws if the instantiated model has no child with this name.
            Transform boardTrans = mCourseMapModel.transform.Find("temp1_map_france_goal").transform;
            boardTrans.position = trans;
            if (mTrackID == 194)
            {
                //シンガポール用の矢印オフ
                Transform arrowTrans = boardTrans.Find("arrow1");
                if (arrowTrans != null)
                {
                    arrowTrans.gameObject.SetActive(false);
                }
            }
        }
        
        //オート，マニュアル切り替え
        int isManual = GameContext.instance.m_race_control;

        //カメラ＿初期化
        GameObject builderObj = GameObject.Instantiate(mCourseMapBuilderPrefab);
        builderObj.transform.parent = this.transform;


        CourseMapBuilder builder = builderObj.GetComponent<CourseMapBuilder>();
        SetLayerRecursively(builderObj, LayerMask.NameToLayer("CourseMap"));

        //カメラを有効にする
        if (null == mCourseMapCamera)
        {
            mCourseMapCamera = transform.Find("CourseMap Camera").GetComponent<Camera>();
        }
        else
        {
            mCourseMapCamera.enabled = true;
        }
        // For example, a table entry of (-871.9278, 6578.839, 3298.55, 5500) puts the camera at
        // that local position with an orthographic size of 5500.
        Vector3 cameraPos = new Vector3(mCourseMapCameraPos[(int)mCourseID].x,
            mCourseMapCameraPos[(int)mCourseID].y,
            mCourseMapCameraPos[(int)mCourseID].z);
        mCourseMapCamera.transform.localPosition = cameraPos;

        Camera cam = mCourseMapCamera.GetComponent<Camera>();
        cam.orthographicSize = mCourseMapCameraPos[(int)mCourseID].w;
        // Texture 0 receives the course model alone, before any lines are built.
        cam.targetTexture = mCourseRenderTex0;
        cam.Render();

        if(isManual == 0)
        {
            // Each Build call adds lines to the scene before the following Render, so texture 1
            // and texture 2 each capture the lines built up to that point; in a replay both
            // capture only the course model.
            cam.targetTexture = mCourseRenderTex1;
            if(!isReplay)
            {
                builder.Build(CourseMapBuilder.BUILD_LINE_TYPE.LINE_MANUAL_ACTIVE, mLegType);
            }
            cam.Render();
            cam.targetTexture = mCourseRenderTex2;
            if (!isReplay)
            {
                builder.Build(CourseMapBuilder.BUILD_LINE_TYPE.LINE_MANUAL_NEGATIVE, mLegType);
            }
            cam.Render();
        }
        else
        {
            cam.targetTexture = mCourseRenderTex1;
            if (!isReplay)
            {
                builder.Build(CourseMapBuilder.BUILD_LINE_TYPE.LINE_AUTO_ACTIVE_LEG, mLegType);
            }
            cam.Render();
            cam.targetTexture = mCourseRenderTex2;
            if (!isReplay)
            {
                builder.Build(CourseMapBuilder.BUILD_LINE_TYPE.LINE_AUTO_ACTIVE_FINAL_STRAIGHT, mLegType);
            }
            cam.Render();
        }

        //一番低い部分を記録しておく
        mMinHeight = builder.m_lowest_height;

        // Once the offscreen passes are done, the camera draws to the screen in mViewPortRect
        // without clearing, over whatever is already drawn there.
        cam.targetTexture = null;
        cam.rect = mViewPortRect;
        cam.clearFlags = CameraClearFlags.Nothing;

        // The rendered textures keep their pixels after the source objects are destroyed.
        Destroy(builderObj);
        Destroy(mCourseMapModel);
    }

    public void STATE_RENDER_POLY_Proc()
    {
        // Moves on to the race scene and leaves the arrow and all four maps hidden until callers
        // show them.
        mMode.Set(STATE.STETE_RACE_SCENE);
        // Places the arrow at the origin with this course's vertical scaling and offset applied.
        SetArrowPos(Vector3.zero);
        ArrowEnable(false);
        RenderMapEnable(0, false);
        RenderMapEnable(1, false);
        RenderMapEnable(2, false);
        RenderMapEnable(3, false);
    }

    public void STETE_RACE_SCENE_Init()
    {
    }
}
