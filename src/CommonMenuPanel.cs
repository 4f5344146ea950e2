/*
 * Pop-up common menu that, each time it is enabled, refreshes which buttons are visible or greyed
 * out from the user data and scales itself in with a spring animation. Only after that animation
 * does it attach click handlers and click sounds to its buttons. set must be called first to
 * supply the Scene_CommonMenu parent, because many handlers call back into it through setMoveIn or
 * startMapUnitReplace. Most buttons route through onClickMenuButton, which dispatches on the
 * clicked button, starts a scene change, web view or parent action, and then hides the panel. A
 * lottery button fetches ticket numbers from the server in a coroutine and fills a scroll list
 * with them.
 */
using UnityEngine;
using System.Collections;
using _NetTask;

public class CommonMenuPanel : MonoBehaviour
{
	/// <summary>
	/// Length in seconds of the scale-in animation run by updateAnim.
	/// </summary>
	private const float AnimTime = 0.3f;
	private const float InvAnimTime = 1.0f / AnimTime;

	public UIButton buttonDepo_;
	public UIButton buttonFarm_;
	public UIButton buttonMove_;
	public UIButton buttonOption_;
	public UIButton buttonTutorial_;
	public UIButton buttonDataCenter_;
	public UIButton buttonBox_;
	public UIButton buttonInvite_;
	public UIButton buttonWeb_;
    public UIButton buttonEventWeb_;
    public UIButton buttonMixHorse_;
    public UIButton buttonRanking_;
    public UIButton buttonCampaign_;
    public UIButton buttonWebPanel_;
    public UIButton buttonNOAH_;
    /// <summary>
    /// Marker object shown by resetPresentBoxFlag whenever the user's present box count is nonzero.
    /// </summary>
    public GameObject hasPresentBoxFlag_;
    public UIButton buttonCommunication_;
    public UIButton buttonMiniGame_;
		
	/// <summary>
	/// Reset with InitPending once the open animation has finished.
	/// </summary>
	public PendingObjectPanel pending;
	/// <summary>
	/// Click catcher for the area around the menu; clicking it closes the menu through onClickMask.
	/// </summary>
	public UIButton clickMask_;
	
	/// <summary>
	/// Set only through set; the handlers dereference it, so set has to run before any button is
	/// clicked.
	/// </summary>
	private Scene_CommonMenu parent_;
    /// <summary>
    /// True when the user owns a facility of type 122. It is recomputed in every OnEnable and
    /// decides both whether the ranking button opens the Ranking scene or a warning dialog and
    /// which click sound it plays.
    /// </summary>
    private bool is_unlock_memorial_ = false;
    public UIButton buttonLottery_;
    public UIButton lotteryCloseBtn_;
    /// <summary>
    /// Background of the lottery number list; shown once numbers arrive and hidden again by the
    /// close button.
    /// </summary>
    public GameObject bgLottery_;

    public UIScrollList lotteryScroll;
    public GameObject lotteryPrefab;
	/// <summary>
	/// Stores the parent and hides the Noah offer button when NoahUnity.Noah.Instance is not
	/// connecting or has no offer flag. updateAnim runs the same check at its end and can show the
	/// button again.
	/// </summary>
	public void set(Scene_CommonMenu parent)
	{
		parent_ = parent;

        if (!NoahUnity.Noah.Instance.IsConnecting() || !NoahUnity.Noah.Instance.GetOfferFlag())
        {
            buttonNOAH_.gameObject.SetActive(false);
        }
	}
	
	private void OnEnable()
	{
		_NetTask.UserData userData = GameContext.instance.mUserData;
        // The invite button is hidden on every enable, before any other setup runs.
        buttonInvite_.gameObject.SetActive(false);

        is_unlock_memorial_ = false;
        // Stops at the first facility of type 122; an empty facility list leaves ranking locked.
        foreach (FacilityData facility in userData.mFacilities)
        {
            if (facility.mType == 122)
            {
                is_unlock_memorial_ = true;
                break;
            }
        }		
		ObjectUtil.enableButton(is_unlock_memorial_, buttonRanking_);
        // Set after enableButton so that the ranking button still takes clicks while locked;
        // onClickMenuButton then shows the WarnDisableRanking dialog instead of changing scene.
        buttonRanking_.controlIsEnabled = true;

        resetPresentBoxFlag();
        
        checkCommunication();
                 
		// Handler and sound setup happens at the end of this coroutine, after the scale-in.
		StartCoroutine(updateAnim());
	}
	
