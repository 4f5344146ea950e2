/*
 * Lets the player pick a facility of the sell-land category, confirm it on a sliding panel and
 * send a remove-facility request to the server. Each MODE value has public _Init, _Proc and _Term
 * methods, and Update drives the current mode through m_st_mode.Proc once per frame, after easing
 * the panel and reading the map cursor position. The flow runs cancel-wipe-in, select, wipe-out,
 * wipe-in, confirm and send, then success, error or cancel, whose Term methods set isEnd. Update
 * then restores the common menu and map cursor and destroys this object.
 */
using UnityEngine;

public class MapFieldBuyScript : MonoBehaviour
{
  private int mCount;

  public bool isEnd;
  
  /// <summary>
  /// Holds the facility ID under the cursor, or a negative value when nothing is hit; it is reused
  /// as the request's facility ID.
  /// </summary>
  private int mCollisionHitIndex = -1;
  
  private Int2 mPos;
  private GameObject mBuyObj;
  private FacilityUI mFacilityUI;
  
  public _NetTask.TaskBase task;
  public GameObject mssPrefab;
  
  private bool mIsButtonOk = false;
  private bool mIsDecide = false;
  
  private GameObject mUnitPanelPrefab;
  public GameObject mPanelOkButton;
  public GameObject mPanelCancelButton;
  
  private bool mIsCollisionHit = false;
  
  private enum MODE
  {
    MODE_WAIT = 0,
    MODE_SELECT_MAP_ID,
    MODE_WIPE_OUT,
    MODE_WIPE_IN,
    MODE_FIELD_BUY,
    MODE_CANCEL_WIPE_OUT,
    MODE_CANCEL_WIPE_IN,
    MODE_SEND_PACKET,
    MODE_SUCCESS,
    MODE_CANCEL,
    MODE_ERR,
  }
  
  private Util.Mode<MapFieldBuyScript, MODE> m_st_mode;
  private MapManagerScript mMapManagerScript;

  public textImport2SpriteTextList SelectPanelTextstring;
  public textImport2SpriteTextList PanelTextstring;
  
  /// <summary>
  /// mPanelPos is eased toward mPanelTgtPos every frame; 360 is the target when the panel slides
  /// away and 285 when it slides in.
  /// </summary>
  private Vector3 mPanelPos;
  private Vector3 mPanelTgtPos;
  
  private Scene_CommonMenu commonMenu_;
  private float mWipeCount = 0f;
  
  private MainMenuCamera mCameraScript;
  
  // Use this for initialization
  void Awake()
  {
    m_st_mode = new Util.Mode<MapFieldBuyScript, MODE>(this);
    // Starts in cancel-wipe-in, so the panel slides in with the selection text and no OK button
    // before selection begins.
    m_st_mode.Set(MODE.MODE_CANCEL_WIPE_IN);
    mCount = 0;
    mMapManagerScript = GameObject.Find("MapManagerPrefab").GetComponent<MapManagerScript>();
    
    mUnitPanelPrefab = GameObject.Find("MoveFacilityUIPrefab");
    
    mPanelPos = mUnitPanelPrefab.transform.position;
    mPanelPos.y = 360f;
    mPanelTgtPos = mPanelPos;
    mPanelTgtPos.y = 285f;
    mUnitPanelPrefab.transform.position = mPanelPos;
    
    mapPosRefresh();
  }

  private float countDown;

  GameObject dialog_;

  void Start()
  {
    mUnitPanelPrefab.SetActive(false);
    commonMenu_ = null;
    GameObject go = GameObject.Find("/CommonMenu");
    // The common menu is optional; when found it is moved out now and moved back in when this
    // object ends.
    if (null != go) {
      commonMenu_ = go.GetComponent<Scene_CommonMenu>();
      commonMenu_.setMoveOut();
    }
    mCameraScript = GameObject.Find ("MainCameraPrefab").GetComponent<MainMenuCamera> ();
    mMapManagerScript.touchCursorMode();
  }
  
  // Update is called once per frame
  void Update()
  {
    // Moves a quarter of the remaining distance each frame: from 360 toward 285, the first step
    // lands at 341.25.
    mPanelPos += (mPanelTgtPos - mPanelPos) * 0.25f;
    mUnitPanelPrefab.transform.position = mPanelPos;
    
    mapPosRefresh();
    
    m_st_mode.Proc();
    mCount++;
    // Teardown happens in the same Update in which isEnd is first seen.
    if(isEnd){
      if (commonMenu_ != null) {
        commonMenu_.setMoveIn();
      }
      mMapManagerScript.isCursorRestart();
      Destroy(this.gameObject);
    }
  }
  
