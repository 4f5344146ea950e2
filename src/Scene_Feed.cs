/*
 * Drives a horse-feeding scene by pairing a PlayMaker FSM, which plays the animations, with an
 * enum-driven mode machine whose STATE_*_Init/Proc/Term methods are named after each state. Each
 * frame, Update advances the mode, copies any FSM "Message" text to the feed menu, and polls the
 * FSM's active state to send INTRO_n, move to food selection, or finish. A chosen food starts a
 * feed request when a user ID is set, or a random 0/1 taste when it is zero. The taste is sent to
 * the FSM as TASTE_n. An OK reply or offline result ends by changing to the Main scene; a failed
 * reply shows a dialog before leaving.
 */
using UnityEngine;
using System;

public class Scene_Feed : MonoBehaviour {

    /// <summary>
    /// When zero or more, fixes the intro variant number; otherwise FeedScene picks one at random.
    /// </summary>
    public int m_Debug_Scn = -1;
    public GameObject m_MessageWindowPrefab;
    public GameObject m_FeedSelectDlgPrefab;
    GameObject m_MessageWindow;
    GameObject m_FeedSelectDlg;

    /// <summary>
    /// With the loop on, reaching "End" restarts the FSM with a new intro instead of leaving, and
    /// isHappy replaces the taste.
    /// </summary>
    public bool isDebugLoop = false;
    public bool isHappy = true;

    public FeedMenu feedMenu_ = null;
    PlayMakerFSM m_fsm;

    int m_scn=-1;
    uint m_FeedID;

    _NetTask.TaskBase mTask;
    /// <summary>
    /// Sent to the FSM as TASTE_n, so only values that have a matching FSM event play a reaction.
    /// </summary>
    uint m_taste;

    public GameObject bgmPrefab_;
    AudioFadeEffect bgm_;
    _NetTask.ObjectData currentFood_ = null;

    enum STATE
    {
        STATE_START = 0,
        STATE_INTRO,
        STATE_SELECT,
        STATE_TASK,
        STATE_TASTE,
        STATE_END,
        STATE_ERROR

    };

    Util.Mode<Scene_Feed, STATE> mMode;

    // Use this for initialization
    void Start () {
        GameContext.instance.setMainCamera(null);

        mMode = new Util.Mode<Scene_Feed, STATE>(this);
        mMode.Set(STATE.STATE_START);

        m_fsm = GetComponent<PlayMakerFSM>();

        m_scn = FeedScene();

        feedMenu_.set();

        currentFood_ = null;

        var b = (GameObject)Instantiate(bgmPrefab_);
        b.transform.parent = transform;
        bgm_ = b.GetComponent<AudioFadeEffect>();
        bgm_.play();
    }

	// Update is called once per frame
	void Update () {

        mMode.Proc();

        var msg = m_fsm.FsmVariables.GetFsmString("Message");
        if (msg != null && !string.IsNullOrEmpty(msg.Value))
        {
            feedMenu_.writeLine(msg.Value);
        }

        switch (m_fsm.ActiveStateName)
        {
            case "Init":
                {
                    var req = "INTRO_" + m_scn;
                    print("Sent Event " + req);
                    m_fsm.Fsm.Event(req);
                    mMode.Set(STATE.STATE_INTRO);
                }
                break;
            case "Select":
                // The enum's order matters here: an FSM still in "Select" must not pull the mode
                // back from TASK, TASTE or later states.
                if (mMode.Get() < STATE.STATE_SELECT)
                {
                    mMode.Set(STATE.STATE_SELECT);
                }
                break;
            case "End":
                // Stops ChangeScene from being requested again on each frame the FSM stays in
                // "End".
                if (mMode.Get() != STATE.STATE_END)
                {
                    if (!isDebugLoop)
                    {
                        mMode.Set(STATE.STATE_END);
                    }
                    else
                    {
                        // A fresh variant is chosen before RESTART, so the next loop can play a
                        // different intro.
                        m_scn = FeedScene();
                        var req = "RESTART";
                        print("Sent Event " + req);
                        m_fsm.Fsm.Event(req);
                    }
                }
                break;
        }
    }

    void OnDestroy()
    {
        bgm_.stopOverScene();
        // A feed request still in flight when the scene is torn down is ended here.
        if (mTask != null)
        {
            mTask.Term();
            mTask = null;
        }
    }