	/// <summary>
	/// Each frame applies a uniform scale from EZAnimation.spring over AnimTime seconds. The scale
	/// then snaps to exactly one, because the last sampled time is at or below AnimTime and may not
	/// yield the final value.
	/// </summary>
	private IEnumerator updateAnim()
	{
		float count = 0;
		Vector3 scale = Vector3.zero;
		while(count <= AnimTime) {
			float s = EZAnimation.spring(count, 0.2f, 0.8f, AnimTime);
			scale.x = scale.y = scale.z = s;
			transform.localScale = scale;
			yield return 0;
			count += Time.deltaTime;
		}
		transform.localScale = Vector3.one;
		
		buttonDepo_.SetValueChangedDelegate(onClickMenuButton);
		buttonFarm_.SetValueChangedDelegate(onClickMenuButton);
		buttonMove_.SetValueChangedDelegate(onClickMenuButton);
		buttonOption_.SetValueChangedDelegate(onClickMenuButton);
		buttonTutorial_.SetValueChangedDelegate(onClickMenuButton);
		buttonDataCenter_.SetValueChangedDelegate(onClickMenuButton);
		buttonWeb_.SetValueChangedDelegate(onClickMenuButton);
        // The help panel button uses its own handler, which stores help preferences before opening
        // the web view.
        buttonWebPanel_.SetValueChangedDelegate(onClickHelpWebPanel);
        buttonEventWeb_.SetValueChangedDelegate(onClickMenuButton);
        buttonCommunication_.SetValueChangedDelegate(onClickMenuButton);
        buttonMixHorse_.SetValueChangedDelegate(onClickMenuMixHorse);
        buttonNOAH_.SetValueChangedDelegate(onClickMenuButton);
		pending.InitPending();
		
        // Once the training tutorial has ended, the box button opens the Box scene with the normal
        // sound. Before that it shows the ErrorPresentBox dialog and plays homeSE.
        bool boxUseable = QuestMng.instance.isTrainingTutorailEnd();
        if (boxUseable)
        {
            buttonBox_.SetValueChangedDelegate(onClickMenuButton);
        }
        else
        {
            buttonBox_.SetValueChangedDelegate(onClickPresentBox);
        }

        buttonMiniGame_.SetValueChangedDelegate(onClickMenuButton);

        GameContext context = GameContext.instance;
        buttonRanking_.SetValueChangedDelegate(onClickMenuButton);
		if(this.buttonInvite_.gameObject.activeSelf) buttonInvite_.SetValueChangedDelegate(onClickMenuButton);
		
		clickMask_.SetValueChangedDelegate(onClickMask);

        // Scans the inventory for object type 18 with a positive count. Any such entry reveals the
        // lottery button and wires both it and the list's close button. Entries of type 0 or count
        // 0 are skipped.
        ObjectData[] itemss = GameContext.instance.mUserData.mInventories;
        foreach (ObjectData item in itemss)
        {
            if (item.mObjectType == 0)
                continue;

            if (item.mNum == 0)
                continue;

            if (item.mObjectType == 18 && item.mNum > 0)
            {
                buttonLottery_.gameObject.SetActive(true);
                buttonLottery_.SetValueChangedDelegate(OnClickLotteryButton);
                lotteryCloseBtn_.SetValueChangedDelegate(OnClickCloseLotteryButton);
            }else if (item.mObjectType == 18 && item.mNum == 0)
            {
                buttonLottery_.gameObject.SetActive(false);
            }
            
        }

		{
			// systemSE is the default click sound. homeSE is used only for the box button before
			// the tutorial ends and for the ranking button while it is locked.
			AudioDB audio = context.mAudioDB;
			AudioSource systemSE = audio.get(AudioDB.Category.System, (int)AudioDB.System.window_open_a);
            AudioSource homeSE = audio.get(AudioDB.Category.System, (int)AudioDB.System.kettei_huka);
			buttonDepo_.soundOnClick = systemSE;
			buttonFarm_.soundOnClick = systemSE;
			buttonMove_.soundOnClick = systemSE;
			buttonInvite_.soundOnClick = systemSE;
			buttonOption_.soundOnClick = systemSE;
			buttonTutorial_.soundOnClick = systemSE;
			buttonDataCenter_.soundOnClick = systemSE;
            buttonBox_.soundOnClick = boxUseable ? systemSE : homeSE;
			buttonWeb_.soundOnClick = systemSE;
            buttonWebPanel_.soundOnClick = systemSE;
			buttonEventWeb_.soundOnClick = systemSE;
            buttonCommunication_.soundOnClick = systemSE;
            buttonMiniGame_.soundOnClick = systemSE;
            buttonNOAH_.soundOnClick = systemSE;
            buttonRanking_.soundOnClick = is_unlock_memorial_ ? systemSE : homeSE;
		}

        // Repeats the check from set on each enable, so the offer button follows the current
        // connection and offer state.
        if (!NoahUnity.Noah.Instance.IsConnecting() || !NoahUnity.Noah.Instance.GetOfferFlag())
        {
            buttonNOAH_.gameObject.SetActive(false);
        }
        else
        {
            buttonNOAH_.gameObject.SetActive(true);
        }
	}