  void mapPosRefresh()
  {
    mPos = mMapManagerScript.getMapPos();
  }

  private void OnDestroy()
  {
    // Destroys any dialog still open and terminates a pending request so that neither outlives
    // this object.
    if (dialog_) {
      Destroy(dialog_);
      dialog_ = null;
    }

    if (task != null)
    {
      task.Term();
      task = null;
    }
  }
  public void MODE_WAIT_Init()
  {
    
  }
  
  public void MODE_WAIT_Proc()
  {
    
  }
  
  public void MODE_WAIT_Term()
  {
    
  }
  
 public void MODE_SELECT_MAP_ID_Init()
  {
    SelectPanelTextstring.setupText();
    
    // Selection starts with the cursor hidden and not self-updating; Proc shows it only over a hit
    // facility.
    mMapManagerScript.isCursorDisp(false);
    mMapManagerScript.isMapCollisionUP(true);    
    mMapManagerScript.isCursorUpdate(false);
  }
  
  public void MODE_SELECT_MAP_ID_Proc()
  {
    Int2 cursorPos = new Int2(1,1);
    mMapManagerScript.setCursorScale(cursorPos);
    mCollisionHitIndex = mMapManagerScript.getCollisionHitFacID(mPos);
    mIsCollisionHit = (0 <= mCollisionHitIndex ? true : false);
    mMapManagerScript.isCursorDisp(mIsCollisionHit);
    
    if (mIsCollisionHit)
    {
      mBuyObj = mMapManagerScript.getUnitObject(mCollisionHitIndex);
      
      mFacilityUI = mBuyObj.GetComponent<FacilityUI>();
      Int2 facPos = new Int2(mFacilityUI.mFacilityData.mPosX,mFacilityUI.mFacilityData.mPosY);
      
      mMapManagerScript.updateCursor(facPos);
      mMapManagerScript.setCursorScale(new Int2(1,1));
      // This is set true only when the facility is sell-land and at least one of the four probed
      // neighbours fails isPlaceForSale; a tap proceeds only in that case.
      bool isGroundTile = false;
      {
        ObjectParam.ObjectInfo buyObjInfo;
        if (GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)mFacilityUI.mFacilityData.mType, out buyObjInfo)
            &&
            buyObjInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND)
        {
          mMapManagerScript.isCursorDisp(true);
          // Neighbours are probed at x minus panel width, x plus 1, y minus 1 and y plus panel
          // height; for a 2 by 2 facility at (5,5), that is (3,5), (6,5), (5,4) and (5,7).
          Int2 parent = new Int2(facPos.x - mFacilityUI.mPanelSize.x, facPos.y);
          if(!isPlaceForSale(parent))
          {
            isGroundTile = true;
          }
          
          Int2 left = new Int2(facPos.x+1, facPos.y);
          if(!isPlaceForSale(left))
          {
            isGroundTile = true;
          }
          
          Int2 up = new Int2(facPos.x, facPos.y-1);
          if(!isPlaceForSale(up))
          {
            isGroundTile = true;
          }
          
          Int2 right = new Int2(facPos.x, facPos.y + mFacilityUI.mPanelSize.y);
          if(!isPlaceForSale(right))
          {
            isGroundTile = true;
          }
        }
        else
        {
          mMapManagerScript.isCursorDisp(false);
        }
      }
      
      mMapManagerScript.isMapCollisionUP(true);
      
      mMapManagerScript.setCursorScale(mFacilityUI.mPanelSize);
      // A facility that is not sell-land always passes true here, since isGroundTile stays false.
      mMapManagerScript.isCursorCollisionHit(!isGroundTile);
      
