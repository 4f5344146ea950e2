/*
 * Shows one club's club-versus-club match history a page at a time, then fills in each row's club
 * icon. Start picks the club (the player's own, unless a ClubInfo arrives as Param0), wires the
 * buttons and requests page 0. fetchCvCResult runs procFetchCvCResult as a coroutine that polls
 * the single request in task_ each frame and hands the reply to onResultFetchCvCResult. That
 * callback rebuilds the rows through setHistory and may store an icon enumerator in
 * procIconUpdate_, which Update steps until onFinishLoadIcon applies the textures. fetchReplayData
 * shares task_, so a history fetch and a replay fetch cannot overlap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using _NetTask;

public class ClubMatchHistory : MonoBehaviour
{
    public GameObject        entryPrefab_;
    public UIButton          buttonClose_;
    public UIButton          buttonPageLeft_;
    public UIButton          buttonPageRight_;
    public SpriteText        textClubName_;
    public UIScrollList      scroll_;

    private GameContext            gameContext_;
    private Scene_Club             parent_;
    private _NetTask.ClubInfo      clubInfo_;
    private ObjectUtil.OnFinishDelegate onFinishDelegate_;
    private int                    page_;
    /// <summary>
    /// Page shown before the last page-button press; decPage falls back to it when the new page
    /// fails or comes back empty.
    /// </summary>
    private int                    prevPage_;
    /// <summary>
    /// Rows are returned here and popped back out for reuse instead of being instantiated for every
    /// page.
    /// </summary>
    private ObjectUtil.GameObjectCache gameObjectCache_;
    /// <summary>
    /// The one request in flight, or null when idle; isTaskEmpty and fetchReplayData both test it.
    /// </summary>
    private _NetTask.TaskBase      task_;
    /// <summary>
    /// Non-null while icons are being fetched; both page buttons ignore presses during that time.
    /// </summary>
    private IEnumerator            procIconUpdate_;
    private IconMultiGet           iconMultiGet_ = new IconMultiGet();

    /// <summary>
    /// onClickClose uses parent_ only when the history shown is the player's own club, and
    /// onFinishDelegate_ only when it is another club.
    /// </summary>
    public void set(Scene_Club parent, ObjectUtil.OnFinishDelegate onFinishDelegate)
    {
        parent_           = parent;
        onFinishDelegate_ = onFinishDelegate;
    }

    // Use this for initialization
    private void Start ()
    {
        gameContext_ = GameContext.instance;
        gameObjectCache_ = new ObjectUtil.GameObjectCache (entryPrefab_, transform);

        // init
        clubInfo_ = gameContext_.mUserData.mClubInfo;

        // object recv.
        object objData=null;
        // Only a ClubInfo sent as Param0 replaces the own club; any other payload, or none, keeps
        // the player's club.
        if (gameContext_.receiveMessage(GameContext.MessageID.Param0, ref objData)
            && objData is ClubInfo)
        {
            clubInfo_ = objData as ClubInfo;
        }

        // sound set.
        AudioDB _audioDB      = gameContext_.mAudioDB;
        AudioSource _seDecide = _audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        buttonClose_.soundOnClick     = _audioDB.get (AudioDB.Category.System, (int)AudioDB.System.window_close_a);
        buttonPageLeft_.soundOnClick  = _seDecide;
        buttonPageRight_.soundOnClick = _seDecide;

        buttonClose_.SetValueChangedDelegate(onClickClose);
        buttonPageLeft_.SetValueChangedDelegate(onClickPageLeft);
        buttonPageRight_.SetValueChangedDelegate(onClickPageRight);

        textClubName_.Text = clubInfo_.mClubName;
        DOCMStringUtil.raceNameAutoScale(textClubName_.Text, textClubName_.gameObject, 12);

        // page_ is still 0 here, so the first page is requested.
        fetchCvCResult (onResultFetchCvCResult, clubInfo_.mClubID, page_);
    }

    private void Update()
    {
        // The icon enumerator is advanced one step per frame; once MoveNext returns false the
        // field is cleared, which lets the page buttons work again.
        if( procIconUpdate_ != null )
        {
            if( !procIconUpdate_.MoveNext() )
            {
                procIconUpdate_ = null;
            }
        }
    }

    private void OnDestroy()
    {
        // Destroys a request still in flight along with this view.
        ObjectUtil.destroyTask(ref task_);
    }

    private void resetPage()
    {
        page_ = 0;
    }

    /// <summary>
    /// Restores the previous page after a failed or empty fetch. Right press from 2: page_ 3,
    /// prevPage_ 2, so the else branch lowers page_ back to 2. Left press from 2: page_ 1,
    /// prevPage_ 2, so the first branch restores 2. On the first fetch both are 0 and nothing
    /// changes.
    /// </summary>
    private void decPage()
    {
        if( page_ < prevPage_ )
        {
            page_ = prevPage_;
        }
        else if( 0 < page_ )
        {
            page_ --;
        }
    }

    private void onClickClose( IUIObject obj )
    {
        // Reference comparison: true only when no other ClubInfo came in as Param0, so the own
        // club's history returns Scene_Club to its main state and another club's history closes
        // itself.
        if (clubInfo_ == gameContext_.mUserData.mClubInfo)
        {
            parent_.setState(Scene_Club.State_Main, gameObject);
        }
        else
        {
            if (onFinishDelegate_ != null)
            { onFinishDelegate_(); }
            Destroy (gameObject);
        }
    }

    private void onResultFetchCvCResult(FetchCvcResultRepPacket result)
    {
        // A null reply means the task was busy or the server did not answer OK; the list is left
        // as it was.
        if( result == null )
        {
            decPage();
            return;
        }

        // Counts entries that carry a match (non-zero mCvCCount); a page with none is treated like
        // a failure, so an empty page past the end never replaces the shown rows.
        int daysFlag = 0;
        for( int i = 0; i < result.mCvCResult.Length; ++i )
        {
            if( result.mCvCResult[i].mCvcInfo.mCvCCount != 0 )
            {
                ++ daysFlag;
            }
        }
        if( daysFlag <= 0 )
        {
            decPage();
            return;
        }

        setHistory(result.mCvCResult);
        // Icons are fetched only when iconMultiGet_ reports it is available; otherwise the rows
        // keep no icon.
        if( iconMultiGet_.available() )
        {
            procIconUpdate_ = iconMultiGet_.procGet(result, onFinishLoadIcon);
        }
    }

    private void onFinishLoadIcon()
    {
        // Each row is made active while its icon is set, then put back to its earlier active
        // state, so hidden rows stay hidden.
        for( int i = 0; i < scroll_.Count; ++ i )
        {
            GameObject obj = scroll_.GetItem(i).gameObject;
            bool isActive = obj.activeSelf;
            obj.SetActive(true);
            CvCHistoryEntry entry = obj.GetComponent<CvCHistoryEntry>();
            if( null != entry )
            {
                Texture2D texture = iconMultiGet_.find(entry.getClubID());
                entry.setIcon(texture);
            }
            if( !isActive )
            {
                obj.SetActive(false);
            }
        }
    }

    private void onClickPageLeft( IUIObject obj )
    {
        // No earlier page exists below 0.
        if( page_ <= 0 ){ return; }

        // Ignored while icons load, so the rows are not rebuilt under the running icon enumerator.
        if( null != procIconUpdate_ ){ return; }

        prevPage_ = page_;
        page_ -- ;

        fetchCvCResult (onResultFetchCvCResult, clubInfo_.mClubID, page_);
    }

    private void onClickPageRight( IUIObject obj )
    {
        // There is no upper bound here; a page past the end comes back empty or fails, and decPage
        // returns to prevPage_.
        if( null != procIconUpdate_ ){ return; }

        prevPage_ = page_;
        page_ ++;

        fetchCvCResult (onResultFetchCvCResult, clubInfo_.mClubID, page_);
    }

    /// <summary>
    /// Dialog callback: any non-negative button closes the dialog; a negative value leaves it open.
    /// </summary>
    private void onClickReplayWhileCreating( GameObject dialog, int buttonNo )
    {
        if( 0 <= buttonNo )
        {
            Destroy (dialog);
        }
    }

    /// <summary>
    /// Returns every current row to the cache, then adds one row for each result with a match whose
    /// race ID has a program in mRaceParam; results without a program are skipped without a row.
    /// </summary>
    private void setHistory( CvCResult[] results)
    {
        DOCMParam                param    = gameContext_.mRaceParam;
        CustomSlider             slider   = scroll_.GetComponent<CustomSlider>();
        uint                     ownClubID = clubInfo_.mClubID;

        // clear.
        gameObjectCache_.push(scroll_);

        for( int i = 0; i < results.Length; ++ i )
        {
            if( results[i].mCvcInfo.mCvCCount == 0 )
            {
                continue;
            }

            GameObject                  obj;
            DOCMParam.RaceProgram       program;

            if( param.TryGetRaceProgram( (uint)results[i].mCvcInfo.mRaceID, out program ) )
            {
                obj = gameObjectCache_.pop();
                obj.GetComponent<CvCHistoryEntry>().set( ownClubID, results[i], program, this );
                scroll_.AddItem(obj);
            }
        }

        // The slider is resized after the row count changes.
        slider.setSliderSize();
    }

    /// <summary>
    /// When idle it also stops every coroutine started on this component; procIconUpdate_ is driven
    /// by Update, not StartCoroutine, so the icon fetch keeps running.
    /// </summary>
    public bool isTaskEmpty()
    {
        if ( task_ != null )
        { return false; }
        StopAllCoroutines();
        return true;
    }

    private void fetchCvCResult(
        Scene_Club.OnResultFetchCvCResult onResultDelegate,
        uint clubID, int page
    )
    {
        // A busy task answers at once with null, which onResultFetchCvCResult handles like a
        // failed page.
        if ( !isTaskEmpty() )
        {
            onResultDelegate(null);
            return;
        }
        StartCoroutine (procFetchCvCResult(onResultDelegate, clubID, page));
    }

    private IEnumerator procFetchCvCResult(
        Scene_Club.OnResultFetchCvCResult onResultDelegate,
        uint clubID, int page
    )
    {
        // Input stays locked from the request until the reply has been handled.
        UIManager.instance.LockInput();

        FetchCvcResultReqPacket request = new FetchCvcResultReqPacket();
        request.mUserID = gameContext_.mUserData.mUserID;
        request.mClubID = clubID;
        request.mPage   = page;

        task_ = new TaskBase(request);

        while (true)
        {
            task_.Proc();
            if (task_.GetStat() == TaskBase.TASK_STAT.STAT_DONE)
            {
                FetchCvcResultRepPacket result = task_.GetResult() as FetchCvcResultRepPacket;
                // Any reply code other than OK reaches the callback as null.
                if (result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
                {
                    onResultDelegate(result);
                }
                else
                {
                    onResultDelegate(null);
                }
                // The callback runs before task_ is cleared, so a new request started inside it
                // would still see a busy task.
                ObjectUtil.destroyTask(ref task_);
                break;
            }
            yield return null;
        }

        UIManager.instance.UnlockInput();
    }

    /// <summary>
    /// Unlike fetchCvCResult, the task is created here before its coroutine starts, and the busy
    /// check answers with null.
    /// </summary>
    public void fetchReplayData(
        Scene_Club.OnResultFetchReplayData onResultDelegate,
        ulong raceDataID )
    {
        if ( !isTaskEmpty() )
        {
            onResultDelegate(null);
            return;
        }
        task_ = ClubMain.createFetchReplayDataReqPacket(gameContext_.mUserData.mUserID, raceDataID);
        StartCoroutine (procFetchReplayData(onResultDelegate));
    }

    private IEnumerator procFetchReplayData(Scene_Club.OnResultFetchReplayData onResultDelegate)
    {
        UIManager.instance.LockInput();

        while (true)
        {
            task_.Proc();
            if (task_.GetStat() == TaskBase.TASK_STAT.STAT_DONE)
            {
                FetchReplayDataRepPacket result = (FetchReplayDataRepPacket)task_.GetResult();
                bool isWhileCreating = false;
                switch( result.mServerResult.reply_code )
                {
                    // success.
                    case SERVER_RESULT.SERVER_RESULT_OK:
                        break;
                    // while creating.
                    case SERVER_RESULT.SERVER_RESULT_NG_REPLAY_DATA_WHILE_CREATING:
                        isWhileCreating = true;
                        GameContext gameContext = GameContext.instance;
                        gameContext.mCommonDialogDB.createDialog(
                            CommonDialog.ID.ReplayWhileCreating,
                            onClickReplayWhileCreating);
                        break;
                    default:
                        // Every other reply code reaches the callback as null.
                        result = null;
                        break;
                }

                ObjectUtil.destroyTask(ref task_);

                if( !isWhileCreating )
                {
                    onResultDelegate(result);
                }
                break;
            }
            yield return null;
        }

        UIManager.instance.UnlockInput();
    }
}