    /// <summary>
    /// Hides the list background and empties the scroll list when it holds any items, so the next
    /// fetch does not add rows to old ones.
    /// </summary>
    private void OnClickCloseLotteryButton(IUIObject obj)
    {
        bgLottery_.SetActive(false);
        if (lotteryScroll.Count > 0)
            lotteryScroll.ClearList(true);
    }

    private void OnClickLotteryButton(IUIObject obj)
    {
        StartCoroutine(getLotteryNumber());
    }

    /// <summary>
    /// Sends a GetLoterieIDReqPacket for the current user and calls Proc once per frame until the
    /// task reports STAT_DONE. It then instantiates one lotteryPrefab per returned ID, with the ID
    /// as its text, and adds each one to lotteryScroll. Finally it shows bgLottery_ and terminates
    /// the task; clearing the task reference ends the loop.
    /// </summary>
    IEnumerator getLotteryNumber()
    {
        TaskBase.TASK_STAT getLotteryNumberResultTastStat;
        GetLoterieIDReqPacket request = new GetLoterieIDReqPacket();
        request.mUserID = GameContext.instance.mUserData.mUserID;
        TaskBase getLotteryNumberTask = new TaskBase(request);
        while (getLotteryNumberTask != null)
        {
            getLotteryNumberTask.Proc();
            getLotteryNumberResultTastStat = getLotteryNumberTask.GetStat();

            if (getLotteryNumberResultTastStat != TaskBase.TASK_STAT.STAT_DONE)
            {
                yield return null;
                continue;
            }


            GetLoterieIDRepPacket result = getLotteryNumberTask.GetResult() as GetLoterieIDRepPacket;
            Debug.Log("GetLoterieIDRepPacket mServerResult: " + result.mServerResult.reply_code);

            // Sized by mLoterieIDLen. CopyTo copies every element of mLoterieID, so the reply
            // array may not be longer than that count.
            LoterieID[] loterieIdList = new LoterieID[result.mLoterieIDLen];
            result.mLoterieID.CopyTo(loterieIdList, 0);
            for(int i=0;i<loterieIdList.Length; i++)
            {
                LoterieID loterieId = loterieIdList[i];

                Debug.Log("no=" + loterieId.mLoterieID);

                GameObject lotteryPrefabInst = (GameObject)Instantiate(lotteryPrefab);
                lotteryPrefabInst.GetComponent<LotteryPrefab>().setText(loterieId.mLoterieID.ToString());

                lotteryScroll.AddItem(lotteryPrefabInst);
            }

            bgLottery_.SetActive(true);
            getLotteryNumberTask.Term();
            getLotteryNumberTask = null;
        }
        yield return null;
    }

    private void onClickMenuMixHorse(IUIObject obj)
    {
        GameContext.instance.ChangeScene(GameContext.Scene.MixHorseSelect);
    }