      {
        POINTER_INFO.INPUT_EVENT evt = mMapManagerScript.getInputEvent();
        if (evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
          if (isGroundTile)
          {
            playSE(AudioDB.Category.System, (int)AudioDB.System.ok);
            m_st_mode.Set(MODE.MODE_WIPE_OUT);
          }
          else
          {
            playSE(AudioDB.Category.System, (int)AudioDB.System.cancel);
          }
        }
      }
      
    }
    else
    {
      mMapManagerScript.isMapCollisionUP(true);
    }
    
    // A cancel press during selection ends the whole flow through MODE_CANCEL.
    if(mIsDecide == true && mIsButtonOk == false)
    {
      playSE(AudioDB.Category.System, (int)AudioDB.System.cancel);
      m_st_mode.Set(MODE.MODE_CANCEL);
    }
  }
  
  public void MODE_SELECT_MAP_ID_Term()
  {
    // Clears the decision flags so that a press made in this mode is not acted on by the next one.
    mIsButtonOk = false;
    mIsDecide = false;
  }
  
 public void MODE_WIPE_OUT_Init()
  {
    {
      mWipeCount = 0.5f;
      mPanelTgtPos.y = 360.0f;
      FacilityUI ui = mBuyObj.GetComponent<FacilityUI>();
      Vector3 topPos = ui.getTopPosition();
      Vector3 centerPos = ui.transform.position;
      // The camera pans to the midpoint between the facility's top and its centre over the same
      // 0.5 s as the wipe.
      Vector3 camPos = (topPos + centerPos)*0.5f;
      mCameraScript.setTranslateAnimation(camPos.x,camPos.z,mWipeCount);
    }
    
    mMapManagerScript.isMapCollisionUP(true);
    
  }
  
  public void MODE_WIPE_OUT_Proc()
  {
    mWipeCount -= Time.deltaTime;
    if (0 > mWipeCount)
    {
      m_st_mode.Set(MODE.MODE_WIPE_IN);
    }
  }
  
  public void MODE_WIPE_OUT_Term()
  {
    
  }
  
 public void MODE_WIPE_IN_Init()
  {
    mWipeCount = 0.5f;
    mPanelTgtPos.y = 285.0f;

    PanelTextstring.setupText();
    
    mUnitPanelPrefab.SetActive (true);
    // Unlike the cancel wipe-in, this one shows the OK button together with the confirmation text.
    mPanelOkButton.SetActive(true);
  }
  
  public void MODE_WIPE_IN_Proc()
  {
    mWipeCount -= Time.deltaTime;
    if (0 > mWipeCount)
    {
      m_st_mode.Set(MODE.MODE_FIELD_BUY);
    }
  }
  
  public void MODE_WIPE_IN_Term()
  {
    
  }
  
 public void MODE_FIELD_BUY_Init()
  {
    
  }
  
  public void MODE_FIELD_BUY_Proc()
  {
    // Waits until isOKButton or isCANCELButton sets mIsDecide.
    if (mIsDecide == true)
    {
      if (mIsButtonOk)
      {
        playSE(AudioDB.Category.System, (int)AudioDB.System.ok);
        m_st_mode.Set(MODE.MODE_SEND_PACKET);
      }
      else
      {
        playSE(AudioDB.Category.System, (int)AudioDB.System.cancel);
        mMapManagerScript.isCursorDisp(false);
        mMapManagerScript.isMapCollisionUP(true);
        // Cancelling here returns to selection through the cancel wipes rather than ending the
        // flow.
        m_st_mode.Set(MODE.MODE_CANCEL_WIPE_OUT);
      }
    }
  }
  
  public void MODE_FIELD_BUY_Term()
  {
    mIsButtonOk = false;
    mIsDecide = false;
  }

  public void MODE_CANCEL_WIPE_OUT_Init()
  {
    mWipeCount = 0.5f;
    mPanelTgtPos.y = 360.0f;
  }
  
  public void MODE_CANCEL_WIPE_OUT_Proc()
  {
    mWipeCount -= Time.deltaTime;
    if (0 > mWipeCount)
    {
      m_st_mode.Set(MODE.MODE_CANCEL_WIPE_IN);
    }
  }
  
  public void MODE_CANCEL_WIPE_OUT_Term()
  {
    
  }

 public void MODE_CANCEL_WIPE_IN_Init()
  {
    mWipeCount = 0.5f;
    mPanelTgtPos.y = 285.0f;

    SelectPanelTextstring.setupText();
    
    mUnitPanelPrefab.SetActive (true);
    mPanelOkButton.SetActive(false);
  }
  
  public void MODE_CANCEL_WIPE_IN_Proc()
  {
    mWipeCount -= Time.deltaTime;
    if (0 > mWipeCount)
    {
      m_st_mode.Set(MODE.MODE_SELECT_MAP_ID);
    }
  }
  
  public void MODE_CANCEL_WIPE_IN_Term()
  {
    
  }

  public void MODE_SEND_PACKET_Init()
  {
    mUnitPanelPrefab.SetActive(false);
    _NetTask.RemoveFacilityReqPacket req = new _NetTask.RemoveFacilityReqPacket();
    req.mUserID = GameContext.instance.mUserData.mUserID;
    req.mFacID = (ushort)mCollisionHitIndex;
    task = new _NetTask.TaskBase(req);
  }
  
  public void MODE_SEND_PACKET_Proc()
  {
    // Polls the task each frame, calling Proc until End reports completion.
    if (task.End())
    {
      _NetTask.RemoveFacilityRepPacket rep = (_NetTask.RemoveFacilityRepPacket)task.GetResult();
      if (rep.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
      {
        _NetTask.RemoveFacilityReqPacket req = (_NetTask.RemoveFacilityReqPacket)task.GetRequest();
        _NetTask.DataSyncHelper sync = new _NetTask.DataSyncHelper(GameContext.instance.mUserData);
        // On success, the local user data is synced from the request and the reply, the facility
        // is removed through the map manager and destroyed, and quest data is refreshed.
        sync.Update(req, rep);
        
        mMapManagerScript.RemoveFacility(mBuyObj);
        Destroy(mBuyObj);
        
        QuestMng.instance.UpdateQuestData(GameContext.instance.mUserData.mQuestData);
        
        m_st_mode.Set(MODE.MODE_SUCCESS);
      }
      else
      {
        // On any other reply code, a message panel shows the server result for 4 s and the flow
        // ends through MODE_ERR.
        m_st_mode.Set(MODE.MODE_ERR);
        GameObject ssPrefab = (GameObject)Instantiate(mssPrefab);
        MssPanelScript mss = ssPrefab.GetComponent<MssPanelScript>();
        mss.setText( "ダメ:" + rep.mServerResult + "ダゾ");
        mss.setDispSec(4.0f);
      }
    }
    else
    {
      task.Proc();
    }
  }
  
  public void MODE_SEND_PACKET_Term()
  {
    // Terminating here and in OnDestroy covers both a finished request and one still pending when
    // the object is destroyed.
    if (task != null)
    {
      task.Term();
      task = null;
    }
  }
  
 public void MODE_SUCCESS_Init()
  {
    // Holds for 1.25 s while the dialog shows and a sound plays; the flow ends in
    // MODE_SUCCESS_Term.
    countDown = 1.25f;
      
    CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
    string text = db.getText(CommonDialog.ID.FieldBuy);
    dialog_ = CommonDialog.createInstance(null, text, -10);
      
    playSE(AudioDB.Category.Train, 1);
  }
  
  public void MODE_SUCCESS_Proc()
  {
    countDown -= Time.deltaTime;
    if (0 > countDown)
    {
      m_st_mode.Set(MODE.MODE_WAIT);
    }
  }
  
  public void MODE_SUCCESS_Term()
  {
    // Hides the panel and raises isEnd, which Update acts on.
    mUnitPanelPrefab.SetActive (false);
    isEnd = true;
  }
  
 public void MODE_ERR_Init()
  {
  }
  
  public void MODE_ERR_Proc()
  {
    // Leaves at once; the message panel stays up on its own 4 s display time.
    m_st_mode.Set(MODE.MODE_WAIT);
  }
  
  public void MODE_ERR_Term()
  {
    isEnd = true;
  }

 public void MODE_CANCEL_Init()
  {
    // A 2 s hold with the cancel dialog before the flow ends.
    countDown = 2.0f;
    
    CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
    string text = db.getText(CommonDialog.ID.FieldBuyCancel);
    dialog_ = CommonDialog.createInstance(null, text, -10);
  }
  
  public void MODE_CANCEL_Proc()
  {
    countDown -= Time.deltaTime;
    if (0 > countDown)
    {
      m_st_mode.Set(MODE.MODE_WAIT);
    }
  }
  
  public void MODE_CANCEL_Term()
  {
    isEnd = true;
  }
  
  /// <summary>
  /// Returns true when the cell holds a facility whose type lies between 127 and 134 inclusive, or
  /// when isPositionOut reports the cell; an empty in-range cell returns false.
  /// </summary>
  private bool isPlaceForSale(Int2 index)
  {
    bool ret = false;
    
    GameObject hit = mMapManagerScript.getCollisionHitObj(index, -1);
    if (hit)
    {
      FacilityUI ui = hit.GetComponent<FacilityUI>();
      
      if (127 <= ui.mFacilityData.mType && ui.mFacilityData.mType <= 134)
       {
          ret = true;
       }
    }
    bool poss = mMapManagerScript.isPositionOut(index);
    if (poss)
    {
      ret = true;
    }
    
    return ret;
  }
  
  /// <summary>
  /// Records a decision: mIsDecide marks that one was made and mIsButtonOk holds which, for the
  /// current mode's Proc to read.
  /// </summary>
  public void isOKButton()
  {
    mIsDecide = true;
    mIsButtonOk = true;
  }
  
  public void isCANCELButton()
  {
    mIsDecide = true;
    mIsButtonOk = false;
  }
  
  private void playSE(AudioDB.Category category, int id)
  {
    GameContext.instance.mAudioDB.get(category, id).Play();
  }
}