    int FeedScene()
    {
        int scn = 0;
        if (m_Debug_Scn >= 0) scn = m_Debug_Scn;
        else scn = new System.Random().Next(3);
        return scn;
    }

    void STATE_START_Init() { }
    void STATE_START_Proc() { }
    void STATE_START_Term() { }

    void STATE_INTRO_Init() { } 
    void STATE_INTRO_Proc() { }
    void STATE_INTRO_Term() { }

    void STATE_SELECT_Init()
    {
        feedMenu_.onSelectDelegate_ = OnSelectFood;
        feedMenu_.togglePanel(true);
        currentFood_ = null;
    }

    void STATE_SELECT_Proc() { }

    void STATE_SELECT_Term() { }

    public void OnSelectFood(_NetTask.ObjectData data)
    {
        // Ignores any further picks once a food is taken; the delegate is also cleared so the menu
        // stops calling back.
        if (currentFood_ != null)
        {
            return;
        }
        feedMenu_.onSelectDelegate_ = null;
        currentFood_ = data;
        mMode.Set(STATE.STATE_TASK);
    }

    void STATE_TASK_Init() {

        bool isOnline = true;
        // A user ID of zero counts as offline; Next(0, 2) then yields 0 or 1 with no request sent.
        if (GameContext.instance.mUserData.mUserID == 0) isOnline = false;
        if (!isOnline)
        {
            m_taste = (uint)(new System.Random().Next(0, 2));
            mMode.Set(STATE.STATE_TASTE);
            return;
        }

        var req = new _NetTask.FeedReqPacket();
        req.mUserID = GameContext.instance.mUserData.mUserID;
        // Horse ID 0 is sent when no current horse is set.
        req.mHorseID = GameContext.instance.mCurrHorseData != null ? GameContext.instance.mCurrHorseData.mUniqueID : 0;
        req.mFeedID = currentFood_ == null ? (ushort)2001 : currentFood_.mObjectType;
        mTask = new _NetTask.TaskBase(req);
    }

    void STATE_TASK_Proc() {

        mTask.Proc();
        if (!mTask.End())return;

        var stat = mTask.GetStat();

        if (stat != _NetTask.TaskBase.TASK_STAT.STAT_DONE)
        {
        }
        else
        {
            var reply = (_NetTask.FeedRepPacket)mTask.GetResult();

            // Only an OK code applies the taste, shows the updated horse and syncs the reply into
            // the user data; any other code goes to the error dialog.
            if (reply.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
            {
                m_taste = reply.mTaste;
                feedMenu_.setResultHorseData(reply.mHorseData);
                var req = (_NetTask.FeedReqPacket)mTask.GetRequest();
                new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(req, reply);

                mMode.Set(STATE.STATE_TASTE);
            }
            else
            {
                mMode.Set(STATE.STATE_ERROR);
            }

            print("Feed Result: " + reply.mServerResult.reply_code);

            mTask.Term();
            mTask = null;
        }

    }

    void STATE_TASK_Term() { }

    void STATE_TASTE_Init() {

        // For example, isHappy true sends "TASTE_1" whatever the server or random roll gave.
        if (isDebugLoop) m_taste = isHappy ? 1u : 0u;

        var req = "TASTE_" + m_taste;
        print("Sent Event " + req);
        m_fsm.Fsm.Event(req);
    }

    void STATE_TASTE_Proc() { }

    void STATE_TASTE_Term() { }

    void STATE_END_Init()
    {
        GameContext.instance.ChangeScene(GameContext.Scene.Main);
    }
    void STATE_END_Proc() { }
    void STATE_END_Term() { }

    void STATE_ERROR_Init()
    {

        CommonDialog.createInstance(false, true, false,
            null, "通信エラーが発生しました。",
            STATE_ERROR_Dialog, null, null, true, -5, true);

    }
    void STATE_ERROR_Proc() { }
    void STATE_ERROR_Term() { }


    void STATE_ERROR_Dialog(GameObject dialog, int buttoNo) {

        // A negative button number leaves the dialog open and the mode unchanged; any other number
        // closes it and leaves for the Main scene.
        if (buttoNo >= 0)
        {
            Destroy(dialog.gameObject);
            mMode.Set(STATE.STATE_END);
        }
    }
}