	/// <summary>
	/// Dispatches by comparing the clicked button's reference against each field. Actions that keep
	/// this scene (additive item scene, web views, external URL, Noah offer) call
	/// parent_.setMoveIn; plain scene changes do not. The panel then hides itself, except on the
	/// locked ranking path, which returns early and leaves the panel open behind the warning
	/// dialog.
	/// </summary>
	private void onClickMenuButton(IUIObject obj)
	{
		UIButton button = obj as UIButton;
		if(null == button) {
			return;
		}
		if(button == buttonDepo_) {
			// The item scene is loaded additively on top of the current scene rather than
			// replacing it.
			GameContext.loadSceneAdditive(GameContext.Scene.Item);
			parent_.setMoveIn();
		}else if(button == buttonFarm_) {
			GameContext.instance.ChangeScene(GameContext.Scene.Farm);
		}else if(button == buttonMove_) {
			parent_.startMapUnitReplace();
		}else if(button == buttonOption_) {
			GameContext.instance.ChangeScene(GameContext.Scene.Profile);
		}else if(button == buttonTutorial_) {
			// The tutorial room and the data center go through changeScene, which uses a temporary
			// MapUnitCommunicationScript instead of ChangeScene.
			changeScene(GameContext.Scene.TutorialRoom);
		}else if(button == buttonDataCenter_) {
			changeScene(GameContext.Scene.DataCenter);
		}else if(button == buttonBox_) {
            GameContext.instance.ChangeScene(GameContext.Scene.Box);
        }
		else if(button == buttonInvite_)
        {
			GameContext.instance.ChangeScene(GameContext.Scene.Invite);
        }else if(button == buttonWeb_) {
			WebView.openWebView(GameStatic.instance.WISTopURL, true);
			parent_.setMoveIn();
		}else if(button == buttonEventWeb_) {
            GameContext.openEventWeb();
			parent_.setMoveIn();
		}else if(button == buttonRanking_) {
			if(is_unlock_memorial_)
				GameContext.instance.ChangeScene(GameContext.Scene.Ranking);
			else
            {
                CommonDialog.CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;
                commonDialogDB.createDialog(CommonDialog.ID.WarnDisableRanking, onClickDialog);
                return;
            }
        }else if(button == buttonCommunication_){
            parent_.setMoveIn();
            string url = GameContext.instance.mUserData.mNetKeibaURL;
            Application.OpenURL(url);
		}else if(button == buttonMiniGame_){
			GameContext.instance.ChangeScene(GameContext.Scene.MiniGame);
		}else if(button == buttonNOAH_){
            Debug.Log("Button");
            string user_id = GameContext.instance.mUserData.mUserID.ToString();
            NoahUnity.Noah.Instance.Offer(user_id, NoahUnity.Noah.Orientation.NONE, null);
            parent_.setMoveIn();

        }
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Creates a new GameObject named mapUnit carrying a MapUnitCommunicationScript and asks it to
	/// switch to the scene with the flag true. This method keeps no reference to that object.
	/// </summary>
	private void changeScene(GameContext.Scene scene)
	{
		GameObject g = new GameObject("mapUnit");
		MapUnitCommunicationScript com = g.AddComponent<MapUnitCommunicationScript>();
		com.chengeScene(scene, true);
	}
	
	/// <summary>
	/// Closing through the mask also returns control to the parent through setMoveIn.
	/// </summary>
	private void onClickMask(IUIObject obj)
	{
		parent_.setMoveIn();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Destroys the dialog for any button number of zero or more; negative numbers leave it open.
	/// </summary>
	private void onClickDialog(GameObject dialog, int buttoNo)
    {
		if (0 <= buttoNo) {
			ObjectUtil.destroyGameObject(ref dialog);
		}
	}
    /// <summary>
    /// Shows the present marker when mPresentBoxNum is nonzero and tints the box button white after
    /// the training tutorial, black before it. Before the tutorial it also rebinds the button to
    /// onClickPresentBox. After the tutorial the binding is left alone, and the Box handler comes
    /// from updateAnim.
    /// </summary>
    public void resetPresentBoxFlag()
    {
        hasPresentBoxFlag_.SetActive(GameContext.instance.mUserData.mPresentBoxNum != 0);
        bool isTutorialEnd = QuestMng.instance.isTrainingTutorailEnd();
        buttonBox_.SetColor(isTutorialEnd ? Color.white : Color.black);
        if (!isTutorialEnd)
        {
            buttonBox_.SetValueChangedDelegate(onClickPresentBox);
        }
    }

    /// <summary>
    /// Hides the communication button when mNetKeibaURL is empty or null, or when the main tutorial
    /// has not ended. This method never shows the button again.
    /// </summary>
    private void checkCommunication()
    {
        if (GameContext.instance.mUserData.mNetKeibaURL == "" || GameContext.instance.mUserData.mNetKeibaURL == null)
        {
            buttonCommunication_.gameObject.SetActive(false);
            return;
        }

        if (!QuestMng.instance.isTutorailEnd())
        {
            buttonCommunication_.gameObject.SetActive(false);
            return;
        }
    }

    private void onClickPresentBox(IUIObject obj)
    {
        CommonDialog.CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;
        commonDialogDB.createDialog(CommonDialog.ID.ErrorPresentBox, onClickDialog);
    }

    /// <summary>
    /// Closes the menu and opens the help web view. HelpNeedOpen works as a one-shot flag: when it
    /// is set, it is cleared. Otherwise the owner rank derived from the user's EXP is passed to
    /// setNeedOpenLevel.
    /// </summary>
    private void onClickHelpWebPanel(IUIObject obj)
    {
        parent_.setMoveIn();
        gameObject.SetActive(false);

        bool needOpen = GameStatic.getPrefBool(GameStatic.PrefKey.HelpNeedOpen);
        if (needOpen)
        {
            GameStatic.setPrefBool(GameStatic.PrefKey.HelpNeedOpen, false);
        }
        else
        {
            uint rank; int next_exp, storage_exp;
            OwnerRankExpTable.GetRankNextExp(out rank, out next_exp, out storage_exp, GameContext.instance.mUserData.mGamePoint.mEXP);
            GameStatic.setNeedOpenLevel((int)rank);
        }

        WebView.openWebView(GameContext.createHelpWebURL(), true);
    }
}
