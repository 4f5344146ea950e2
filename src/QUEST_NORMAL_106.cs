/*
 * Subclass that takes the player through creating and naming a foal. It checks for a free stable
 * slot and for a horse named "-", requests a new horse from the server, and plays a birth scene
 * with the farm hidden. After five seconds it captures a screenshot and opens a naming dialog that
 * shows it. After naming, the foal's ID and name are stored for later quest text, and a follow-up
 * QUEST_NORMAL_106_2 object is created if none exists. foalHorse_ carries the horse between these
 * steps, and task_ holds the pending request.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker;
using _NetTask;
using PlayMakerCustom;


public class QUEST_NORMAL_106 : QUEST_NORMAL
{
  public GameObject nameDialogPrefab_;
  public GameObject birthScenePrefab_;

  /// <summary>
  /// Set by NameCheck_Update or Create_Update, and read by Birth_Enter, Name_Enter and
  /// setReceiveHorse_Enter.
  /// </summary>
  private HorseData foalHorse_;
  private GameObject birthScene_;
  private float count_;
  private Texture2D foalTexture_;
  private GameObject farmMain_;

  private void Awake()
  {
    birthScene_ = null;
    foalTexture_ = null;
    farmMain_ = null;
    questAwake();
  }



  private void Start()
  {
    questStart();
  }

  private void OnDestroy()
  {
    questDestroy();

    if (task_ != null)
    {
      task_.Term();
      task_ = null;
    }
  }

  public void StableCheck_Update()
  {
	UserData userData = GameContext.instance.mUserData;

    int numStable = 0;

    // Counts facilities of type BUILD_EXTRA_FAC. For example, three such facilities and two horses
    // give "ok", while two and two give "cancel".
    foreach (FacilityData facilityData in userData.mFacilities)
    {
      if (facilityData.mType == (ushort)OBJECT_TYPE.BUILD_EXTRA_FAC)
        ++numStable;
    }

    int horseCountMax = numStable;
    int horseCurrent = userData.mHorseData.Length;
    if (horseCountMax > horseCurrent)
    {
      send("ok");
    }
    else
    {
      send("cancel");
    }
  }

  public void NameCheck_Update()
  {
    var evt = "ok";

    var huds = GameContext.instance.mUserData.mHorseData;
    var num = huds.Length;
    for(var i = 0; num > i; ++i)
    {
      var huh = huds[i];
      // The first horse named "-" becomes foalHorse_ and "not_yet" is sent; if no horse matches,
      // foalHorse_ is left unchanged.
      if(huh.mName == "-")
      {
        evt = "not_yet";
        foalHorse_ = GameContext.instance.mUserData.mHorseData[i];
        break;
      }
    }

    send(evt);
  }

  public void Create_Enter()
  {
    CreateHorseReqPacket req = new CreateHorseReqPacket();
    req.mSireID = 101;
    req.mDamID = 103;
    req.mUserID = GameContext.instance.mUserData.mUserID;
    req.mItems[0] = 3003;
    task_ = new TaskBase(req);
  }

  public void Create_Update()
  {
    task_.Proc();
    TaskBase.TASK_STAT stat = task_.GetStat();
    if (stat != TaskBase.TASK_STAT.STAT_DONE)
      return;
    print("Done!");
    CreateHorseRepPacket rep = (CreateHorseRepPacket)task_.GetResult();

    if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
    {
      // The created horse is kept as foalHorse_ for the birth and naming steps.
      foalHorse_ = rep.mHorseData;
      CreateHorseReqPacket req = (CreateHorseReqPacket)task_.GetRequest();
      DataSyncHelper her = new DataSyncHelper(GameContext.instance.mUserData);
      her.Update(req, rep);
      send(ActionBase.Event.ok);
    }
    else
    {
      send(ActionBase.Event.error);
    }
  }

  public void Connect_Exit()
  {
    if(task_ != null)
    {
      task_.Term();
      task_ = null;
    }
  }

  public void Birth_Enter()
  {
    count_ = 0;
    birthScene_ = Instantiate(birthScenePrefab_) as GameObject;

    HiHorseTexAcce hihorseTexture = birthScene_.GetComponentInChildren<HiHorseTexAcce>();
    if (null != hihorseTexture)
    {
        hihorseTexture.setHorseColor(0,0,0);
    }

    FoalTexAcce foalTexture = birthScene_.GetComponentInChildren<FoalTexAcce>();
    if (null != foalTexture)
    {
        // The foal's fur and face marking indices come from foalHorse_, so it must be set before
        // this state is entered.
        foalTexture.m_skinIndex = foalHorse_.mFurColor;
        foalTexture.m_facemarkIndex = foalHorse_.mFaceMarking;
    }

    StartCoroutine(cullingOff());
  }

  IEnumerator cullingOff()
  {
    // Waits one frame before hiding the farm; a cullingMask of 0 makes FarmCamera render no
    // layers.
    yield return 0;
    var cameraObj = GameObject.Find("FarmCamera");
    if (null != cameraObj)
    {
      cameraObj.GetComponent<Camera>().cullingMask = 0;
    }

    farmMain_ = GameObject.Find("/Farm/Main");
    if (null != farmMain_)
    {
      farmMain_.SetActive(false);
    }
    GameContext.instance.mGUICamera.gameObject.SetActive(false);
  }

  public void Birth_Update()
  {
    count_ += Time.deltaTime;
    if (count_ >= 5.0f)
    {
      // float.MinValue keeps count_ far below 5, so later frames cannot start takeSS again.
      count_ = float.MinValue;
      StartCoroutine(takeSS());
    }
  }

  IEnumerator takeSS()
  {
    // Waiting for WaitForEndOfFrame means the screenshot is taken after the frame has been
    // rendered.
    yield return new WaitForEndOfFrame();
    foalTexture_ = BreedingNameEntry.takeSS();

    yield return 0;

    send(ActionBase.Event.ok);
  }

  public void Name_Enter()
  {
    GameContext.instance.mGUICamera.gameObject.SetActive(true);
    UIManager.instance.ReplaceCamera(0, GameContext.instance.mGUICamera);

    ObjectUtil.destroyGameObject(ref birthScene_);
    var nameDialog = Instantiate(nameDialogPrefab_) as GameObject;
    Vector3 dialogPos = nameDialog.transform.position;
    dialogPos.z -= 2.0f;
    nameDialog.transform.position = dialogPos;

    // 名前付けダイアログ表示
    var nameEntry = nameDialog.GetComponent<BreedingNameEntry>();
	nameEntry.@set(foalHorse_);
    nameEntry.clickDelegate_ = Name_Click;
    nameEntry.setImage(foalTexture_);
    nameDialog.transform.parent = transform;

    // ok is sent at once, and Name_Click sends a second ok when the dialog is clicked.
    send(ActionBase.Event.ok);
  }

  public void Name_Click(BreedingNameEntry nameEntry)
  {
    // Clearing the delegate stops further clicks from sending more events.
    nameEntry.clickDelegate_ = null;
    var cameraObj = GameObject.Find("FarmCamera");
    if (null != cameraObj)
    {
      cameraObj.GetComponent<Camera>().cullingMask = 47;
    }

    // farmMain_ is non-null only if cullingOff found it, so the farm is reactivated only in that
    // case.
    if (null != farmMain_)
    {
      farmMain_.SetActive(true);
    }
    send(ActionBase.Event.ok);
  }

  public void NameConnect_Enter()
  {
  }

  public void setReceiveHorse_Enter()
  {
    // Records the foal's ID as the received horse; questStart_306 in QUEST_NORMAL reads a
    // received-horse ID through getReceiveHorse and matches it to a horse name.
    QuestMng.instance.setReceiveHorse(foalHorse_.mUniqueID);
	GameContext.instance.sendMessage(GameContext.MessageID.HorseID, foalHorse_.mUniqueID);

    CommonDialog.CommonDialogDB com = GameContext.instance.mCommonDialogDB;
    com.setString(CommonDialog.ParamID.QuestValue03, foalHorse_.mName);
  }
  public void setReceiveHorse_Update()
  {
    send(ActionBase.Event.ok);
  }

  public void EnterGrow_Enter()
  {
    GameStatic.setPrefBool(GameStatic.PrefKey.QuestMenu, true);

    GameObject questObj_ = null;
    // Reuses an existing QUEST_NORMAL_106_2 if find returns one; otherwise it loads the prefab
    // from resources, instantiates it and keeps it across scene loads.
    questObj_ = QUEST_NORMAL_106_2.find();
    if(null == questObj_)
    {
      Object obj = AssetBundleManager.ResourcesLoad("Quest/QUEST_NORMAL_106_2");
      if (null != obj)
      {
        questObj_ = Instantiate(obj) as GameObject;
        DontDestroyOnLoad(questObj_);  
        questObj_.name = "QUEST_NORMAL_106_2";
      }
    }
  }

  public void EnterGrow_Update()
  {
    send(ActionBase.Event.ok);
  }
}
