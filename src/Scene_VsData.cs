/*
 * Drives a scene that lists the user's versus race results for one day of the week and can fetch a
 * race replay. Start builds the texture tables, starts the BGM and requests the current weekday.
 * Each day button reruns FetchVsDataResultPacket, which clears the list, polls a local network
 * task once per frame, gives each new deck ID a base texture, greys out the chosen day and fills
 * the scroll list through setHistory. setHistory passes this component to each entry, and the
 * public getBaseTexture, getRankTexture and fetchReplayData are reachable through it.
 * fetchReplayData keeps its request in task_ and polls it in procFetchReplayData while UI input is
 * locked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using _NetTask;


public class Scene_VsData : MonoBehaviour {
  /// <summary>
  /// Holds only the pending replay request. isTaskEmpty treats any non-null value as busy, and
  /// procFetchReplayData releases it with destroyTask once the reply arrives.
  /// </summary>
  private _NetTask.TaskBase task_;

  public delegate void OnResultDelegate( int result );
  public delegate void OnResultFetchReplayData( _NetTask.FetchReplayVsDataRepPacket result );

  public GameObject entryPrefab_;
  public UIButton   buttonClose_;
  public UIButton   buttonReq_;
  public UIButton   buttonNext_;
  public UIButton   buttonBack_;

  public UIButton   buttonMonday_;
  public UIButton   buttonTuesday_;
  public UIButton   buttonWednesday_;
  public UIButton   buttonThursday_;
  public UIButton   buttonFriday_;
  public UIButton   buttonSaturday_;
  public UIButton   buttonSunday_;


  public List<UIButton>   buttonGroupe = new List<UIButton>();

  public SpriteText	user_name;
  
  /// <summary>
  /// 貯まったデータを記録した時にDラン走るのでそれを使いまわす
  /// 
  /// 順番は
  /// DMatchingDeckTable.mDMatchingIDで倒し得ているもの
  /// </summary>
  Dictionary<uint, Texture> DMatchDeckIDList = new Dictionary<uint, Texture>();

  //Dランキング結果の数字用　画像差し替え
  public Texture num00;
  public Texture num01;
  public Texture num02;
  public Texture num03;
  public Texture num04;
  public Texture num05;
  public Texture num06;
  public Texture num07;
  public Texture num08;
  public Texture num09;
  public Texture num10;
  public Texture num11;
  public Texture num12;
  public Texture num13;
  public Texture num14;
  public Texture num15;
  public Texture num16;
  public Texture num17;
  public Texture num18;
  public Texture num19;
  public Texture num20;
  public Texture num21;
  public Texture num22;
  public Texture numxx;

  //sprite を個別で使ってる物をTextureにして管理できるようにする為の物
  //未使用の奴は抜いてるのでデフォルトで使ってる奴は新たに追加のこと
  public Texture Base1;
  public Texture Base2;
  public Texture Base3;
  public Texture Base4;
  public Texture Base5;
  public Texture Base6;
  
  public Texture groupe1;
  public Texture groupe2;
  public Texture groupe3;
  public Texture groupe4;
  public Texture groupe5;
  
  public Texture rank_1;
  public Texture rank_2;
  public Texture rank_3;




  /// <summary>
  /// Filled in Start with rank_1, rank_2 and rank_3 in that order, so getRankTexture's index 0 maps
  /// to rank_1.
  /// </summary>
  List<Texture> rankTextures;
  /// <summary>
  /// Holds Base1 to Base6 after Start. Slots are handed to deck IDs in order of first appearance in
  /// FetchVsDataResultPacket, and index 5 is getBaseTexture's fallback.
  /// </summary>
  List<Texture> baseTexture = new List<Texture>();
  List<Texture> groupeTextures;


  public SimpleSprite icon_;

  public GameObject m_main_camera_obj;

  public UIScrollList scroll_;
  public GameObject mover_;

  /// <summary>
  /// 表示しているblockのタイプ
  /// </summary>
  private days today = 0;


  private GameContext    gameContext_;
  
  private const int      DEFAULT_PAGE = 0;
  private int          next_page = 0;
  
  private int   user_id_;
  
  private ObjectUtil.GameObjectCache gameObjectCache_;
  
  
  //BGM関係
  private AudioFadeEffect bgm_;
  public GameObject bgmPrefab_;

  /// <summary>
  /// Values 1 to 7 are sent as mDay in the request. Start maps a weekday of 0 to SUNDAY = 7, so
  /// NONE only marks that no day button has been chosen.
  /// </summary>
  private enum days
  {
      //とりあえずの文字埋めNONEはなし
      NONE = 0,
      MONDAY = 1,
      TUESDAY = 2,
      WEDNESDAY = 3,
      THURSDAY = 4,
      FRIDAY = 5,
      SATURDAY = 6,
      SUNDAY = 7,
  }



  /// <summary>
  /// Runs in Awake, ahead of this component's Start, so the camera is registered before the wipe
  /// and the data fetch begin.
  /// </summary>
  private void Awake() {
    GameContext.instance.setMainCamera( m_main_camera_obj.GetComponent<Camera>() );
  }
  
  // Use this for initialization
  void Start () {
    LevelLoader.startWipeOut();
     
    gameContext_ = GameContext.instance;
    
    user_name.text = gameContext_.mUserData.mUserName;
    user_id_       = (int)gameContext_.mUserData.mUserID;
    // The cache is built around entryPrefab_ under this transform, and setHistory pops each
    // history row from it.
    gameObjectCache_ = new ObjectUtil.GameObjectCache( entryPrefab_, transform );
    
    // Rebuilt in Monday-to-Sunday order, replacing anything assigned in the Inspector.
    buttonGroupe = new List<UIButton>{
                    buttonMonday_,
                    buttonTuesday_,
                    buttonWednesday_,
                    buttonThursday_,
                    buttonFriday_,
                    buttonSaturday_,
                    buttonSunday_
                  };
    
    //どこで選択されているかわからないのでnull
    today = Scene_VsData.days.NONE;




      // The close button and all seven day buttons share the same system "ok" click sound.
      AudioDB audioDB = GameContext.instance.mAudioDB;
      AudioSource se = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
      buttonClose_.soundOnClick = se;
      buttonMonday_.soundOnClick = se;
      buttonTuesday_.soundOnClick = se;
      buttonWednesday_.soundOnClick = se;
      buttonThursday_.soundOnClick = se;
      buttonFriday_.soundOnClick = se;
      buttonSaturday_.soundOnClick = se;
      buttonSunday_.soundOnClick = se;

      buttonClose_.SetValueChangedDelegate(OnClickClose);
      buttonMonday_.SetValueChangedDelegate(OnClickbuttonMonday);
      buttonTuesday_.SetValueChangedDelegate(OnClickbuttonTuesday);
      buttonWednesday_.SetValueChangedDelegate(OnClickbuttonWednesday);
      buttonThursday_.SetValueChangedDelegate(OnClickbuttonThursday);
      buttonFriday_.SetValueChangedDelegate(OnClickbuttonFriday);
      buttonSaturday_.SetValueChangedDelegate(OnClickbuttonSaturday);
      buttonSunday_.SetValueChangedDelegate(OnClickbuttonSunday);



    Texture2D icon = IconCaches.instance.find( gameContext_.mUserData.mUserID );
    ObjectUtil.setTextureToSprite( icon_, icon );

    //とりあえずここで配列の生成
    if (GameStatic.instance.vsDataParam.NumTexture.Count == 0)
    {
        // NumTexture lives on GameStatic, so it is built only on the first visit and later visits
        // keep the first build. Keys 0 to 22 map to num00 to num22, and 99 maps to numxx.
        Dictionary<double, Texture> num_tex = new Dictionary<double, Texture>()
        { { 0, num00 }, 
          { 1, num01 }, 
          { 2, num02 }, 
          { 3, num03 }, 
          { 4, num04 },
          { 5, num05 },
          { 6, num06 },
          { 7, num07 },
          { 8, num08 },
          { 9, num09 },
          { 10, num10 },
          { 11, num11 },
          { 12, num12 },
          { 13, num13 },
          { 14, num14 },
          { 15, num15 },
          { 16, num16 },
          { 17, num17 },
          { 18, num18 },
          { 19, num19 },
          { 20, num20 },
          { 21, num21 },
          { 22, num22 },
          { 99, numxx },

        };
        GameStatic.instance.vsDataParam.NumTexture = num_tex;
    }
    baseTexture = new List<Texture> { Base1, Base2, Base3, Base4, Base5, Base6 };
    rankTextures = new List<Texture> { rank_1,rank_2,rank_3,};
    groupeTextures = new List<Texture> { groupe1,groupe2,groupe3,groupe4,groupe5,};

    //とりあえずBGMはここで
    int todaynum = GameStatic.instance.vsDataParam.getmDayWeek();

    //0の値の場合日曜
    if (todaynum == 0)
    {
        // The value now lines up with days.SUNDAY, so the IsDefined check below passes and
        // Sunday's data is requested.
        todaynum = 7;
    }

    //BGM開始
    playBGM();

    // With 0 already remapped, only 1 to 7 reach the fetch. Any other weekday value leaves the
    // list empty with no day selected.
    bool isValid = Enum.IsDefined(typeof(Scene_VsData.days), todaynum);
    Debug.Log("todaynum=" + todaynum + "today=" + today);
    if (isValid == true)
    {
        StartCoroutine(this.FetchVsDataResultPacket((Scene_VsData.days)todaynum));
    }

      

  }
  
  
  
  
  /// <summary>
  /// Hands null to the callback when a replay request is already pending. When isTaskEmpty returns
  /// true it also stops this component's coroutines, so a day fetch that is still polling ends
  /// here.
  /// </summary>
  public void fetchReplayData( OnResultFetchReplayData onResultDelegate, ulong raceDataID ) {
    if ( !isTaskEmpty() ) {
      onResultDelegate( null );
      return;
    }

    // Clears a replay flag and ID left from an earlier replay before a new request goes out.
    if ( gameContext_.mIsVsDataReplay) {
      gameContext_.setVsDataRaceReplay( false );
      gameContext_.mRaceReplayDataID = 0;
    }

    task_ = createFetchReplayDataReqPacket( gameContext_.mUserData.mUserID, raceDataID );
    StartCoroutine( procFetchReplayData( onResultDelegate ) );
  }
  
  private void OnClickReplay(GameObject dialog, int buttonNo) {
      Destroy( dialog.gameObject );
  }
  
  
  
  
  /// <summary>
  /// Locks UI input and calls Proc once per frame until STAT_DONE. On OK it stores VsData as the
  /// scene to return to and passes the packet to the callback. Replay-while-creating shows a dialog
  /// and skips the callback. Datamatch-not-available shows a notice, frees the task, unlocks input
  /// and exits. Any other code gives the callback null.
  /// </summary>
  private IEnumerator procFetchReplayData( OnResultFetchReplayData onResultDelegate ) {
    UIManager.instance.LockInput();
    
    for ( ;; ) {
      task_.Proc();
      
      if ( task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE ) {
        _NetTask.FetchReplayVsDataRepPacket repPacket = task_.GetResult() as _NetTask.FetchReplayVsDataRepPacket;
        
        // リプレイ情報が取得できた場合は遷移してしまうので
        // onResultDelegateに渡して、リプレイ再生に引き渡す

        bool firstraced_flag = false;

        switch (repPacket.mServerResult.reply_code)
        {
            case _NetTask.SERVER_RESULT.SERVER_RESULT_OK:
                // リプレイへの遷移準備
                GameStatic.instance.vsDataParam.replay_scene = GameContext.Scene.VsData;
                break;

            case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_REPLAY_DATA_WHILE_CREATING:
                firstraced_flag = true;

                GameContext commonDialogDB = GameContext.instance;
                commonDialogDB.mCommonDialogDB.createDialog(CommonDialog.ID.ReplayWhileCreating, onClickReplayWhileCreating);
                break;
            case _NetTask.SERVER_RESULT.SERVER_RESULT_DATAMATCH_NOT_AVAILABLE:
                string title = "お知らせ";
                string comment1 = "只今リプレイ機能を停止しております。\nご迷惑をお掛けしております";
                CommonDialog.createInstance(false, true, false, title, comment1,
                            OnClickReplay, null, null, true, -29.0f, true);

                    // This branch leaves the coroutine directly, so it must free the task and
                    // unlock input itself, because the cleanup after the switch and the final
                    // UnlockInput are not reached.
                    repPacket = null;
                    ObjectUtil.destroyTask(ref task_);
                    UIManager.instance.UnlockInput();
                yield break;
                
            default:
                repPacket = null;
                break;
        }
        // The task is freed before the callback runs, so isTaskEmpty already reports idle if the
        // callback starts another request.
        ObjectUtil.destroyTask(ref task_);

        if (!firstraced_flag)
        {
            onResultDelegate( repPacket );
        }
        break;
      }
      
      yield return null;
    }
    
    UIManager.instance.UnlockInput();
  }
  


  /// <summary>
  /// Returns the texture assigned to a deck ID during earlier fetches. A deck never seen in any
  /// result so far gets Base6 (index 5).
  /// </summary>
  public Texture getBaseTexture( int deckId ){

    if ( DMatchDeckIDList.ContainsKey( ( uint )deckId ) ) {
      return DMatchDeckIDList[ ( uint )deckId ];
    }

    return baseTexture[ 5 ];
  }


  /// <summary>
  /// Ranks 0, 1 and 2 pick rank_1, rank_2 and rank_3. A rank of 3 or higher falls back to rank_1;
  /// for example, rank 4 returns rank_1.
  /// </summary>
  public Texture getRankTexture( int rank ){

    if (rank >= 3)
    {
        return rankTextures[0];
    }
    return rankTextures[rank];
  }




  /// <summary>
  /// Reports whether task_ is null. When it is, this also stops every coroutine on the component,
  /// including any FetchVsDataResultPacket still polling.
  /// </summary>
  public bool isTaskEmpty() {
    if ( null != task_ ) {
      return false;
    }
    
    StopAllCoroutines();
    return true;
  }
  
  /// <summary>
  /// Wraps a replay request for the given user and race ID in a new TaskBase, which the caller must
  /// drive with Proc.
  /// </summary>
  public static _NetTask.TaskBase createFetchReplayDataReqPacket( uint userID, ulong raceDataID ) {
    FetchReplayVsDataReqPacket repPacket = new FetchReplayVsDataReqPacket();
    repPacket.mUserID  = userID;
      repPacket.mReplayRaceID = raceDataID;

    return new _NetTask.TaskBase( repPacket );
  }
  
  
  /// <summary>
  /// The BGM is stopped first so the player is released before the scene changes to VsChoice.
  /// </summary>
  private void OnClickClose( IUIObject obj ) {
      stopBGM();

    GameContext.instance.ChangeScene(GameContext.Scene.VsChoice);
  }






  /// <summary>
  /// Each day handler stores the chosen day and starts a new fetch. The fetch calls
  /// setDayToggleInit at once, so the final button state after the reply comes from setDayToggle.
  /// </summary>
  private void OnClickbuttonMonday(IUIObject obj)
  {
      today = days.MONDAY;
      Debug.Log("FetchReplayDataRepPacket:today =" + today);
      ObjectUtil.enableButton3(true, buttonTuesday_);
      StartCoroutine(this.FetchVsDataResultPacket(today));

  }

  private void OnClickbuttonTuesday(IUIObject obj)
  {
      today = days.TUESDAY;
      Debug.Log("FetchReplayDataRepPacket:today =" + today);
      StartCoroutine(this.FetchVsDataResultPacket(today));
      ObjectUtil.enableButton3(false, buttonTuesday_);

  }

  private void OnClickbuttonWednesday(IUIObject obj)
  {
      today = days.WEDNESDAY;
      Debug.Log("FetchReplayDataRepPacket:today =" + today);
      StartCoroutine(this.FetchVsDataResultPacket(today));

  }

  private void OnClickbuttonThursday(IUIObject obj)
  {
      today = days.THURSDAY;
      Debug.Log("FetchReplayDataRepPacket:today =" + today);
      StartCoroutine(this.FetchVsDataResultPacket(today));

  }

  private void OnClickbuttonFriday(IUIObject obj)
  {
      today = days.FRIDAY;
      Debug.Log("FetchReplayDataRepPacket:today =" + today);
      StartCoroutine(this.FetchVsDataResultPacket(today));

  }

  private void OnClickbuttonSaturday(IUIObject obj)
  {
      today = days.SATURDAY;
      Debug.Log("FetchReplayDataRepPacket:today =" + today);
      StartCoroutine(this.FetchVsDataResultPacket(today));

  }

  private void OnClickbuttonSunday(IUIObject obj)
  {
      today = days.SUNDAY;
      Debug.Log("FetchReplayDataRepPacket:today =" + today);
      StartCoroutine(this.FetchVsDataResultPacket(today));

  }




    //いわゆるリプレイコルーチン
  private IEnumerator FetchVsDataResultPacket(days today) {
    // The parameter today shadows the field. All buttons are re-enabled and the list cleared
    // before the request goes out, so the old day's rows vanish while waiting.
    setDayToggleInit();

    _NetTask.FetchVsDataResultReqPacket request = new _NetTask.FetchVsDataResultReqPacket();

        request.mUserID = GameContext.instance.mUserData.mUserID;
        request.mDay    = (uint)today;
        Debug.Log("request.mPage" + request.mDay);

        // This is a local task, separate from task_, so a day fetch never makes fetchReplayData
        // report busy.
        _NetTask.TaskBase testTask = new _NetTask.TaskBase( request );

    // Polls once per frame. Setting testTask to null after the reply is handled lets the body
    // below run only once.
    while( null != testTask ) {
      testTask.Proc();
      _NetTask.TaskBase.TASK_STAT stat = testTask.GetStat();
      if ( stat != _NetTask.TaskBase.TASK_STAT.STAT_DONE ) {
        yield return null;
        continue;
      }
      _NetTask.FetchVsDataResultRepPacket repPacket = testTask.GetResult() as _NetTask.FetchVsDataResultRepPacket;
      Debug.Log( "FetchVsDataResultRepPacket mServerResult: " + repPacket.mServerResult.reply_code );

      int cnt = 0;
            foreach ( _NetTask.DMatchBlock block in repPacket.mBlock ) {
            Debug.Log( "DMatchBlock[" + cnt + "].mBlockType=" + block.mBlockType
                                      + ":mDMatchBlockID="+ block.mDMatchBlockID
                                      + ":mEntryPerHorse=" + block.mEntryPerHorse
                                      );
        ++cnt;
      }
            // list counts new deck IDs within this fetch and indexes baseTexture. It restarts at 0
            // on each fetch, while DMatchDeckIDList keeps the entries from earlier fetches.
            int a = 0;
            int list = 0; //リストのパフォーマンス落ち防止
            foreach ( _NetTask.VsDataResult data in repPacket.mVsDataResult ) {
                Debug.Log( "VsDataResult[" + a + "].mRaceDataID=" + data.mRaceDataID
                                           + ":mHorsePower=" + data.mHorsePower
                                           + ":mHorseName=" + data.mHorseName
                                           + ":mAddPoint=" + data.mAddPoint
                                           + ":mRank=" + data.mRank
                                           + ":mDMatchDeckID=" + data.mDMatchDeckID
                                           + ":mRaceInformation.mDMatchProgramID=" + data.mRaceInformation.mDMatchProgramID
                                           );
                a++;

                // For example, results with decks 12, 40, 12 give 12 → Base1 and 40 → Base2, and
                // the second 12 is skipped. A later fetch that adds deck 77 starts list at 0
                // again, so 77 also gets Base1.
                if (!DMatchDeckIDList.ContainsKey(data.mDMatchDeckID))
                {
                    DMatchDeckIDList.Add(data.mDMatchDeckID, baseTexture[list]);
                    list++;
                }
            }
            
      testTask.Term();
            testTask = null;

            // The chosen day is greyed out only after the reply arrives.
            setDayToggle(today);
         
      

            // A day with no results skips setHistory, leaving the list that setDayToggleInit
            // cleared.
            if( repPacket.mVsDataResultLen != 0)
            {
                setHistory(repPacket.mVsDataResult);
            }
      
      yield return null;
    }
  }




  /// <summary>
  /// Enables all seven day buttons and clears the scroll list.
  /// </summary>
  private void setDayToggleInit()
  {
      bool bl = true;
      ObjectUtil.enableButton(bl, buttonMonday_);
      ObjectUtil.enableButton(bl, buttonTuesday_);
      ObjectUtil.enableButton(bl, buttonWednesday_);
      ObjectUtil.enableButton(bl, buttonThursday_);
      ObjectUtil.enableButton(bl, buttonFriday_);
      ObjectUtil.enableButton(bl, buttonSaturday_);
      ObjectUtil.enableButton(bl, buttonSunday_);
      scroll_.ClearList( true ); 
  }

  /// <summary>
  /// Greys out only the given day's button through enableButton3. NONE matches no case and changes
  /// nothing.
  /// </summary>
  private void setDayToggle(Scene_VsData.days today)
  {
      bool bl = false;

      switch (today)
      {
          case days.MONDAY:
              ObjectUtil.enableButton3(bl, buttonMonday_);
              break;
          case days.TUESDAY:
              ObjectUtil.enableButton3(bl, buttonTuesday_);
              break;
          case days.WEDNESDAY:
              ObjectUtil.enableButton3(bl, buttonWednesday_);
              break;
          case days.THURSDAY:
              ObjectUtil.enableButton3(bl, buttonThursday_);
              break;
          case days.FRIDAY:
              ObjectUtil.enableButton3(bl, buttonFriday_);
              break;
          case days.SATURDAY:
              ObjectUtil.enableButton3(bl, buttonSaturday_);
              break;
          case days.SUNDAY:
              ObjectUtil.enableButton3(bl, buttonSunday_);
              break;
      }

  }






  /// <summary>
  /// Fills the list with eleven rows (i from 0 through 10), each populated by
  /// VsHistoryEntry.DEBUGset, then resizes the slider.
  /// </summary>
  private void DEBUGsetHistory() {
    CustomSlider  slider = scroll_.GetComponent<CustomSlider>();

    scroll_.ClearList( true );
    gameObjectCache_.push( scroll_ );

    for ( int i=0; i<=10; ++i ) {
        GameObject   entry = gameObjectCache_.pop();
      entry.GetComponent<VsHistoryEntry>().DEBUGset();
      scroll_.AddItem( entry );
    }

    slider.setSliderSize();
  }
  


  /// <summary>
  /// Hands scroll_ to the cache's push, then pops one row per result and resizes the slider to fit.
  /// For example, 5 results of which 2 have mRaceDataID 0 yield 3 rows.
  /// </summary>
  private void setHistory( _NetTask.VsDataResult[] results) {

    CustomSlider  slider = scroll_.GetComponent<CustomSlider>();

    
    int           userID   = user_id_;

    
    gameObjectCache_.push( scroll_ );
    
    
    for ( int i=0; i<results.Length; ++i ) {
      // miniDMatchingIDがない要素はブロックの数合わせなので、割り当て省略する
      if ( results[i].mRaceDataID == 0 ) continue;
      GameObject   obj = gameObjectCache_.pop();
      obj.GetComponent<VsHistoryEntry>().set( userID, results[i], this );
      scroll_.AddItem( obj );
    }

    // スクロールリストを再設定
    slider.setSliderSize();


  }



  /// <summary>
  /// Any button index of 0 or more closes the dialog; a negative index leaves it open.
  /// </summary>
  private void onClickReplayWhileCreating(GameObject dialog, int buttonNo) {
      if ( 0 <= buttonNo ) {
          Destroy( dialog );
      }
  }
  
  /// <summary>
  /// Playbgm
  ///
  /// ここにBGM流す処理入れる
  /// </summary>
  public void playBGM()
  {
      // Only one player exists at a time; a call while bgm_ is set does nothing.
      if (null == bgm_)
      {
          GameObject obj = Instantiate(bgmPrefab_) as GameObject;

          // The player is parented under this object so it sits in the scene's hierarchy.
          obj.transform.parent = this.transform;
          bgm_ = obj.GetComponent<AudioFadeEffect>();

          bgm_.play();
      }
  }

  /// <summary>
  /// StopBGM
  /// </summary>
  public void stopBGM()
  {
      if (null != bgm_)
      {
          // Clearing the reference after stopOverScene lets a later playBGM create a fresh player.
          bgm_.stopOverScene();
          bgm_ = null;
      }
  }

}
