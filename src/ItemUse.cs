/*
 * Runs a single item use as a small state machine: start() looks up the item info and enters
 * Confirm, and mode_, built on this component and advanced every frame in Update, works through
 * the methods named after each State. Confirm_Init moves straight on to Connect, which sends a
 * use-item request carrying the user ID and data_'s object type and polls it until it finishes.
 * The server reply is synced into the local user data, and the flow ends in Result, which shows a
 * success dialog, or in Error. The caller learns the outcome through onEndDelegate_, which
 * receives data_ on success and null otherwise.
 */
using UnityEngine;

/// <summary>
/// アイテム使用処理
/// </summary>
public class ItemUse : MonoBehaviour
{
    public Scene_Item parent_;
    /// <summary>
    /// The item being used; its object type is used both for the name lookup and for the request.
    /// </summary>
    public _NetTask.ObjectData data_;
    public delegate void OnEndDelegate(_NetTask.ObjectData data);
    /// <summary>
    /// Receives data_ after the success dialog is closed, or null when the use is declined or the
    /// server reports an error.
    /// </summary>
    public OnEndDelegate onEndDelegate_;
    
    // Mode
    private enum State {
        Init = 0,
        Confirm = 1,
        Connect = 2,
        Result = 3,
        Error = 4,
    }
    
    // 状態
    Util.Mode<ItemUse, State> mode_;
    
    _NetTask.TaskBase task_;
    _NetTask.SERVER_RESULT result_;
    ObjectParam.ObjectInfo info_;
    /// <summary>
    /// prevMaskID_ and nextMaskID_ capture the horse mask ID before the request and after the sync,
    /// so the item's effect on the mask can be compared.
    /// </summary>
    uint prevMaskID_;
    uint nextMaskID_;
    
    // Awake is called when the script instance is being loaded.
    void Awake ()
    {
        mode_ = new Util.Mode<ItemUse, State>( this );
    }

    // Update is called once per frame
    void Update ()
    {
        mode_.Proc();
    }
    
    void OnDestroy()
    {
        // Terminates a request that is still pending when the component is destroyed
        // mid-connection.
        if( task_ != null )
        {
            task_.Term();
            task_ = null;
        }
    }
    
    
    // 実行開始
    public void start()
    {
        // info_ is filled here and is later needed by Result_Init for the item name in the
        // message.
        mode_.Set(State.Confirm);
        
        // ObjectID から確認用の情報を取得しておく
        GameContext.instance.mObjectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)data_.mObjectType , out info_ );
    }
    
    // 確認ダイアログ
    public void Confirm_Init()
    {
        // No dialog is shown here; the flow goes directly to the network step.
        mode_.Set(State.Connect);
    }
    
    private void OnConfirmDialog(GameObject dialog, int buttonNo)
    {
        // Negative button numbers are ignored and leave the dialog open.
        if (0 <= buttonNo)
        {
            Destroy(dialog);

            if ( buttonNo == 1 )
            {
                // 使う場合は通信
                mode_.Set(State.Connect);
            }
            else
            {
                // 使わない場合は終了
                onEndDelegate_(null);
            }
        }
    }
    
    // 通信中
    public void Connect_Init()
    {
        GameContext context = GameContext.instance;
        _NetTask.UserData userData = context.mUserData;
        // マスクしているかどうか確認用に通信前のマスク情報を保持
        prevMaskID_ = userData.mPlayData.mHorseMaskID;
        _NetTask.UseItemReqPacket request = new _NetTask.UseItemReqPacket();
        request.mUserID = userData.mUserID;
        request.mItem = data_.mObjectType;
        task_ = new _NetTask.TaskBase( request );
    }
    public void Connect_Proc()
    {
        task_.Proc();
        // Called once per frame until the task reports STAT_DONE; nothing else happens until then.
        _NetTask.TaskBase.TASK_STAT taskResult = task_.GetStat();
        if( _NetTask.TaskBase.TASK_STAT.STAT_DONE == taskResult )
        {
            _NetTask.UseItemRepPacket response = task_.GetResult() as _NetTask.UseItemRepPacket;
            result_ = response.mServerResult.reply_code;
            if( result_ == _NetTask.SERVER_RESULT.SERVER_RESULT_OK )
            {
                mode_.Set(State.Result);
            }
            else
            {
                mode_.Set(State.Error);
            }
            // The sync runs on success and on error alike, after the next state has been chosen.
            GameContext context = GameContext.instance;
            _NetTask.UserData userData = context.mUserData;
            _NetTask.UseItemReqPacket request = task_.GetRequest() as _NetTask.UseItemReqPacket;
            
            _NetTask.DataSyncHelper dsu = new _NetTask.DataSyncHelper( userData );
            dsu.Update( request, response );
            
            // アイテム使用後のマスク情報を記録
            nextMaskID_ = userData.mPlayData.mHorseMaskID;
        }
    }
    public void Connect_Term()
    {
        // Runs when leaving Connect, so the finished task is released before Result or Error
        // begins.
        task_.Term();
        task_ = null;
    }
    
    /// <summary>
    /// 使用結果ダイアログ
    /// </summary>
    public void Result_Init()
    {
        CommonDialog.createInstance(
            false,
            true,
            false,
            null, // title
            string.Format("{0}を使用しました。", info_.mName), // text_
            new CommonDialog.OnClickButton(this.OnResultDialog),
            null,
            null,
            true,
            -20f,
            true
        );
    }

    private void OnResultDialog(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            Destroy(dialog);
            // Only reached after a successful use, so the caller always gets the used item here.
            onEndDelegate_(data_);
        }
    }
    
    
    /// <summary>
    /// エラーだった時の画面
    /// </summary>
    public void Error_Init()
    {
        // No error dialog is shown; the caller gets null, just as when the use is declined.
        onEndDelegate_( null );
    }
}
