/*
 * Drives the main-menu entry as a chain of states over MODE. Update calls mode_.Proc every frame,
 * mode_.Set moves to the next state, and each MODE_<state>_Init/_Proc pair starts one server
 * request in task_, polls it, applies the reply through DataSyncHelper and picks the next state.
 * The chain resends saved race and horse-communication packets, loads cards, bonuses, flags, match
 * data, messages and quests, builds facilities during MODE_LOAD, shows reward, mission and event
 * dialogs, and ends in MODE_MAIN. The static bootOnce_ selects the longer first-entry path and is
 * cleared in MODE_MAIN_Init. Alongside the chain, Update runs a timer that offers a rewarded video
 * to refill AP, coordinated through the Adfurikun callbacks, a set of flags and server coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Expects the scene to hold a MapManagerPrefab object carrying MapManagerScript and an
/// AdfurikunMovieRewardUtility object, and expects the prefab fields to be assigned in the
/// inspector.
/// </summary>
public class Scene_MainMenu : MonoBehaviour {
	/// <summary>
	/// Looks up the AudioAmbientEx component on ambientEX_ on every read rather than caching it.
	/// </summary>
	public AudioAmbientEx Ambient {
		get{
			return(ambientEX_.GetComponent<AudioAmbientEx>());
		}
	}
    public GameObject ambientEX_;

	/// <summary>
	/// Makes the next entry take the first-boot path again: MODE_INIT skips the reload check, and
	/// later states fetch pending objects and kakuhen info and show login stamps and the friend
	/// summary.
	/// </summary>
	public static void OnReboot() {
		bootOnce_ = true;
	}
	/// <summary>
	/// Counts PREPARE_SUCCESS callbacks since the last retry. Only the first one sets is_PrepareSuccess, so repeated
	/// ready reports from the SDK do not restart the play sequence.
	/// </summary>
	int count_adfurikun = 0;
	/// <summary>
	/// is_PrepareSuccess through is_AdClose mirror the ad SDK callbacks. They are reset together
	/// after a finished play or a failed play.
	/// </summary>
	bool is_PrepareSuccess = false;
	bool is_StartPlaying = false;
	bool is_FinishedPlaying = false;
	bool is_FailedPlaying = false;
	bool is_AdClose = false;
	/// <summary>
	/// Starts true, so Update makes no offer until MODE_HEART_FETCH_Init clears it. It turns true
	/// again as soon as an offer is made, which also lets Adofurikun_prof run.
	/// </summary>
	bool is_ATVideoCheck = true;
	/// <summary>
	/// _retry marks that the ready wait timed out and the retry dialog is up. _onoff marks that the
	/// first offer dialog is open. _dialog marks any ad dialog on screen, so Adofurikun_prof does
	/// not stack another one.
	/// </summary>
	bool is_ATVideoCheck_retry = false;
	bool is_ATVideoCheck_onoff = false;
	/// <summary>
	/// Master gate for offers. It goes false for the rest of the scene after a decline, a failed
	/// play or a failed server check. Awake starts it false when the stored atmovetime is less than
	/// 600 seconds old.
	/// </summary>
	bool is_ATVideoCheck_absolute = true;
	/// <summary>
	/// Stays true until MODE_MAIN_Init finds the training tutorial done and no club tutorial
	/// starting.
	/// </summary>
	bool is_ATVideoCheck_tutorial = true;
	bool is_ATVideoCheck_dialog = false;
	/// <summary>
	/// While true, Update does not run Adofurikun_prof. Choosing to watch in the offer dialog or
	/// the retry dialog clears it.
	/// </summary>
	bool is_ATVideoCheck_movebefore = true;
	/// <summary>
	/// True when the player's mAP is nonzero. Offers are only made when AP is zero.
	/// </summary>
	bool bAt_present = false;
	_NetTask.UserData userData_;
	/// <summary>
	/// Set when the server's check reply has mVideoeventResult equal to "ari". Its only effect is a
	/// check box added to the offer dialog.
	/// </summary>
	bool is_Fee_Count = false;
	/// <summary>
	/// Holds the answer of the last ATPresentCheck, delivered through its callback. ATVideoCheck
	/// consumes a true answer and resets it to false, so each answer produces at most one offer.
	/// </summary>
	bool? resultAt = false;
	/// <summary>
	/// Seconds between ad checks in Update. It starts at 3 and is raised to 600 after a decline or
	/// failure, so the next check waits ten minutes.
	/// </summary>
	public float timeOut = 3f;
	GameStatic mGameStx;
	GameContext mGameCtx;
	const int FACILITY_NUM = 16;
	/// <summary>
	/// State machine over MODE, created in Awake. Every state's Init and Proc run through it.
	/// </summary>
	Util.Mode<Scene_MainMenu, MODE> mode_;
	/// <summary>
	/// The one dialog or sheet that the states keep open. createSheet and the click handlers
	/// destroy it before the next one is made.
	/// </summary>
	GameObject dialog_;
	string data;

	/// <summary>
	/// True only while the entry chain has reached MODE_MAIN.
	/// </summary>
	public bool isStateMain()
	{
		return mode_.Get() == MODE.MODE_MAIN;
	}

	/// <summary>
	/// Tests bit flagNo of a flag array packed 32 bits per int, low bit first, which is the same
	/// layout BitArray uses when built from int[]. Example: flagNo 355 gives n = 11 and shift = 3,
	/// so bit 3 of flags[11] is read. A flagNo past the end of the array throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static bool checkFlags(int[] flags,uint flagNo)
	{
		uint n = flagNo / 32;
		int shift = (int)(flagNo - ( n * 32 ));
		return ((flags[n] & (1 << shift)) != 0);
	}

	/// <summary>
	/// Ends whatever request task_ still holds if the scene is unloaded partway through the chain.
	/// </summary>
	void OnDestroy()
	{
		ObjectUtil.destroyTask(ref task_);
	}

	/// <summary>
	/// Restores the ad back-off from prefs, starts the state machine in MODE_INIT, binds the camera
	/// to GameContext and builds the masks that cover the scene while it loads. It also drops the
	/// two cached daily mission entries and their five rewards, so the mission states refetch them.
	/// atmovetime holds a DateTime.ToBinary value: if it lies less than 600 seconds in the past, or
	/// at most one second ahead, offers stay off for this entry.
	/// </summary>
	void Awake()
	{
		string movetime = GameStatic.getPrefString(GameStatic.PrefKey.atmovetime);
		if (movetime != string.Empty)
		{
			DateTime saved = DateTime.FromBinary(Convert.ToInt64(movetime));
			TimeSpan t = DateTime.Now - saved;
			if (t.TotalSeconds < 600 && t.TotalSeconds > -1) {
				is_ATVideoCheck_absolute = false;
			}
		}
		mode_ = new Util.Mode<Scene_MainMenu, MODE>(this);
		mode_.Set(MODE.MODE_INIT);
		mGameCtx = GameContext.instance;
		mGameCtx.setMainCamera(mainCamera_);
		mGameStx = GameStatic.instance;
		mGameCtx.CurrentHorse = null;
		Scene_InfoFriend.resetVisitingDataDictionary();

		// Both masks stay up through loading. MODE_MAIN_Init either hands them to the club
		// tutorial or destroys them.
		mask_ = ObjectUtil.createMask2D();
		mask_.transform.parent = transform;
		mask_.transform.localPosition = new Vector3(0, 0, -18.0f);

		mask3D_ = ObjectUtil.createMask3D();
		mask3D_.transform.parent = transform;
		mask3D_.transform.localPosition = new Vector3(0, 10.0f, 0);
		GameContext.unloadAssets();
		adstate = AD_STATE.NONE;
		for (int i = 0; i < 2; i++)
		{
			if (GameContext.instance.mMissionInfo[i] != null)
			{
				for (int j = 0; j < 5; j++)
				{
					GameContext.instance.mMissionInfo[i].mReward[j] = null;
				}
				GameContext.instance.mMissionInfo[i] = null;
			}
		}
	}

	GameObject mask_;
	GameObject mask3D_;
	bool adfuriinit = false;
	/// <summary>
	/// Last playback event reported by MovieRewardCallback. Adofurikun_prof consumes FAILED and
	/// SUCCESS and puts the value back to NONE.
	/// </summary>
	enum AD_STATE
	{
		NONE = 0,
		START = 1,
		PLAING = 2,
		END = 3,
		FAILED = 4,
		SUCCESS = 5
	}
	AD_STATE adstate;
	GameObject adfuriGO;
	AdfurikunMovieRewardUtility adfuriRU;
	/// <summary>
	/// Button handler for every ad dialog; each call increments AtVideoCheck_count. Button 1
	/// restarts the ready wait on the retry dialog, starts it on the first offer, and otherwise
	/// claims and plays at once. Any other nonnegative button declines: offers stop for the scene,
	/// and the stored time keeps a restart within 600 seconds quiet. The check box is read on every
	/// call, including calls with a negative button number.
	/// </summary>
	void OnClickATMessage(GameObject obj, int buttonNo)
	{
		AtVideoCheck_count++;
		if (buttonNo >= 0)
		{
			is_ATVideoCheck_dialog = false;
			if (buttonNo == 1)
			{
				// Setting adfuritimeTrigger back to 0 makes Adofurikun_prof count the ready wait
				// again from the start.
				if (is_ATVideoCheck_retry)
				{
					adfuritimeTrigger = 0.0f;
					count_adfurikun = 0;
					is_ATVideoCheck_retry = false;
					is_ATVideoCheck_movebefore = false;
					UnityEngine.Object.Destroy(obj);
					UnityEngine.Object.Destroy(obj);
					ret = CommonDialog.createInstance("広告", "\n\n" + "動画を取得しています。" + "\n\n" + " ", Entry_out, -26.0f, 0, 0, 400.0f, 270.0f, false);
					// Adofurikun_init only does work while adfuriinit is false. This call runs on
					// even counts, and always when the SDK was disposed or not found earlier.
					if (!adfuriinit || (!is_PrepareSuccess && AtVideoCheck_count % 2 == 0))
					{
						Adofurikun_init();
					}
				}
				else if (is_ATVideoCheck_onoff)
				{
					// Clearing is_ATVideoCheck_movebefore hands control to Adofurikun_prof on the
					// next Update. It waits for PREPARE_SUCCESS and then schedules playback.
					is_ATVideoCheck_onoff = false;
					is_ATVideoCheck_movebefore = false;
					UnityEngine.Object.Destroy(obj);
					ret = CommonDialog.createInstance("広告", "\n\n" + "動画を取得しています。" + "\n\n" + " ", Entry_out, -26.0f, 0, 0, 400.0f, 270.0f, false);
				}
				else
				{
					// The atmovecid/atmoveserial pair records a pending ad reward. ATVideoPresent
					// and MODE_PRESENT_FETCH_Init read it back and clearATvideoID deletes it, so a
					// reward left unclaimed when the app quits is claimed on a later entry.
					GameStatic.setPrefString(GameStatic.PrefKey.atmovecid, "Present_at");
					GameStatic.setPrefString(GameStatic.PrefKey.atmoveserial, "no_use");
					GameStatic.savePrefs();
					StartCoroutine(ATVideoSee());
					UnityEngine.Object.Destroy(obj);
					ret = CommonDialog.createInstance("広告", "\n\n" + "準備中です。" + "\n\n" + " ", Entry_out, -26.0f, 0, 0, 500.0f, 370.0f, false);
					// AdfuriMoveReward closes the notice and starts playback 2.5 seconds later.
					Invoke("AdfuriMoveReward", 2.5f);
				}
			}
			else
			{
				is_ATVideoCheck_dialog = false;
				// Decline path: the offer gate closes for this scene, and the stored time makes
				// Awake keep offers off for the next 600 seconds.
				is_ATVideoCheck_absolute = false;
				timeOut = 600;
				DateTime now = DateTime.Now;
				GameStatic.setPrefString(GameStatic.PrefKey.atmovetime, now.ToBinary().ToString());
				GameStatic.savePrefs();
				UnityEngine.Object.Destroy(obj);
			}
		}
        // m_common_dialog_obj is the last dialog made by Update or Adofurikun_prof. Its checkBox
        // child exists only when is_Fee_Count added one, and state 1 calls
        // GameStatic.setATVideoCheck(false).
        Transform checkBox = m_common_dialog_obj.transform.FindChild("checkBox");
        if( null != checkBox && checkBox.GetComponent<UIStateToggleBtn>().StateNum == 1 )
        GameStatic.setATVideoCheck(false);
	}
        
	/// <summary>
	/// Button handler for the notice dialogs kept in ret. It does nothing, because code closes
	/// those notices itself.
	/// </summary>
	void Entry_out( GameObject dialog, int buttonNo ){
	}
	GameObject ret;
	/// <summary>
	/// Called through Invoke. It destroys the notice and starts playback, whose progress then comes
	/// back through MovieRewardCallback.
	/// </summary>
	void AdfuriMoveReward()
	{
		UnityEngine.Object.Destroy(ret);
		adfuriRU.playMovieReward ();
	}

	/// <summary>
	/// Closes the Noah banner, sets the ambient light, logs the entry and finds the
	/// MapManagerScript that BuildFacilities needs from MODE_LOAD on. m_grow_center_used is read
	/// from achievement flag 244 only while it is still false. Start also registers notifications
	/// when needed and hides the event notice until StartEventOverAllNotice activates it.
	/// </summary>
	void Start()
	{
		NoahUnity.Noah.Instance.CloseBanner();
		RenderSettings.ambientLight = new Color(0.4f, 0.4f, 0.4f, 1.0f);
		LogObject.addEnterLog(LogObject.LogPrefKey.LogTrainCenter);
		mMapManagerScript = GameObject.Find("MapManagerPrefab").GetComponent<MapManagerScript>();
		if (!mGameCtx.m_grow_center_used)
		{
			BitArray achieveflags = new BitArray(mGameCtx.mUserData.mPlayData.mAchievementFlag);
			AchievementParam achieveParam = mGameCtx.mAchievementParam;
			mGameCtx.m_grow_center_used = achieveflags.Get(244);
		}
		if (Notification.needRegistration() != 0) {
			NotificationRegister.create ();
		}
		eventOverAllNotice_.SetActive(false);
	}

    /// <summary>
    /// Counts clicks on ad dialogs. Its parity is one condition for a retry to run Adofurikun_init again.
    /// </summary>
    private int AtVideoCheck_count = 0;
	/// <summary>
	/// Advances the state machine, then every timeOut seconds checks whether to offer a video. An
	/// offer needs is_ATVideoCheck false, is_ATVideoCheck_absolute true and
	/// is_ATVideoCheck_tutorial false. With timeOut at 3, the check runs about every three seconds
	/// once MODE_MAIN has cleared the tutorial gate. After a decline it runs every 600 seconds, but
	/// the closed gate keeps it silent.
	/// </summary>
	void Update()
	{
		mode_.Proc();
		timeElapsed += Time.deltaTime;

		if (timeElapsed >= timeOut)
		{
			timeElapsed = 0;
			if (!is_ATVideoCheck && is_ATVideoCheck_absolute && !is_ATVideoCheck_tutorial)
			{
				// A true answer sets is_ATVideoCheck again. That blocks further offers and, once
				// the player picks watch, lets Adofurikun_prof run each frame.
				is_ATVideoCheck = ATVideoCheck ();
				if (is_ATVideoCheck)
				{
					resultAt = false;
					Adofurikun_init();
					is_ATVideoCheck_onoff = true;
					is_ATVideoCheck_dialog = true;
					// is_Fee_Count only decides whether the offer dialog gets the check box that
					// OnClickATMessage reads.
					if (is_Fee_Count)
					{
						CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
						m_common_dialog_obj = dialogDB.createDialog(CommonDialog.ID.AtRecovery, OnClickATMessage, true, -22.0f);
						m_common_dialog_obj.GetComponent<CommonDialog>().addCheckBox("checkBox", 70f);
					}else{
						CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
						m_common_dialog_obj = dialogDB.createDialog(CommonDialog.ID.AtRecovery, OnClickATMessage, true, -22.0f);
					}
				}
			}
		}
		// Runs only after the player chose to watch from the offer or retry dialog, which clears
		// is_ATVideoCheck_movebefore, and only when the SDK object was found.
		if (is_ATVideoCheck && adfuriGO != null && !is_ATVideoCheck_movebefore)
		{
			Adofurikun_prof ();
		}
	}



	/// <summary>
	/// Last ad dialog built from a dialog DB entry. OnClickATMessage looks up its check box.
	/// </summary>
	GameObject m_common_dialog_obj;
	/// <summary>
	/// Finds the AdfurikunMovieRewardUtility scene object once, starts the SDK and registers this
	/// object as the target of its callbacks, which arrive in MovieRewardCallback. If the object is
	/// missing, adfuriinit stays false and a later call tries again. adfuriGO also stays null,
	/// which keeps Adofurikun_prof from running.
	/// </summary>
	void Adofurikun_init()
	{
		UnityEngine.Debug.Log ("test2111111");
		if (!adfuriinit) 
		{
			adfuriGO = GameObject.Find ("AdfurikunMovieRewardUtility");
			if( adfuriGO != null ){
				adfuriRU = adfuriGO.GetComponent<AdfurikunMovieRewardUtility> ();
				adfuriRU.initializeMovieReward ();
				adfuriRU.setMovieRewardSrcObject (gameObject);
				adfuriinit = true;
			}
		}
	}
		public float adfuritimeOut;
		/// <summary>
		/// Seconds spent waiting for the ad to be ready. Below 3 it always counts. Between 5 and 10
		/// without readiness it raises the retry dialog. 15 parks it past both windows once
		/// playback has been scheduled.
		/// </summary>
		private float adfuritimeTrigger;
		/// <summary>
		/// Runs every frame once the player chose to watch. It first settles playback results: a
		/// failure runs ATVideoPresent and ATVideoFailed(true) and closes offers for 600 seconds,
		/// and a finished, closed play runs ATVideoPresent. It then times the ready wait. At 60
		/// frames per second the trigger passes 5 after about 300 frames, and without
		/// PREPARE_SUCCESS by then the retry dialog opens. Readiness is acted on no earlier than 3
		/// seconds in, and playback follows 3.5 seconds later.
		/// </summary>
		void Adofurikun_prof()
		{
			if (adstate == AD_STATE.FAILED)
			{
				// adstate goes back to NONE first, so the failure is handled once rather than
				// every frame.
				adstate = AD_STATE.NONE;
				base.StartCoroutine (ATVideoPresent());
				is_PrepareSuccess = false;
				is_StartPlaying = false;
				is_FinishedPlaying = false;
				is_FailedPlaying = false;
				is_AdClose = false;
				// Closing the gate and storing the current time in atmovetime keeps offers away
				// for 600 seconds, both here and after re-entry.
				is_ATVideoCheck_absolute = false;
				timeOut = 600;
				DateTime now = DateTime.Now;
				GameStatic.setPrefString( GameStatic.PrefKey.atmovetime, now.ToBinary().ToString() );
				GameStatic.savePrefs();
				base.StartCoroutine (ATVideoFailed(true));
			}
			if (adstate == AD_STATE.SUCCESS)
			{
				adstate = AD_STATE.NONE;
			}
			// Needs both FINISHED and CLOSE to have arrived. Their order does not matter, because
			// each callback only sets its own flag.
			if (is_FinishedPlaying && is_AdClose)
			{
				is_PrepareSuccess = false;
				is_StartPlaying = false;
				is_FinishedPlaying = false;
				is_FailedPlaying = false;
				is_AdClose = false;
				is_ATVideoCheck_absolute = false;
				base.StartCoroutine (ATVideoPresent());
			}
			// The window opens after 5 seconds without readiness. It is left only when a retry
			// click resets the trigger to 0 or when the trigger is parked at 15.
			if (adfuritimeTrigger > 5f && adfuritimeTrigger < 10.0f)
			{
				is_PrepareSuccess = false;
				if (adstate == AD_STATE.FAILED)
				{
					UnityEngine.Debug.Log ("AD_STATE.FAILED");
					return;
				}
				else if (is_ATVideoCheck_retry)
				{
					return;
				}
				UnityEngine.Debug.Log ("失敗");
				// is_ATVideoCheck_retry makes this block run once per timeout. It also tells
				// OnClickATMessage that the retry dialog is the one being clicked.
				is_ATVideoCheck_retry = true;
				if (is_ATVideoCheck_dialog)
				{
					return;
				}
				base.StartCoroutine (ATVideoFailed(false));
				// ret holds the fetching notice, which is closed before the retry dialog replaces
				// it.
				if (ret)
				{
					UnityEngine.Object.Destroy (ret);
				}
				//動画を取得できませんでした
				CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
				is_ATVideoCheck_dialog = true;
				m_common_dialog_obj = dialogDB.createDialog(CommonDialog.ID.AtRecovery_nil, OnClickATMessage, true, -22.0f);
			}
			else if ((!is_PrepareSuccess && !is_ATVideoCheck_dialog) || adfuritimeTrigger < 3.0f)
			{
				// Counting continues while no dialog is up and the ad is not ready, and always
				// during the first 3 seconds.
				adfuritimeTrigger += Time.deltaTime;
				UnityEngine.Debug.Log ("test::::" + adfuritimeTrigger);
			}
			else if (is_PrepareSuccess)
			{
				if (adfuritimeTrigger < 3.0f)
				{
					return;
				}
				else if (is_ATVideoCheck_dialog)
				{
					return;
				}
				// The wait ends here: the dialog flag blocks a second schedule, and 15 moves the
				// trigger past every branch above.
				is_ATVideoCheck_dialog = true;
				adfuritimeTrigger = 15.0f;
				is_PrepareSuccess = false;
				GameStatic.setPrefString(GameStatic.PrefKey.atmovecid, "Present_at");
				GameStatic.setPrefString(GameStatic.PrefKey.atmoveserial, "no_use");
				GameStatic.savePrefs();
				// ATVideoSee sends the 's' event request before playback begins 3.5 seconds later
				// through AdfuriMoveReward.
				StartCoroutine(ATVideoSee());
				if (ret)
				{
					UnityEngine.Object.Destroy(ret);
				}
				ret = CommonDialog.createInstance("広告", "\n\n" + "動画を取得しました。" + "\n" + "準備中です。" + "\n\n" + " ", Entry_out, -26.0f, 0, 0, 500.0f, 370.0f, false);
				Invoke("AdfuriMoveReward", 3.5f);
			}
		}

	/// <summary>
	/// Receives the SDK status as an ArrayList of status, reward name and reward amount, and only
	/// records it in flags and adstate. Adofurikun_prof acts on them over the following frames. The
	/// granted reward comes from the server through ATVideoPresent, not from these values.
	/// </summary>
	void MovieRewardCallback(ArrayList vars)
	{
		AdfurikunMovieRewardUtility.ADF_MovieStatus status = (AdfurikunMovieRewardUtility.ADF_MovieStatus)vars[0] ;
		string reward_name = (string)vars[1] ;
		string reward_amount = (string)vars[2] ;
		switch(status){
		case 0:
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARE_SUCCESS:
			if (count_adfurikun == 0)
			{
				is_PrepareSuccess = true;
			}
			count_adfurikun++;
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.START:
			adstate = AD_STATE.START;
			is_StartPlaying = true;
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.FINISHED:
			is_FinishedPlaying = true;
			adstate = AD_STATE.END;
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.FAILED:
			adstate = AD_STATE.FAILED;
			is_FailedPlaying = true;
			break;
		// CLOSE maps to AD_STATE.SUCCESS, which Adofurikun_prof just resets. Claiming the reward
		// needs is_FinishedPlaying and is_AdClose together.
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.CLOSE:
			adstate = AD_STATE.SUCCESS;
			is_AdClose = true;
			break;
		default :
			return ;
		}
	}


	/// <summary>
	/// Plays at once and marks adstate PLAING when the SDK was set up and reports a prepared ad.
	/// Otherwise it returns false without playing.
	/// </summary>
	bool startAdfuri(){
		if (!adfuriinit)
		{
			return false;
		}
		if (adfuriRU.isPreparedMovieReward ())
		{
			adfuriRU.playMovieReward ();
			adstate = AD_STATE.PLAING;
			return true;
		} else{
			return false;
		}
	}

	/// <summary>
	/// Static, so the reload schedule survives scene reloads. MODE_INIT_Init compares UTC now with
	/// nextReloadTime_ to decide whether user data is renewed.
	/// </summary>
	static DateTime nextReloadTime_ = DOCMTimeUtil.UTCNow();
	static DateTime nextReloadVsDataTime_ = DOCMTimeUtil.UTCNow();
	/// <summary>
	/// Stores the next reload moment computed by DOCMTimeUtil. It is called on boot and after a
	/// successful renew.
	/// </summary>
	public static void setNextReloadTime()
	{
		nextReloadTime_ = DOCMTimeUtil.UTCNextReloadTime();
	}

	/// <summary>
	/// Writes the shared VsDataParam.nextReloadVsDataTimeOnce, which MODE_VSDATA_INFO_Init compares
	/// with UTC now.
	/// </summary>
	public static void setNextReloadVsDataTime()
	{
		VsDataParam.nextReloadVsDataTimeOnce = DOCMTimeUtil.UTCNextVsDataReloadTime();
	}

	/// <summary>
	/// Decides whether to offer a video now. An offer needs zero mAP, the atmove pref off, and a
	/// true answer from ATPresentCheck. At zero AP with no answer yet, the check is started. Its
	/// callback fills resultAt, possibly before StartCoroutine returns, and a true answer becomes
	/// an offer and is reset, so each answer is used once.
	/// </summary>
	private bool ATVideoCheck()
	{
		bAt_present = false;
		userData_ = GameContext.instance.mUserData;
		ulong size = userData_.mGamePoint.mAP;
		bAt_present = (size != 0L);
		if (GameStatic.getPrefBool(GameStatic.PrefKey.atmove))
		{
			// A true atmove pref makes this return false, so no offer is made.
			return !GameStatic.getPrefBool(GameStatic.PrefKey.atmove);
		}
		if (!bAt_present && resultAt == false)
		{
			StartCoroutine(ATPresentCheck((r) => resultAt = r));
		}

		if (!bAt_present && resultAt.Value)
		{
			resultAt = false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sends the 's' video event with the fixed campaign code and serial, uppercased like the other
	/// requests, and stores the request in the shared task_. The reply is read but not applied to
	/// user data.
	/// </summary>
	IEnumerator ATVideoSee()
	{
		string id = "Present_at";
		string serial = "no_use";
		_NetTask.ReceiveAtvideoReqPacket packet = new _NetTask.ReceiveAtvideoReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		packet.mPassword = serial.ToUpper();
		packet.mCampaignCode = id.ToUpper();
		packet.mVideoeventCheck = "s";
		task_ = new _NetTask.TaskBase(packet);
		task_.Proc();
		_NetTask.ReceiveAtvideoRepPacket result = null;
		bool loop = true;
		do
		{
			task_.Proc();
			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				loop = false;
				result = (_NetTask.ReceiveAtvideoRepPacket)task_.GetResult();
				loop = false;
			}
			else if (stat == _NetTask.TaskBase.TASK_STAT.STAT_ERROR)
			{
				loop = false;
			}
			if (loop)
			{
				yield return 0;
			}
		}
		while (loop);
		if (result == null)
		{
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// Sends the 'e' video event with the same code and serial. Once the reply is received, it
	/// disposes adfuriRU.
	/// </summary>
	IEnumerator ATVideoFailed(bool atvideofailed_status_is = true)
	{
		string id = "Present_at";
		string serial = "no_use";
		if (!atvideofailed_status_is)
		{
			id = "Present_at";
			serial = "no_use";
		}
		_NetTask.ReceiveAtvideoReqPacket packet = new _NetTask.ReceiveAtvideoReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		packet.mPassword = serial.ToUpper();
		packet.mCampaignCode = id.ToUpper();
		packet.mVideoeventCheck = "e";
		task_ = new _NetTask.TaskBase(packet);
		_NetTask.ReceiveAtvideoRepPacket result = null;
		bool loop = true;
		do
		{
			task_.Proc();
			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				loop = false;
				adfuriRU.dispose();
				adfuriinit = false;
				result = (_NetTask.ReceiveAtvideoRepPacket)task_.GetResult();
				loop = false;
			}
			else if (stat == _NetTask.TaskBase.TASK_STAT.STAT_ERROR)
			{
				loop = false;
			}
			if (loop)
			{
				yield return 0;
			}
		}
		while (loop);
		if (result == null)
		{
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// Claims the pending ad reward saved in the atmovecid/atmoveserial prefs with the 'p' event.
	/// On success AP is set to its maximum, and rewardItem_ and rewardMsg_ are filled for
	/// MODE_PRESENT_GETINIT to show. The reply is then synced and the pending pair is cleared. A
	/// bad password or an already-claimed reward moves to MODE_PRESENT_ERROR, a resend code changes
	/// nothing, and any other code moves to MODE_HEART_FETCH.
	/// </summary>
	IEnumerator ATVideoPresent()
	{
		string id = GameStatic.getPrefString(GameStatic.PrefKey.atmovecid);
		string serial = GameStatic.getPrefString(GameStatic.PrefKey.atmoveserial);
		// An empty pair means nothing is pending, so clearATvideoID removes both keys and frees
		// the ad resources.
		if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(serial))
		{
			clearATvideoID();
			yield break;
		}
		_NetTask.ReceiveAtvideoReqPacket packet = new _NetTask.ReceiveAtvideoReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		packet.mPassword = serial.ToUpper();
		packet.mCampaignCode = id.ToUpper();
		packet.mVideoeventCheck = "p";
		task_ = new _NetTask.TaskBase(packet);
		_NetTask.ReceiveAtvideoRepPacket result = null;
		bool loop = true;
		do
		{
			task_.Proc();
			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			switch (stat) {
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					result = (_NetTask.ReceiveAtvideoRepPacket)task_.GetResult();
					_NetTask.UserData userData = GameContext.instance.mUserData;
					if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						// The refill is written straight into the local mGamePoint before the
						// reply is synced.
						userData.mGamePoint.mAP = userData.mGamePoint.mAPMax;
						rewardItem_ = result.mReward;
						rewardMsg_ = result.mMessage;
						_NetTask.ReceiveAtvideoReqPacket request = task_.GetRequest() as _NetTask.ReceiveAtvideoReqPacket;
						_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(mGameCtx.mUserData);
						helper.Update(request, result);
						mode_.Set(MODE.MODE_PRESENT_GETINIT);
						clearATvideoID();
					}
					else
					{
						CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
						if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_SEND_ALREADY)
						{
							yield return 0;
						}
						else
						{
							if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_WRONG_CODE)
							{
								mode_.Set(MODE.MODE_PRESENT_ERROR);
								yield return 0;
							}
							else
							{
								if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_ALREADY_RECEIVED)
								{
									mode_.Set(MODE.MODE_PRESENT_ERROR);
									yield return 0;
								}
								else
								{
									mode_.Set(MODE.MODE_HEART_FETCH);
									yield return 0;
								}
							}
						}
					}
				}
				loop = false;
				continue;
			// A transport error ends the loop with nothing applied and no state change.
			case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
				break;
			default:
				continue;
			}
			loop = false;
		}
		while (loop);
		if (result == null)
		{
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// Asks the server with the 'c' event whether a video reward is available and reports the
	/// answer through callback, which ATVideoCheck binds to resultAt. On success it stores the
	/// reward and message, syncs user data, and sets is_Fee_Count when mVideoeventResult is "ari".
	/// Any failure closes offers for the scene and sets timeOut to 600. Unlisted codes and
	/// transport errors also set MODE_HEART_FETCH, which runs the chain from there to MODE_MAIN
	/// again.
	/// </summary>
	IEnumerator ATPresentCheck(Action<bool> callback)
	{
		string id = "Present_at";
		string serial = "no_use";
		if (Application.platform == RuntimePlatform.Android)
		{
			serial = "no_use";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			serial = "no_use";
		}
		else
		{
			serial = "no_use";
		}
		if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(serial))
		{
			mode_.Set(MODE.MODE_HEART_FETCH);
			yield return 0;
		}
		_NetTask.ReceiveAtvideoReqPacket packet = new _NetTask.ReceiveAtvideoReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		packet.mPassword = serial.ToUpper();
		packet.mCampaignCode = id.ToUpper();
		packet.mVideoeventCheck = "c";
		task_ = new _NetTask.TaskBase(packet);
		packet.mUserID = mGameCtx.mUserData.mUserID;
		packet.mPassword = serial.ToUpper();
		packet.mCampaignCode = id.ToUpper();
		task_ = new _NetTask.TaskBase(packet);
		_NetTask.ReceiveAtvideoRepPacket result = null;
		bool loop = true;
		do
		{
			task_.Proc();
			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			switch (stat) {
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					result = (_NetTask.ReceiveAtvideoRepPacket)task_.GetResult();
					if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						callback(true);
						rewardItem_ = result.mReward;
						rewardMsg_ = result.mMessage;
						_NetTask.ReceiveAtvideoReqPacket request = task_.GetRequest() as _NetTask.ReceiveAtvideoReqPacket;
						_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(mGameCtx.mUserData);
						helper.Update(request, result);
						if (result.mVideoeventResult == "ari")
						{
							is_Fee_Count = true;
						}
					}
					else
					{
						is_ATVideoCheck_absolute = false;
						timeOut = 600;
						CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
						if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_SEND_ALREADY)
						{
							callback(false);
							yield return 0;
						}
						else
						{
							if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_WRONG_CODE)
							{
								callback(false);
								yield return 0;
							}
							else
							{
								if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_ALREADY_RECEIVED)
								{
									callback(false);
									yield return 0;
								}
								else
								{
									callback(false);
									mode_.Set(MODE.MODE_HEART_FETCH);
									yield return 0;
								}
							}
						}
					}
				}
				loop = false;
				continue;
			case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
				result = (_NetTask.ReceiveAtvideoRepPacket)task_.GetResult();
				mode_.Set(MODE.MODE_HEART_FETCH);
				callback(false);
				break;
			default:
				continue;
			}
			loop = false;
		}
		while (loop);
		if (result == null)
		{
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// Recomputes the reload moment from the current one through DOCMTimeUtil.UTCResetReloadTime.
	/// </summary>
	public static void resetNextReloadTime()
	{
		nextReloadTime_ = DOCMTimeUtil.UTCResetReloadTime(nextReloadTime_);
	}

	/// <summary>
	/// Chooses the first network step. On boot the reload deadline is set fresh, user data is not
	/// renewed, and the chain starts by resending saved packets. Later entries renew user data once
	/// UTC now reaches nextReloadTime_, and otherwise go straight to the resend step. Club match
	/// notifications are set only on boot and on reload.
	/// </summary>
	void MODE_INIT_Init()
	{
		mGameCtx = GameContext.instance;
		if (bootOnce_ == true) {
			setNextReloadTime ();
			mode_.Set(MODE.MODE_RETRY_RACEPACKET);
			mGameCtx.setClubMatchNotification ();
		} else {
			DateTime now = DOCMTimeUtil.UTCNow ();
			if (now >= nextReloadTime_) {
				mode_.Set(MODE.MODE_RELOAD);
				mGameCtx.setClubMatchNotification ();
			} else {
				mode_.Set(MODE.MODE_RETRY_RACEPACKET);
			}
		}
	}
	/// <summary>
	/// Clears the cached club icons and requests renewed user data for this platform.
	/// </summary>
	void MODE_RELOAD_Init()
	{
		IconCaches.instance.clearClub();
		{
			_NetTask.RenewUserDataReqPacket packet = new _NetTask.RenewUserDataReqPacket();
			packet.mUserID = mGameCtx.mUserData.mUserID;
			packet.mRuntimePlatform = (_NetTask.UNITY_RUNTIME_PLATFORM)Application.platform;
			task_ = new _NetTask.TaskBase(packet);
		}
	}
	/// <summary>
	/// A successful reply is synced, the reload deadline moves forward, the passport arrays are
	/// replaced by the reply's, and passportStatic is flagged for a recheck. Whatever the result
	/// code, the next state is MODE_SPECIAL_CARD, so a reload entry skips the packet resend states.
	/// </summary>
	void MODE_RELOAD_Proc()
	{
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();

        if ( stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.RenewUserDataRepPacket result = task_.GetResult() as _NetTask.RenewUserDataRepPacket;
			Debug.Log("GetUserDataRepPacket RenewUserDataRepPacket::::::::::::::::::::00");
            if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{

                _NetTask.RenewUserDataReqPacket request = task_.GetRequest() as _NetTask.RenewUserDataReqPacket;
				int owner = DOCMParam.getOwnerClass(mGameCtx.mUserData.mPlayData);
				_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(mGameCtx.mUserData);
				helper.Update(request, result);
                setNextReloadTime();
				GameContext gameCtx = GameContext.instance;
				gameCtx.mUserData.mPassportInfo = new _NetTask.PassportInfo[result.mRenewData.mPassportInfo.Length];
				gameCtx.mUserData.mPassportItem = new _NetTask.PassportItem[result.mRenewData.mPassportItem.Length];
				gameCtx.mUserData.mPassportInfo = new _NetTask.PassportInfo[result.mRenewData.mPassportInfo.Length];
				gameCtx.mUserData.mPassportSchedule = new _NetTask.PassportSchedule[result.mRenewData.mPassportSchedule.Length];
				gameCtx.mUserData.mPassportInfo = result.mRenewData.mPassportInfo;
				gameCtx.mUserData.mPassportItem = result.mRenewData.mPassportItem;
				gameCtx.mUserData.mPassportInfo = result.mRenewData.mPassportInfo;
				gameCtx.mUserData.mPassportSchedule = result.mRenewData.mPassportSchedule;
				GameStatic.instance.passportStatic.update_check = true;
			}
			task_.Term();
			task_ = null;
			mode_.Set(MODE.MODE_SPECIAL_CARD);
		}
	}

	/// <summary>
	/// Depth at which sheets, stamps and rank-up sequences sit in front of the menu.
	/// </summary>
	const float DialogZ = -20f;

	/// <summary>
	/// Resends a race result that was saved to a file. The bytes are tried as
	/// SendRaceResultReqPacket and then as CvcRaceResultReqPacket, and the first type whose
	/// FromArray does not throw is used. The packet is sent only if mAppVersion, with its top bit
	/// masked off, is 599: 0x80000257 masks to 0x257, which is 599. Any other value deletes the
	/// file, and the throw lands in the outer catch, which moves on to MODE_RETRY_COMMPACKET like
	/// every other failure here.
	/// </summary>
	void MODE_RETRY_RACEPACKET_Init() {
		try
		{
			//レース結果要求パケットファイルが存在するか確認　
			byte[] packetData;
			
			if(RaceModeCtrl.ExistsRaceResultPacketFile(out packetData))
			{
				//逆シリアライズヲかける
				Type[] packetType = new Type[]{typeof(_NetTask.SendRaceResultReqPacket),typeof(_NetTask.CvcRaceResultReqPacket)};
				_NetTask.PacketBase setPacket = new _NetTask.PacketBase();
				foreach( Type type in packetType )
				{
					try
					{
						//パケットの生成　成功したら次へ
						_NetTask.PacketBase packet = Activator.CreateInstance(type) as _NetTask.PacketBase;
						packet.FromArray(packetData);
						setPacket = packet;
						Debug.Log("SetRaceResultPacket: "+type);
						break;
					}
					catch
					{
						Debug.Log("NotRaceResultPacket: "+type);
						continue;
					}
				}
				if( (setPacket.mAppVersion & Int32.MaxValue) != 599 )
				{
					RaceModeCtrl.DeleteRaceResultPacketFile();
					throw null;
				}
				else
				{
					task_ = new _NetTask.TaskBase( setPacket );
				}
			}		
			else
			{
				mode_.Set(MODE.MODE_RETRY_COMMPACKET);
			}
		}
		catch
		{
			mode_.Set(MODE.MODE_RETRY_COMMPACKET);
			Debug.Log("skipped race packet");
		}
	}

	/// <summary>
	/// Polls the resend until RECEIVED, then deletes the saved file whatever the outcome. The reply
	/// type decides how the reply is synced. On success it flags an event reward when mEventReward
	/// is nonzero, shows the resend notice, records the horse and leg type for quest counts and
	/// moves to MODE_RETRY_RACERESULT. On failure it goes to MODE_RETRY_COMMPACKET. Other task
	/// states are only logged.
	/// </summary>
	void MODE_RETRY_RACEPACKET_Proc() {
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		
		if( stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE ){
			
			RaceModeCtrl.DeleteRaceResultPacketFile();//packet消す	
			
            _NetTask.SERVER_RESULT result = _NetTask.SERVER_RESULT.SERVER_RESULT_NON;
			uint eventReward = 0;
			if( task_.GetResult().GetType() == typeof(_NetTask.SendRaceResultRepPacket) ) {
				_NetTask.SendRaceResultRepPacket execPacket = task_.GetResult() as _NetTask.SendRaceResultRepPacket ; 
				_NetTask.SendRaceResultReqPacket request = task_.GetRequest() as _NetTask.SendRaceResultReqPacket;
				
				result = execPacket.mServerResult.reply_code;
				eventReward = execPacket.mRaceReward.mEventReward;
				
				_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper( mGameCtx.mUserData );
				
				helper.Update(request,execPacket);
				// Bonus counts are added onto mPendingObj entries of the same object type.
				// Example: a bonus of type 16 with mNum 2 adds 2 to the entry of type 16. A type
				// with no matching entry is dropped, and type 0 is skipped.
				for (int i = 0; i < execPacket.mBonusObj.Length; i++)
				{
					if (execPacket.mBonusObj[i].mObjectType != 0)
					{
						for (int k = 0; k < GameContext.instance.mPendingObj.Length; k++)
						{
							if (GameContext.instance.mPendingObj[k].mObjectType == execPacket.mBonusObj[i].mObjectType)
							{
								GameContext.instance.mPendingObj[k].mNum += execPacket.mBonusObj[i].mNum;
							}
						}
					}
				}
			}else if( task_.GetResult().GetType() == typeof(_NetTask.CvcRaceResultRepPacket) ) {
				
				_NetTask.CvcRaceResultRepPacket execPacket = task_.GetResult() as _NetTask.CvcRaceResultRepPacket ; 
				_NetTask.CvcRaceResultReqPacket request = task_.GetRequest() as _NetTask.CvcRaceResultReqPacket;
				
				result = execPacket.mServerResult.reply_code;
				eventReward = execPacket.mRaceReward.mEventReward;
				
				_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper( mGameCtx.mUserData );
				
				helper.Update(request,execPacket);
			}


			if( result == _NetTask.SERVER_RESULT.SERVER_RESULT_OK ) 
			{
				if (eventReward != 0) 
				{
					mGameCtx.setGetEventRewardFlag(true);
				}
					
				CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
				
				// count_ restarts the 2.5-second display timer that MODE_RETRY_RACERESULT_Proc
				// reads.
				count_ = 0;
				
				dialog_ = CommonDialog.createInstance("", dialogDB.getText(CommonDialog.ID.RetryRace), -29.6f );

				QuestMng questMng = QuestMng.instance;
				questMng.UpdateQuestClearFlag();
				//閲覧済みのレース結果保存
				if( task_.GetResult().GetType() == typeof(_NetTask.SendRaceResultRepPacket) ) {
					_NetTask.SendRaceResultRepPacket execPacket = (_NetTask.SendRaceResultRepPacket)task_.GetResult();
					questMng.addRaceCountHorseID(execPacket.mHorseData.mUniqueID);
					questMng.addRaceCountLegType(execPacket.mHorseData.mLegType);
				}else if( task_.GetResult().GetType() == typeof(_NetTask.CvcRaceResultRepPacket) ) {
					_NetTask.CvcRaceResultRepPacket execPacket = ( _NetTask.CvcRaceResultRepPacket )task_.GetResult();
					questMng.addRaceCountHorseID(execPacket.mHorseData.mUniqueID);
					questMng.addRaceCountLegType(execPacket.mHorseData.mLegType);
				}
				//モード指定レースの時に手動のカウントを増やさないようにしておく
				if (mGameCtx.m_race_control != 1)
				{
					questMng.addManualRaceCount();
				}
				 
				mode_.Set(MODE.MODE_RETRY_RACERESULT);
				
			}
			else
			{
				mode_.Set(MODE.MODE_RETRY_COMMPACKET);
			}
			
			task_.Term();
			task_ = null;
		}else{
			Debug.Log(task_.GetStat());
		}
	}
	
	/// <summary>
	/// Keeps the resend notice up for 2.5 seconds of frame time, then destroys it and checks for a
	/// saved communication packet.
	/// </summary>
	void MODE_RETRY_RACERESULT_Proc() {
		count_ += Time.deltaTime;
		
		if (count_ > 2.5f)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(MODE.MODE_RETRY_COMMPACKET);
		}
	}
	
	/// <summary>
	/// Uses the same scheme as the race resend for a saved horse-communication request. The file is
	/// parsed and kept only when the masked mAppVersion is 599. A missing file or any failure moves
	/// straight to MODE_SPECIAL_CARD.
	/// </summary>
	void MODE_RETRY_COMMPACKET_Init() {
		try {
			if( CommSceneScript.ExistsHorseCommPacketFile() ) {
				_NetTask.HorseCommunicationReqPacket packet = new _NetTask.HorseCommunicationReqPacket();
				packet.FromArray(CommSceneScript.ReadHorseCommPacketFile());
				if ((packet.mAppVersion & Int32.MaxValue) != 599) {
					CommSceneScript.DeleteHorseCommPacketFile();
					throw null;
				}
				task_ = new _NetTask.TaskBase( packet );
			}else{
				mode_.Set(MODE.MODE_SPECIAL_CARD);
			}
		}catch {
			mode_.Set(MODE.MODE_SPECIAL_CARD);
		}
	}
	/// <summary>
	/// The file is deleted as soon as a reply arrives, and the reply is synced before its code is
	/// checked. Success shows a notice for MODE_RETRY_COMMRESULT to time out; failure goes on to
	/// MODE_SPECIAL_CARD.
	/// </summary>
	void MODE_RETRY_COMMPACKET_Proc() {
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		
		if( stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE ){
			CommSceneScript.DeleteHorseCommPacketFile();//packet消す
			_NetTask.HorseCommunicationRepPacket execPacket = task_.GetResult() as _NetTask.HorseCommunicationRepPacket;
			_NetTask.HorseCommunicationReqPacket request = task_.GetRequest() as _NetTask.HorseCommunicationReqPacket ; 
			_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper( mGameCtx.mUserData );
			
			helper.Update(request, execPacket);
			
			if( execPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK ){
				CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
				
				count_ = 0;
				dialog_ = CommonDialog.createInstance("", dialogDB.getText(CommonDialog.ID.RetryComm), -29.6f );
				mode_.Set(MODE.MODE_RETRY_COMMRESULT);
				
			}else{
				mode_.Set(MODE.MODE_SPECIAL_CARD);
			}
			
			task_.Term();
			task_ = null;
		}
	}
	
	/// <summary>
	/// Uses the same 2.5-second notice timer as the race result, ending in MODE_SPECIAL_CARD.
	/// </summary>
	void MODE_RETRY_COMMRESULT_Proc() {
		count_ += Time.deltaTime;
		
		if (count_ > 2.5f)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(MODE.MODE_SPECIAL_CARD);
		}
	}

	/// <summary>
	/// Waits a frame at a time until Game Center authentication completes or is reported invalid.
	/// On completion it sends owner EXP, and race earnings multiplied by 100000, to the
	/// leaderboards once. On an invalid result nothing is sent.
	/// </summary>
	IEnumerator GameCenterSendScore()
	{
		while (true) {
			if (Binding.IsProcessGameCenterAuthComplete () == true) {
				NativeObserver.instance.LeaderboardSendOwnerEXP (GameContext.instance.mUserData.mGamePoint.mEXP);
				NativeObserver.instance.LeaderboardSendMoneyEarnings (GameContext.instance.mUserData.mPlayData.mRaceEarnings * 100000);
				break;
			}
			if (Binding.IsProcessGameCenterAuthInvalid () == true) {
				break;
			}
			yield return 0;
		}

	}
	
	/// <summary>
	/// Loads the scene at GameContext.LevelName[11] additively. Coroutines that call
	/// Scene_CommonMenu.findInstance wait in a loop until its object exists.
	/// </summary>
	IEnumerator loadCommonMenu()
	{
		yield return SceneManager.LoadSceneAsync(GameContext.LevelName[11],LoadSceneMode.Additive);
	}
	/// <summary>
	/// Static throttle for fetching system message headers, shared across scene entries.
	/// </summary>
	static DateTime nextGetSystemMessageTime_;
	/// <summary>
	/// Allows the next header fetch ten minutes from now.
	/// </summary>
	void setNextGetSystemMessageTime()
	{
		nextGetSystemMessageTime_ = DOCMTimeUtil.UTCNow().AddMinutes(10.0);
	}

	/// <summary>
	/// Fetches message headers at most once per ten minutes. On boot the fetch is skipped and only
	/// the timer is started. Later entries fetch once the timer has run out.
	/// </summary>
	void MODE_GET_SYSTEM_MESSAGE_Init()
	{
		if (bootOnce_ == true) {
			setNextGetSystemMessageTime ();
			//システムメッセージを取得しない
			mode_.Set(MODE.MODE_UPDATE_QUEST);
		} else {
			DateTime now = DOCMTimeUtil.UTCNow ();
			if (now < nextGetSystemMessageTime_) {
				//システムメッセージ取得をコールしない
				mode_.Set(MODE.MODE_UPDATE_QUEST);
			} else {
				//メッセージ要求パケットを投げる
				ObjectUtil.destroyTask (ref task_);
				// Any earlier task_ has been ended just above, before the header request replaces
				// it.
				_NetTask.GetMessageHeadersReqPacket packet = new _NetTask.GetMessageHeadersReqPacket ();
				packet.mUserID = mGameCtx.mUserData.mUserID;
				task_ = new _NetTask.TaskBase (packet);
			}
		}
	}

	/// <summary>
	/// Applies the headers without checking the result code, restarts the ten-minute timer and
	/// moves on. MODE_LOAD_Init later builds the message ID queue from these headers.
	/// </summary>
	void MODE_GET_SYSTEM_MESSAGE_Proc()
	{
		task_.Proc ();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat ();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
			_NetTask.GetMessageHeadersRepPacket result = task_.GetResult () as _NetTask.GetMessageHeadersRepPacket;
			_NetTask.GetMessageHeadersReqPacket request = task_.GetRequest () as _NetTask.GetMessageHeadersReqPacket;
			
			_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper (mGameCtx.mUserData);
			helper.Update (request, result);
			
			ObjectUtil.destroyTask (ref task_);
			
			setNextGetSystemMessageTime ();
			
			mode_.Set(MODE.MODE_UPDATE_QUEST);
		}
	}

	/// <summary>
	/// Requests quest data only when other code has set mUpdateQuestDataRequest. The flag is
	/// cleared before sending, so a failed reply does not cause another request on the next entry.
	/// </summary>
	void MODE_UPDATE_QUEST_Init()
	{
		if (mGameCtx.mUpdateQuestDataRequest)
		{
			mGameCtx.mUpdateQuestDataRequest = false;
			_NetTask.UpdateQuestDataReqPacket packet = new _NetTask.UpdateQuestDataReqPacket();
			packet.mUserID = mGameCtx.mUserData.mUserID;
			task_ = new _NetTask.TaskBase(packet);
		}
		else
		{
			mode_.Set(MODE.MODE_LOAD);
		}
	}

	/// <summary>
	/// Only a successful reply is synced and handed to QuestMng. Either way the task ends and
	/// loading starts.
	/// </summary>
	void MODE_UPDATE_QUEST_Proc()
	{
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.UpdateQuestDataRepPacket result = task_.GetResult() as _NetTask.UpdateQuestDataRepPacket;
			if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				_NetTask.UpdateQuestDataReqPacket request = task_.GetRequest() as _NetTask.UpdateQuestDataReqPacket;
				_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(mGameCtx.mUserData);
				helper.Update(request, result);
				QuestMng.instance.UpdateQuestData(result.mQuestData);
			}
			ObjectUtil.destroyTask(ref task_);
			mode_.Set(MODE.MODE_LOAD);
		}
	}
	void MODE_UPDATE_QUEST_Term()
	{
	}

	/// <summary>
	/// Set by OnClick when the message sheet is closed. MODE_SYSTEM_MESSAGE_Proc polls it.
	/// </summary>
	bool messageEnd_;
	/// <summary>
	/// Queue of message IDs still to read, packed to the front and padded with zeros.
	/// createMessagePacket pops from the head.
	/// </summary>
	ulong[] messageIDs_;
	
	/// <summary>
	/// Starts the additive common menu load, sends the Game Center scores on boot, builds the
	/// message queue once, starts the first body request and begins the wipe-out transition. The
	/// body request then runs alongside facility building in MODE_LOAD_Proc.
	/// </summary>
	void MODE_LOAD_Init() {
		StartCoroutine(loadCommonMenu());
		if (bootOnce_ == true) {
			StartCoroutine(GameCenterSendScore());
		}	
		//メッセージIDリストを作る
		if (messageIDs_ == null) {
			// Only message types 1 to 51 are kept, moved forward in their original order. Example:
			// types 0, 3, 60, 5 with IDs a, b, c, d give the queue b, d, 0, 0. This works because
			// each slot is zeroed before a kept ID is written at the lower or equal index j.
			_NetTask.MessageHeader[] headers = GameContext.instance.mUserData.mMessageHeaders;
			messageIDs_ = new ulong[headers.Length];
			int j = 0;
			for (int i = 0; i < headers.Length; ++i)
			{
				messageIDs_[i] = 0;
				if (1 <= (int)headers[i].mMessageType &&	// 不明なメッセージ除去
				    (int)headers[i].mMessageType < 52)
				{
					messageIDs_[j] = headers[i].mMessageID;
					j++;
				}
			}
		}
		task_ = createMessagePacket ();
		
		LevelLoader.startWipeOut ();
	}

	/// <summary>
	/// Per-facility built markers and Manhattan distances from the map center. Both are sized to
	/// mFacilities on the first BuildFacilities call and freed in MODE_MAIN_Init.
	/// </summary>
	bool[] buildedFlag;
	int[] buildDist;
	/// <summary>
	/// buildNum counts the facilities created so far. buildR is the current build radius in map
	/// cells and grows by 6 each call.
	/// </summary>
	int buildNum = 0;
	int buildR = 0;
	/// <summary>
	/// Keeps the first message body request moving while facilities are built a ring at a time.
	/// Once all are built, or the map reports ready, the message step takes over the same task_.
	/// </summary>
	void MODE_LOAD_Proc() {
		if (task_ != null) {
			task_.Proc ();
		}
		BuildFacilities();
		if (isFacilityLoadEnd)
		{
			mode_.Set(MODE.MODE_SYSTEM_MESSAGE_SELECT);
		}
	}
	/// <summary>
	/// 未読メッセージを取得する
	/// </summary>
	_NetTask.TaskBase createMessagePacket()
	{
		// Pops the head ID, shifts the rest left and writes 0 into the last slot. Example: the
		// queue b, d, 0, 0 sends b and leaves d, 0, 0, 0. It returns null once the queue is empty
		// or its head is 0, which serves as the end marker because kept IDs are packed to the
		// front.
		if (messageIDs_.Length > 0 && messageIDs_[0] != 0) {
			_NetTask.GetMessageBodyReqPacket packet = new _NetTask.GetMessageBodyReqPacket ();
			packet.mMessageID = messageIDs_ [0];
			messageIDs_ [0] = 0;
			for (int i = 1; i < messageIDs_.Length; ++i) {
				messageIDs_ [i - 1] = messageIDs_ [i];
			}
			messageIDs_ [messageIDs_.Length - 1] = 0;
			return new _NetTask.TaskBase (packet);
		}
		return null;
	}

	/// <summary>
	/// Reuses a body request already in flight from MODE_LOAD, and otherwise pops the next one.
	/// When the queue is exhausted, boot entries go to the login stamp. Later entries go to the
	/// campaign present check, bypassing stamps, owner rank and achievements.
	/// </summary>
	void MODE_SYSTEM_MESSAGE_SELECT_Init()
	{
		if (task_ == null) {
			task_ = createMessagePacket ();
			if (task_ == null) {
				//全てのメッセージを読み込んだら
				if (bootOnce_) {
					mode_.Set(MODE.MODE_LOGIN_STAMP);
				} else {
					mode_.Set(MODE.MODE_PRESENT_FETCH);
				}
			}
		}
	}

	/// <summary>
	/// Every reply opens the message window, but only a successful one replaces messageBody_ and is
	/// synced.
	/// </summary>
	void MODE_SYSTEM_MESSAGE_SELECT_Proc()
	{
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.GetMessageBodyRepPacket result = task_.GetResult() as _NetTask.GetMessageBodyRepPacket;
			//パケットが正しい
			if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				messageBody_ = result.mMessageBody;
				_NetTask.GetMessageBodyReqPacket request = task_.GetRequest() as _NetTask.GetMessageBodyReqPacket;
				_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(mGameCtx.mUserData);
				helper.Update(request, result);
			}
			task_.Term();
			task_ = null;
			//システムメッセージウィンドウを開く
			mode_.Set(MODE.MODE_SYSTEM_MESSAGE);
		}
	}

	/// <summary>
	/// Last message body received. The message window and OnClick's URL button both read it.
	/// </summary>
	_NetTask.MessageBody messageBody_;
	
	/// <summary>
	/// Resets the close flag and shows messageBody_ in a sheet.
	/// </summary>
	void MODE_SYSTEM_MESSAGE_Init()
	{
		messageEnd_ = false;
		if (messageBody_ == null)
		{
			mode_.Set(MODE.MODE_SYSTEM_MESSAGE_SELECT);
			return;
		}
		CreateMessageWindow (messageBody_.mHeader.mSubject, messageBody_.mBody);
	}

	/// <summary>
	/// After the sheet is closed, the header with the same ID is replaced by a new empty
	/// MessageHeader in user data, and the next message is fetched.
	/// </summary>
	void MODE_SYSTEM_MESSAGE_Proc()
	{
		if (messageEnd_ == true)
		{
			for (int i = 0; i < GameContext.instance.mUserData.mMessageHeaders.Length; i++)
			{
				if (GameContext.instance.mUserData.mMessageHeaders[i].mMessageID == messageBody_.mHeader.mMessageID)
				{
					GameContext.instance.mUserData.mMessageHeaders[i] = new _NetTask.MessageHeader();
				}
			}
			mode_.Set(MODE.MODE_SYSTEM_MESSAGE_SELECT);
		}
	}

	/// <summary>
	/// True while a login stamp sheet is open, so Proc does not open another one.
	/// </summary>
	bool clickFlag = false;
	void MODE_LOGIN_STAMP_Init()
	{
		
	}
	/// <summary>
	/// Players still in the training tutorial skip stamps. Otherwise the first daily login entry
	/// with a nonzero mReceiveReward opens a stamp sheet. When it is closed, Proc scans again, and
	/// a scan that finds no such entry moves to the owner rank step.
	/// </summary>
	void MODE_LOGIN_STAMP_Proc()
	{
		if (mGameCtx.mQuestMng.isTrainingTutorailEnd())
		{
			bool stampShown = false;
			if (!clickFlag)
			{
				for (int i = 0; i < GameContext.instance.mUserData.mDailyLoginData.Length; i++)
				{
					if (GameContext.instance.mUserData.mDailyLoginData[i].mReceiveReward != 0)
					{
						clickFlag = true;
						stampShown = true;
						dialog_ = GameObject.Instantiate(stampPrefab) as GameObject;
						dialog_.transform.parent = transform;
						dialog_.transform.localPosition = new Vector3(0f, 0f, DialogZ);
						dialog_.GetComponent<CampaignStamp>().set(GameContext.instance.mUserData.mDailyLoginData, new CampaignCommon.OnClickDelegate(OnClickStamp), i);
						break;
					}
				}
				if (!stampShown)
				{
					mode_.Set(MODE.MODE_OWNERRANK);
				}
			}
		}
		else
		{
			mode_.Set(MODE.MODE_OWNERRANK);
		}
	}
	/// <summary>
	/// Any nonnegative button closes the stamp and clears clickFlag, so the next Proc tick rescans.
	/// </summary>
	void OnClickStamp(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			UnityEngine.Object.Destroy(dialog_);
			dialog_ = null;
			clickFlag = false;
		}
	}

	/// <summary>
	/// Shows owner class rewards. A nonzero mOwnerClassRewardFlag plays the rank-up sequence from
	/// mOwnerClass[1] to mOwnerClass[0]. Otherwise classes 1 up to the current class are checked
	/// against achievement flags 354 + class, and the first unset one plays that class's reward
	/// sequence. Example: at class 3, flags 355, 356 and 357 are checked in order. With all of them
	/// set, achievements come next.
	/// </summary>
	void MODE_OWNERRANK_Init()
	{
		_NetTask.PlayData playData = mGameCtx.mUserData.mPlayData;
		if (playData.mOwnerClassRewardFlag != 0)
		{
			GameObject prefab = GameObject.Instantiate(seqOwnerRankUpPrefab_) as GameObject;
			prefab.transform.localPosition = new Vector3(0, 0, DialogZ);
			SeqOwnerRankUp seq = prefab.GetComponent<SeqOwnerRankUp>();
			seq.start(SeqOwnerRankUp.SeqMode.UpSecond2,
				playData.mOwnerClass[1],
				playData.mOwnerClass[0],
				OnFinishOwnerRankUp);
		}
		else
		{
			for (uint i = 1; i <= playData.mOwnerClass[0]; ++i )
			{
				if (!checkFlags(playData.mAchievementFlag, 354u + i))
				{
					GameObject prefab = GameObject.Instantiate(seqOwnerRankUpPrefab_) as GameObject;
					prefab.transform.localPosition = new Vector3(0, 0, DialogZ);
					SeqOwnerRankUp seq = prefab.GetComponent<SeqOwnerRankUp>();
					seq.start(SeqOwnerRankUp.SeqMode.GetReward,
					          i,
					          playData.mOwnerClass[0],
					          OnFinishOwnerRankUp);
					return;
				}
			}
			mode_.Set(MODE.MODE_ACHIEVEMENT_FETCH);
		}
	}

	/// <summary>
	/// Moves on to achievement notices whenever a rank-up sequence finishes.
	/// </summary>
	void OnFinishOwnerRankUp(_NetTask.ObjectData[] achievementRewards)
	{
		mode_.Set(MODE.MODE_ACHIEVEMENT_FETCH);
	}

	public GameObject seqOwnerRankUpPrefab_;

	/// <summary>
	/// The one request in flight, shared by every state and by the ad coroutines. States that
	/// finish with it call Term and set it to null, so the next Init can tell whether a request was
	/// started.
	/// </summary>
	_NetTask.TaskBase task_ = null;
	/// <summary>
	/// Seconds that a resend notice has been shown.
	/// </summary>
	float count_;

	/// <summary>
	/// Achievement shown last. The next scan resumes at its ID + 2, and null means start from the
	/// beginning.
	/// </summary>
	AchievementParam.AchievementInfo achievedInfo_ = null;

	/// <summary>
	/// Shows one achievement notice per pass. Flags come in pairs: even index i means achieved and
	/// i + 1 means reward received. An achieved, unrewarded pair whose status index i &gt;&gt; 1 is
	/// not yet in the per-user shown flags is displayed and marked shown. The scan runs from 62, or
	/// from the last shown ID + 2, up to 1075. It jumps from 252 to 877, because the loop step
	/// follows the assignment of 875. When nothing is left, prefs are saved and grade rewards
	/// follow.
	/// </summary>
	void MODE_ACHIEVEMENT_FETCH_Init()
	{
		task_ = null;
		int fromFlag_ = (achievedInfo_ == null) ? 
			62 :
				(int)(achievedInfo_.mAchievementID + 2);
		BitArray userFlags = new BitArray(mGameCtx.mUserData.mPlayData.mAchievementFlag);
		AchievementParam achieveParam = mGameCtx.mAchievementParam;
		BitArray showFlags = GameStatic.getShowAchieveFlags(mGameCtx.mUserData.mUserName);
		
		achievedInfo_ = null;
		
		for( int i = fromFlag_; i <= 1075; i += 2 ) {
			int statusNo = i >> 1;
			if( userFlags.Get( i ) && !userFlags.Get( i + 1 ) &&	// 達成→未報酬
			   !showFlags.Get( statusNo ) )							// 未表示 なら有効
			{
				// Pairs without a parameter entry are skipped and the scan continues.
				if (!achieveParam.TryGetAchievementInfo((_NetTask.ACHIEVEMENT_ID)i, out achievedInfo_)) {
					continue;
				}
				showFlags.Set(statusNo, true);
				GameStatic.setShowAchieveFlags(mGameCtx.mUserData.mUserName, showFlags);
				break;
			}
			if( i == 252 ) {
				i = 875;
			}
		}

		if( achievedInfo_ == null )
		{
			mode_.Set(MODE.MODE_ACHIEVE_GRADE_FETCH);
			GameStatic.savePrefs();
		}
		else 
		{
			dialog_ = createSheet();
			dialog_.GetComponent<CampaignCommon>().setAchievementNotice(achievedInfo_, OnClickAchieveNotice);
			mode_.Set(MODE.MODE_ACHIEVEMENT_REWARD);
		}
	}
	/// <summary>
	/// Closing a notice re-enters MODE_ACHIEVEMENT_FETCH, which resumes the scan after the
	/// achievement just shown.
	/// </summary>
	void OnClickAchieveNotice(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(MODE.MODE_ACHIEVEMENT_FETCH);
		}
	}

	/// <summary>
	/// Looks for the lowest owner grade, from OWNER_GRADE_I to the current grade, whose ACHIEVEMENT_OWNER_GRADE_00
	/// + grade flag is unset, and requests that achievement. MODE_ACHIEVEMENT_FETCH_Init left task_
	/// null, so a null task_ here means no request was needed and the present check comes next.
	/// </summary>
	void MODE_ACHIEVE_GRADE_FETCH_Init()
	{
		_NetTask.UserData userData = mGameCtx.mUserData;
		int[] flags = userData.mPlayData.mAchievementFlag;
		for (_NetTask.OWNER_GRADE grade = _NetTask.OWNER_GRADE.OWNER_GRADE_I;
		     grade <= userData.mPlayData.mOwnerGrade.mOwnerGrade; grade++)
		{
			bool rewardRecieved = checkFlags(flags, (uint)((int)_NetTask.ACHIEVEMENT_ID.ACHIEVEMENT_OWNER_GRADE_00 + (int)grade));
			if (!rewardRecieved)
			{
				_NetTask.AchievementReqPacket packet = new _NetTask.AchievementReqPacket();
				packet.mUserID = userData.mUserID;
				packet.mAchievementID = (_NetTask.ACHIEVEMENT_ID)((int)_NetTask.ACHIEVEMENT_ID.ACHIEVEMENT_OWNER_GRADE_00 + (int)grade);
				task_ = new _NetTask.TaskBase(packet);
				break;
			}
		}
		if (task_ == null)
		{
			mode_.Set(MODE.MODE_PRESENT_FETCH);
		}
	}

	/// <summary>
	/// On success it finds the first reward that is a horse or item badge and reads its nickname
	/// flag at mObjectType - 15000. The flag is read before the reply is synced, so it reflects the
	/// state before this reward. An unset flag opens a dialog for the badge. A set flag, no badge
	/// or a failed reply go on to the present check.
	/// </summary>
	void MODE_ACHIEVE_GRADE_FETCH_Proc()
	{
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.AchievementReqPacket request = task_.GetRequest() as _NetTask.AchievementReqPacket;
			_NetTask.AchievementRepPacket result = task_.GetResult() as _NetTask.AchievementRepPacket;
			if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				ObjectParam objectParam = GameContext.instance.mObjectParam;
				_NetTask.ObjectData horseObj = null;
				ObjectParam.ObjectInfo objInfo = null;
				foreach (_NetTask.ObjectData obj in result.mReward)
				{
					if (obj == null)
					{
						continue;
					}
					ObjectParam.ObjectInfo info;
					if (!objectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out info))
					{
						continue;
					}
					if (
						info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_UPPER ||
						info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_LOWER
					)
					{
						objInfo = info;
						horseObj = obj;
						break;
					}
				}
				bool hasNickName = true;
				if (horseObj != null)
				{
					BitArray flags = new BitArray(GameContext.instance.mUserData.mPlayData.mNickNameFlag);
					int no = horseObj.mObjectType - 15000;
					hasNickName = flags.Get(no);
				}
				
				_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(GameContext.instance.mUserData);
				helper.Update(request, result);
				
				if (hasNickName == false)
				{
					ObjectUtil.destroyGameObject(ref dialog_);
					dialog_ = ItemGetDialog.createInstance(horseObj, new ItemGetDialog.OnClickButton(onClickDispNickName), true, false, -22f, ItemGetDialog.BackType.Normal);
					mode_.Set(MODE.MODE_ACHIEVE_GRADE_REWARD);
				}
				else
				{
					mode_.Set(MODE.MODE_PRESENT_FETCH);
				}
			}
			else
			{
				mode_.Set(MODE.MODE_PRESENT_FETCH);
			}
		}
	}	
	/// <summary>
	/// Closing the badge dialog continues with the present check.
	/// </summary>
	void onClickDispNickName(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(MODE.MODE_PRESENT_FETCH);
		}
	}

	/// <summary>
	/// Deletes the pending ad reward pair, saves prefs and frees the ad SDK's resources, then
	/// forces a garbage collection.
	/// </summary>
	void clearATvideoID()
	{
		GameStatic.deleteKey(GameStatic.PrefKey.atmovecid);
		GameStatic.deleteKey(GameStatic.PrefKey.atmoveserial);
        GameStatic.savePrefs();
		if (adfuriRU != null)
		{
			adfuriRU.disposeResource();
		}
		GC.Collect();
	}

	/// <summary>
	/// Removes the stored URL scheme, so a campaign link is processed only once.
	/// </summary>
	void clearCampainURLScheme()
	{
		GameStatic.deleteKey(GameStatic.PrefKey.URLScheme);
		GameStatic.savePrefs();
	}

	void MODE_PRESENT_FETCH_Init()
	{
		// Claims a campaign present using the boot codes cid, serial and tid. A cid equal to the
		// invite campaign code skips the claim. With cid or serial missing and no tid, the URL
		// scheme is cleared and only a saved pending ad reward is claimed, through ATVideoPresent.
		// Otherwise the request carries cid and serial uppercased, and a tid overrides them with
		// the fixed code playbit and the tid as password.
		string id = GameStatic.getAtomBootCode("cid");
		string serial = GameStatic.getAtomBootCode("serial");
		string playbit = GameStatic.getAtomBootCode("tid");
		//cid,serial が取れた場合はプレゼント キャンペーン取得をかける
		if (id == mGameCtx.mUserData.mInviteData.mCampaignCode && !string.IsNullOrEmpty(id))
		{
			mode_.Set(MODE.MODE_HEART_FETCH);
		}
		else
		{
			if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(serial))
			{
				if (string.IsNullOrEmpty(playbit))
				{
					clearCampainURLScheme();
					string atmovecid = GameStatic.getPrefString(GameStatic.PrefKey.atmovecid);
					string atmoveserial = GameStatic.getPrefString(GameStatic.PrefKey.atmoveserial);
					if (string.IsNullOrEmpty(atmovecid) || string.IsNullOrEmpty(atmoveserial))
					{
						mode_.Set(MODE.MODE_HEART_FETCH);
						return;
					}
					else
					{
						//広告
						base.StartCoroutine(ATVideoPresent());
						// A claimed reward clears the pending pair and has already chosen MODE_PRESENT_GETINIT.
						if (string.IsNullOrEmpty(GameStatic.getPrefString(GameStatic.PrefKey.atmovecid)))
						{
							return;
						}
					}
					mode_.Set(MODE.MODE_HEART_FETCH);
					return;
				}
			}
			_NetTask.ReceiveCampaignRewardReqPacket packet = new _NetTask.ReceiveCampaignRewardReqPacket();
			packet.mUserID = mGameCtx.mUserData.mUserID;
			if (!string.IsNullOrEmpty(id) || !string.IsNullOrEmpty(serial))
			{
				packet.mPassword = serial.ToUpper();
				packet.mCampaignCode = id.ToUpper();
			}
			if (!string.IsNullOrEmpty(playbit))
			{	
				packet.mPassword = playbit.ToUpper();
				packet.mCampaignCode = "playbit";
			}
			task_ = new _NetTask.TaskBase(packet);
		}
	}

	/// <summary>
	/// Success stores the reward for MODE_PRESENT_GETINIT. An already-used serial or a wrong serial
	/// opens an error dialog whose button moves on. These three outcomes clear the URL scheme. Any
	/// other code returns before that point, and a transport error moves on without clearing it.
	/// </summary>
	void MODE_PRESENT_FETCH_Proc()
	{
		task_.Proc();
		switch (task_.GetStat())
		{
		case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
		{
			_NetTask.ReceiveCampaignRewardRepPacket result = task_.GetResult() as _NetTask.ReceiveCampaignRewardRepPacket;
			if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				rewardItem_ = result.mReward;
				rewardMsg_ = result.mMessage;
				_NetTask.ReceiveCampaignRewardReqPacket request = task_.GetRequest() as _NetTask.ReceiveCampaignRewardReqPacket;
				_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(mGameCtx.mUserData);
				helper.Update(request, result);
				mode_.Set(MODE.MODE_PRESENT_GETINIT);
			}
			else
			{
				CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
				if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_ALREADY_RECEIVED)
				{
					dialogDB.createDialog(CommonDialog.ID.ErrorAlreadyGetSerialNo, OnClickPresentError, true, -22f);
					mode_.Set(MODE.MODE_PRESENT_ERROR);
				}
				else
				{
					if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_WRONG_CODE)
					{
						dialogDB.createDialog(CommonDialog.ID.ErrorWrongSerialNo, OnClickPresentError, true, -22f);
						mode_.Set(MODE.MODE_PRESENT_ERROR);
					}
					else
					{
						mode_.Set(MODE.MODE_HEART_FETCH);
						return;
					}
				}
			}
			clearCampainURLScheme();
		}
			break;
		case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
			mode_.Set(MODE.MODE_HEART_FETCH);
			break;
		}
	}
	
	/// <summary>
	/// Shows the stored present. Objects unknown to ObjectParam, and horse items without item-horse
	/// data, are dropped. Horses get a rich dialog built from item-horse data, other objects one
	/// built from the object data, and both take the TITLE and BODY fields of rewardMsg_.
	/// rewardItem_ is cleared before the dialog closes, so OnClickPresentGet moves to
	/// MODE_HEART_FETCH unless a new reward was stored in the meantime.
	/// </summary>
	void MODE_PRESENT_GETINIT_Init()
	{
		if (rewardItem_ != null && rewardItem_.mObjectType != (ushort)_NetTask.OBJECT_TYPE.NONE)
		{
			ObjectParam.ObjectInfo objinfo;
			if (!mGameCtx.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)rewardItem_.mObjectType, out objinfo))
			{
				//受け取り済み
				rewardItem_ = null;
				mode_.Set(MODE.MODE_HEART_FETCH);
				return;
			}
			GameObject dialog;
			if (objinfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE)
			{
				_NetTask.HorseData itemhorse;
				if (!mGameCtx.mItemHorseDataParam.TryGetItemHorseData(ObjectUtil.itemIDToItemHorseID((int)objinfo.mObjectType),out itemhorse))
				{
					//受け取り済み
					rewardItem_ = null;
					mode_.Set(MODE.MODE_HEART_FETCH);
					return;
				}
				dialog = ItemGetDialog.createInstance(itemhorse, new ItemGetDialog.OnClickButton(OnClickPresentGet), true, CommonDialog.ID.GetItemSerialNo, -22f, ItemGetDialog.BackType.Rich);
			}
			else
			{
				dialog = ItemGetDialog.createInstance(rewardItem_, new ItemGetDialog.OnClickButton(OnClickPresentGet), true, CommonDialog.ID.GetItemSerialNo, -22f, ItemGetDialog.BackType.Rich);
			}
			string title = MsgParser.getString(rewardMsg_, "TITLE");
			string message = MsgParser.getString(rewardMsg_, "BODY");
			if (dialog != null)
			{
				ItemGetDialog itemGetDialog = dialog.GetComponent<ItemGetDialog>();
				itemGetDialog.title_.Text = title;
				itemGetDialog.text_.Text = message;
			}
			
			rewardItem_ = null;
			mode_.Set(MODE.MODE_PRESENT_GET);
		}
		else
		{
			rewardItem_ = null;
			mode_.Set(MODE.MODE_HEART_FETCH);
		}
	}

	/// <summary>
	/// A reward stored while the dialog was open is shown next; otherwise the reward step follows.
	/// </summary>
	void OnClickPresentGet(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			UnityEngine.Object.Destroy(dialog);
			if (rewardItem_ != null)
			{
				mode_.Set(MODE.MODE_PRESENT_GETINIT);
			}
			else
			{
				mode_.Set(MODE.MODE_HEART_FETCH);
			}
		}
	}

	/// <summary>
	/// Error dialogs from the present claim lead on to the reward step.
	/// </summary>
	void OnClickPresentError( GameObject dialog, int buttoNo ){
		if (0 <= buttoNo)
		{
			UnityEngine.Object.Destroy(dialog);
			mode_.Set(MODE.MODE_HEART_FETCH);
		}
	}

	/// <summary>
	/// Present waiting to be shown, and its message text with TITLE and BODY fields. Both are
	/// filled by the campaign claim and by the ad coroutines.
	/// </summary>
	_NetTask.ObjectData rewardItem_;
	string rewardMsg_ = string.Empty;

	/// <summary>
	/// Shifts the later rewards left and shrinks the array by one. Example: A, B, C with index 1
	/// becomes A, C.
	/// </summary>
	void removeReward(int index)
	{
		for (int i = index + 1; i < rewards_.Length; ++i)
		{
			rewards_[i - 1] = rewards_[i];
		}
		Array.Resize(ref rewards_, rewards_.Length - 1);
	}

	/// <summary>
	/// Rewards of the last owner rank achievement, shown one per MODE_HEART_FETCH pass.
	/// </summary>
	_NetTask.ObjectData[] rewards_;

	/// <summary>
	/// Two jobs alternate here. If rewards_ holds entries, the first non-NONE one opens a dialog
	/// chosen by its object type and is removed, and the state waits in MODE_HEART_RESULT until
	/// OnClickHeartGet returns here. When rewards are used up, the lowest owner rank up to the
	/// current one with an unset achievement flag is requested. MODE_HEART_GET brings its rewards
	/// back here, so ranks are claimed one per round trip. Clearing is_ATVideoCheck at the end
	/// opens the timed video offer in Update.
	/// </summary>
	void MODE_HEART_FETCH_Init()
	{
		if (rewards_ != null)
		{
			for (int i = 0; i < rewards_.Length; ++i)
			{
				switch (rewards_[i].mObjectType)
				{
				case (ushort)_NetTask.OBJECT_TYPE.HEART:
					dialog_ = createSheet();
					dialog_.GetComponent<CampaignCommon>().setHeartReward(OnClickHeartGet);
					break;
				case (ushort)_NetTask.OBJECT_TYPE.AP:
					dialog_ = createSheet();
					dialog_.GetComponent<CampaignCommon>().setMaxATReward(OnClickHeartGet);
					break;
				case (ushort)_NetTask.OBJECT_TYPE.OBJECT_FRIEND_MAX:
					dialog_ = createSheet();
					dialog_.GetComponent<CampaignCommon>().setRewardUnlock(CommonDialog.ID.OwnerGetFriendMax, rewards_[i], OnClickHeartGet);
					break;
				case (ushort)_NetTask.OBJECT_TYPE.OBJECT_ITEMHORSE_MAX:
					dialog_ = createSheet();
					dialog_.GetComponent<CampaignCommon>().setRewardUnlock(CommonDialog.ID.OwnerGetItemHorseMax, rewards_[i], OnClickHeartGet);
					break;
					//ランキングセンター get title
				case (ushort)_NetTask.OBJECT_TYPE.OBJECT_RANKING_CENTER://122
					CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
					dialog_ = dialogDB.createDialog(CommonDialog.ID.GetRankingCenter, OnClickHeartGet, true, -22f);
					break;
				case (ushort)_NetTask.OBJECT_TYPE.OBJECT_ICON_RACING_MOON://1014
					CommonDialog.CommonDialogDB dialogDB2 = mGameCtx.mCommonDialogDB;
					dialog_ = dialogDB2.createDialog(CommonDialog.ID.OwnerIconUnlock, OnClickHeartGet, true, -22f);
					break;
				case (ushort)_NetTask.OBJECT_TYPE.NONE:
					continue;
				default:
					dialog_ = createSheet();
					dialog_.GetComponent<CampaignCommon>().setRewardItem(CommonDialog.ID.OwnerGetItem, rewards_[i], OnClickHeartGet);
					break;
				}
				removeReward(i);
				mode_.Set(MODE.MODE_HEART_RESULT);
				return ;
			}
			// Every reward of this round has been shown, so the horse button confidence display is
			// reset and the list is dropped.
			Scene_CommonMenu commComu = Scene_CommonMenu.findInstance();
			if( null != commComu ){
				commComu.ResetHorseButtonConfidence();
			}
			rewards_ = null;
		}
		task_ = null;
		uint rank = OwnerRankExpTable.GetRank(mGameCtx.mUserData.mGamePoint.mEXP);
		BitArray flags = new BitArray(mGameCtx.mUserData.mPlayData.mAchievementFlag);
		const int RankCntMax = 501;
		if ( rank < RankCntMax )
		{
			// Rank i maps to flag 254 + i below rank 100 and to 375 + (i - 100) from rank 100 on.
			// Example: at rank 120 the loop walks flags 254 to 353 for ranks 0 to 99, then 375 to
			// 395 for ranks 100 to 120, and stops at the first unset flag. These indices lie in
			// the band that MODE_ACHIEVEMENT_FETCH_Init skips. Ranks of 501 or more are not
			// checked.
			for (uint i = 0; i <= rank; ++i)
			{
				int index;
				if (i < 100)
				{
					index = 254 + (int)i;
				}
				else
				{
					index = 375 + ((int)i - 100);
				}
				if (!flags.Get(index))
				{
					_NetTask.AchievementReqPacket packet = new _NetTask.AchievementReqPacket();
					packet.mUserID = mGameCtx.mUserData.mUserID;
					packet.mAchievementID = (_NetTask.ACHIEVEMENT_ID)index;
					task_ = new _NetTask.TaskBase(packet);
					break;
				}
			}
		}
		if (task_ == null)
		{
			mode_.Set(MODE.MODE_OWNERGRADE_GET);
		}
		else
		{
			mode_.Set(MODE.MODE_HEART_GET);
		}
		this.is_ATVideoCheck = false;
	}
	/// <summary>
	/// Frame time since the last ad check in Update.
	/// </summary>
	float timeElapsed = 0;

	/// <summary>
	/// On success it syncs the reply and keeps its rewards in rewards_ for MODE_HEART_FETCH to
	/// show. A failed reply ends the rank claims and moves to the owner grade reward.
	/// </summary>
	void MODE_HEART_GET_Proc()
	{
		if (task_ != null)
		{
			task_.Proc();
			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				_NetTask.AchievementRepPacket result = task_.GetResult() as _NetTask.AchievementRepPacket;
				if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{
					_NetTask.AchievementReqPacket request = task_.GetRequest() as _NetTask.AchievementReqPacket;
					_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(mGameCtx.mUserData);
					helper.Update(request, result);
					rewards_ = result.mReward;
					mode_.Set(MODE.MODE_HEART_FETCH);
					task_.Term();
					task_ = null;
				}
				else
				{
					task_.Term();
					task_ = null;
					achievedInfo_ = null;
					mode_.Set(MODE.MODE_OWNERGRADE_GET);
				}
			}
		}
	}

	/// <summary>
	/// Each closed reward dialog returns to MODE_HEART_FETCH for the next reward or rank.
	/// </summary>
	void OnClickHeartGet(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(MODE.MODE_HEART_FETCH);
		}
	}

	/// <summary>
	/// Waits a frame at a time for the common menu. It then starts the banner scroll after the
	/// tutorial, or destroys the banner and the Noah button during it.
	/// </summary>
	IEnumerator loadEventBanner( bool isTutorailEnd )
	{
		while (null == Scene_CommonMenu.findInstance())
		{
			yield return 0;
		}
		Scene_CommonMenu commMenu = Scene_CommonMenu.findInstance();
		GameObject bannar = commMenu.mainMenuATProgress_.bannerScroll_;
		if (null != bannar)
		{
			if (isTutorailEnd)
			{
				BannerScroll banner = bannar.GetComponent<BannerScroll>();
				banner.initialize();
			}
			else
			{
				ObjectUtil.destroyGameObject(ref commMenu.mainMenuATProgress_.bannerScroll_);
				ObjectUtil.destroyGameObject(ref commMenu.mainMenuATProgress_.noahButton_);
			}
		}
	}

	/// <summary>
	/// Runs only when mIsGetOwnerGradeReward was set elsewhere, and clears it. For a grade above
	/// zero with unlock info and at least one unlock, it fills the OwnerGradeRewardGet text with
	/// the rank name and appends each known unlocked object's name on its own line. Every other
	/// case, including a missing dialog entry, goes to the quest message step.
	/// </summary>
	void MODE_OWNERGRADE_GET_Init()
	{
		if (mGameCtx.mIsGetOwnerGradeReward)
		{
			mGameCtx.mIsGetOwnerGradeReward = false;
			if (0 >= (int)mGameCtx.mUserData.mPlayData.mOwnerGrade.mOwnerGrade)
			{
				mode_.Set(MODE.MODE_QUEST_MESSAGE);
				return ;
			}
			OwnerGradeRewardParam.OwnerGradeRewardInfo info = OwnerRankPoint.loadOwnerGradeRewardInfo(mGameCtx.mUserData.mPlayData.mOwnerGrade.mOwnerGrade);
			if (null == info)
			{
				//未開放
				mode_.Set(MODE.MODE_QUEST_MESSAGE);
				return ;
			}
			if (info.mNumUnlock <= 0)
			{
				mode_.Set(MODE.MODE_QUEST_MESSAGE);
				return ;
			}
			CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
			CommonDialog.CommonDialogDB.Entry entry;
			if (dialogDB.tryGet(CommonDialog.ID.OwnerGradeRewardGet, out entry))
			{
				StringBuilder sb = GameStatic.getTempStrBuilder();
				int no = DOCMParam.getOwnerClass(mGameCtx.mUserData.mPlayData.mOwnerGrade.mOwnerGrade);
				// entry.comment_ is used as a format string, and its {0} takes the rank name.
				sb.AppendFormat(entry.comment_, GameStatic.RankName[no]);
				for (int i = 0; i < info.mNumUnlock; ++i)
				{
					ObjectParam.ObjectInfo objInfo;
					if (mGameCtx.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)info.mUnlock[i].mObjectType, out objInfo))
					{
						sb.AppendLine();
						sb.Append(objInfo.mName);
					}
				}
				dialog_ = CommonDialog.createInstance(false, true, false, entry.title_, sb.ToString(), entry.buttonName0_, entry.buttonName1_, new CommonDialog.OnClickButton(onClickOwnerGradeGet), null, null, true, -22f, (entry.layout_ != 0));
			}
			else
			{
				//ダイアログがない
				mode_.Set(MODE.MODE_QUEST_MESSAGE);
				return ;
			}
			
		}
		else
		{
			mode_.Set(MODE.MODE_QUEST_MESSAGE);
		}
	}
	void onClickOwnerGradeGet(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(MODE.MODE_QUEST_MESSAGE);
		}
	}

	/// <summary>
	/// On boot, quest state is first refreshed from user data. The tutorial check runs on every
	/// entry. Boot entries then show the friend summary; later entries go straight to the top
	/// ranking.
	/// </summary>
	void MODE_QUEST_MESSAGE_Init()
	{
		if (bootOnce_)
		{
			mGameCtx.mQuestMng.UpdateQuestData(mGameCtx.mUserData.mQuestData);
		}
		mGameCtx.mQuestMng.InvokeTutorial();
		if (bootOnce_)
		{
			mode_.Set(MODE.MODE_FRIEND_MESSAGE);
		}else{
			mode_.Set(MODE.MODE_RANKTOP);
		}
	}

	/// <summary>
	/// Shows the visit summary only when mMsgNum is positive, after filling the EXP, visit and
	/// flower parameters of the SentFlower text. The dialog button moves on.
	/// </summary>
	void MODE_FRIEND_MESSAGE_Init()
	{
		_NetTask.UserData userData = mGameCtx.mUserData;
		int bravoNum = (int)userData.mBravoInfo.mGPNum;
		int visitCnt = (int)userData.mBravoInfo.mUserNum;
		int sentCnt = (int)userData.mBravoInfo.mMsgNum;
		if (0 < sentCnt)
		{
			CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
			dialogDB.setString(CommonDialog.ParamID.GetExp, bravoNum.ToString());
			dialogDB.setString(CommonDialog.ParamID.NumLastVisits, visitCnt.ToString());
			dialogDB.setString(CommonDialog.ParamID.NumLastFlowers, sentCnt.ToString());
			dialogDB.createDialog(CommonDialog.ID.SentFlower, OnClickFriendMessage, true, -22f);
		}
		else
		{
			mode_.Set(MODE.MODE_RANKTOP);
		}
	}

	void OnClickFriendMessage(GameObject obj, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			UnityEngine.Object.Destroy(obj);
			mode_.Set(MODE.MODE_RANKTOP);
		}
	}

	/// <summary>
	/// Shows the top three of a new ranking round once. DispRankTop in prefs holds the last round
	/// shown, and a nonzero round ID that differs from it is stored and displayed. Example: stored
	/// 12 and current 13 show the dialog and store 13, and a second entry in round 13 shows
	/// nothing. When isTutorailEnd reports true, mission checks follow; otherwise the event check
	/// follows.
	/// </summary>
	void MODE_RANKTOP_Init()
	{
		if (mGameCtx.mQuestMng.isTrainingTutorailEnd())
		{
			_NetTask.UserData userData = mGameCtx.mUserData;
			int oldRank = GameStatic.getPrefInt(GameStatic.PrefKey.DispRankTop, 0);
			int newRank = (int)userData.mOCMTopUser[0].mRoundID;
			if (newRank != 0 && oldRank != newRank)
			{
				GameStatic.setPrefInt(GameStatic.PrefKey.DispRankTop, newRank);
				CommonDialog.CommonDialogDB dialogDB = mGameCtx.mCommonDialogDB;
				dialogDB.setString(CommonDialog.ParamID.RankTopName0, userData.mOCMTopUser[0].mUserName);
				dialogDB.setString(CommonDialog.ParamID.RankTopWin0, userData.mOCMTopUser[0].mWinCount);
				dialogDB.setString(CommonDialog.ParamID.RankTopName1, userData.mOCMTopUser[1].mUserName);
				dialogDB.setString(CommonDialog.ParamID.RankTopWin1, userData.mOCMTopUser[1].mWinCount);
				dialogDB.setString(CommonDialog.ParamID.RankTopName2, userData.mOCMTopUser[2].mUserName);
				dialogDB.setString(CommonDialog.ParamID.RankTopWin2, userData.mOCMTopUser[2].mWinCount);
				dialog_ = dialogDB.createDialog(CommonDialog.ID.RankTopDisp, OnClickRankTop, true, -22f, false, true);
				return;
			}
		}
		if (mGameCtx.mQuestMng.isTutorailEnd())
		{
			mode_.Set(MODE.MODE_MISSION_LAST_SEBD_REWARD_FETCH);
		}else{
			GoToEventOverAllCheck();
		}
	}

	void OnClickRankTop(GameObject obj, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(MODE.MODE_MISSION_LAST_SEBD_REWARD_FETCH);
		}
	}

	/// <summary>
	/// Asks for the player's overall event point.
	/// </summary>
	void MODE_CHECK_EVENT_OVER_ALL_OPEN_Init() {
		_NetTask.GetEventOverAllPointReqPacket packet = new _NetTask.GetEventOverAllPointReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		task_ = new _NetTask.TaskBase(packet);
	}
	/// <summary>
	/// Success marks the event open and stores the point and the event ID. Without reward tiers
	/// yet, the tiers are fetched next. With tiers, the index of the first tier above the point is
	/// found and can only rise. Example: tiers 100, 300, 600 and point 350 give index 2, while
	/// point 700 finds no tier and leaves the index unchanged. Failure skips to the match reward
	/// check.
	/// </summary>
	void MODE_CHECK_EVENT_OVER_ALL_OPEN_Proc() {
		if (task_ != null)
		{
			task_.Proc();
			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				_NetTask.GetEventOverAllPointRepPacket result = task_.GetResult() as _NetTask.GetEventOverAllPointRepPacket;
				if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{
					mGameCtx.mEventOverAllPoint = result.mOverAllPoint;
					mGameCtx.mEventOverAllID = result.mEventID;
					isEventOverAllOpen = true;
					if( mGameCtx.mEventOverAllRewardData == null ) {
						mode_.Set(MODE.MODE_GET_EVENT_OVER_ALL_INFO);
					} else {
						uint prev_index = mGameCtx.mEventOverAllRewardPointsIndex;
						uint index = 0;
						for( uint i = 0; i < mGameCtx.mEventOverAllRewardData.Length; i++ ) {
							if( mGameCtx.mEventOverAllRewardData[i].mOverAllRewardPoint > mGameCtx.mEventOverAllPoint ) {
								index = i;
								break;
							}
						}
						if( index > prev_index ) {
							mGameCtx.mEventOverAllRewardPointsIndex = index;
						}
						mode_.Set(MODE.MODE_GET_EVENT_OVER_ALL_REGION_POINT);
					}
					task_.Term();
					task_ = null;
				}
				else
				{
					task_.Term();
					task_ = null;
					mode_.Set(MODE.MODE_GET_REWARD_FIX);
				}
			}
		}
	}
	void MODE_GET_EVENT_OVER_ALL_INFO_Init() {
		_NetTask.GetEventOverAllInfoReqPacket packet = new _NetTask.GetEventOverAllInfoReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		packet.mEventID = mGameCtx.mEventOverAllID;
		task_ = new _NetTask.TaskBase(packet);
	}
	/// <summary>
	/// Copies the reward tiers and sets the tier index to the first tier above the point, if there
	/// is one, then fetches region points. Failure skips to the match reward check.
	/// </summary>
	void MODE_GET_EVENT_OVER_ALL_INFO_Proc() {
		if (task_ != null)
		{
			task_.Proc();
			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				_NetTask.GetEventOverAllInfoRepPacket result = task_.GetResult() as _NetTask.GetEventOverAllInfoRepPacket;
				if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{
					mGameCtx.mEventOverAllRewardData = new _NetTask.EventOverAllRewardData[result.mOverAllRewardDataLen];
					result.mOverAllRewardData.CopyTo(mGameCtx.mEventOverAllRewardData, 0);
					for( uint i = 0; i < mGameCtx.mEventOverAllRewardData.Length; i++ ) {
						if( mGameCtx.mEventOverAllRewardData[i].mOverAllRewardPoint > mGameCtx.mEventOverAllPoint ) {
							mGameCtx.mEventOverAllRewardPointsIndex = i;
							break;
						}
					}
					task_.Term();
					task_ = null;
					mode_.Set(MODE.MODE_GET_EVENT_OVER_ALL_REGION_POINT);				
				}
				else
				{
					task_.Term();
					task_ = null;
					mode_.Set(MODE.MODE_GET_REWARD_FIX);
				}
			}
		}
	}
	void MODE_GET_EVENT_OVER_ALL_REGION_POINT_Init() {
		_NetTask.GetEventOverAllRegionPointReqPacket packet = new _NetTask.GetEventOverAllRegionPointReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		packet.mEventID = mGameCtx.mEventOverAllID;
		task_ = new _NetTask.TaskBase(packet);
	}
	/// <summary>
	/// Stores the region rewards and logs each region's bounds. setEventOverAllCycleData and
	/// checkRegionReward then decide whether MODE_MAIN plays the event notice. Either outcome
	/// continues with the match reward check.
	/// </summary>
	void MODE_GET_EVENT_OVER_ALL_REGION_POINT_Proc() {
		if (task_ != null)
		{
			task_.Proc();
			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				_NetTask.GetEventOverAllRegionPointRepPacket result = task_.GetResult() as _NetTask.GetEventOverAllRegionPointRepPacket;
				if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{
					mGameCtx.mEventOverAllRegionRewardData = new _NetTask.EventOverAllRegionRewardData[result.EventOverAllRegionRewardDataLen];
					result.mRegionRewardData.CopyTo(mGameCtx.mEventOverAllRegionRewardData, 0);
					for( int i = 0; i < mGameCtx.mEventOverAllRegionRewardData.Length; i++ ) {
						_NetTask.EventOverAllRegionRewardData rData = mGameCtx.mEventOverAllRegionRewardData[i];
						Debug.Log("突破="+rData.mRegionName+":point_L="+rData.mRankL+":point_U="+rData.mRankU);
					}
					task_.Term();
					task_ = null;
					mGameCtx.setEventOverAllCycleData();
					isEventOverAllNoticeMoveStart = mGameCtx.checkRegionReward();
					mode_.Set(MODE.MODE_GET_REWARD_FIX);
				}
				else
				{
					task_.Term();
					task_ = null;
					mode_.Set(MODE.MODE_GET_REWARD_FIX);
				}
			}
		}
	}

	void MODE_GET_EVENT_OVER_ALL_REGION_POINT_Term() {
	}

	/// <summary>
	/// Bonus configs from the last reply, before they are added to DOCMParam.EventBonusConfiginfo.
	/// </summary>
	_NetTask.EventBonusConfig[] EventBonusConfigdata;

	/// <summary>
	/// Fetches bonus configs only while DOCMParam.EventBonusConfiginfo is empty, so one load serves
	/// every later entry.
	/// </summary>
	void MODE_EVENT_EPBONUS_Init() {
		if (DOCMParam.EventBonusConfiginfo.Count == 0)
		{
			_NetTask.GetEPBonusInfoReqPacket packet = new _NetTask.GetEPBonusInfoReqPacket();
			packet.mUserID = mGameCtx.mUserData.mUserID;
			task_ = new _NetTask.TaskBase(packet);
		}
		else
		{
			mode_.Set(MODE.MODE_GET_PENDINGOBJECT);
		}
	}
	/// <summary>
	/// Adds each config under its mEPBonusID, then moves to pending objects.
	/// </summary>
	void MODE_EVENT_EPBONUS_Proc() {
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.GetEPBonusInfoRepPacket result = task_.GetResult() as _NetTask.GetEPBonusInfoRepPacket;
			EventBonusConfigdata = new _NetTask.EventBonusConfig[result.mEPBonusLen];
			result.mEPBonus.CopyTo(EventBonusConfigdata, 0);
			for (int i = 0; i < EventBonusConfigdata.Length; i++)
			{
				_NetTask.EventBonusConfig bonusConfig = EventBonusConfigdata[i];
				DOCMParam.EventBonusConfiginfo.Add(bonusConfig.mEPBonusID, bonusConfig);
			}
			task_.Term();
			task_ = null;
			mode_.Set(MODE.MODE_GET_PENDINGOBJECT);
		}
	}
	void MODE_EVENT_EPBONUS_Term() {
		
	}

	/// <summary>
	/// Requests special gift settings on every pass through this state.
	/// </summary>
	void MODE_SPECIALGIFT_SETTING_Init() {
		_NetTask.GetSpecialGiftSettingReqPacket packet = new _NetTask.GetSpecialGiftSettingReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		task_ = new _NetTask.TaskBase(packet);
	}
	/// <summary>
	/// Replaces DOCMParam.mSetting and mTarget with the reply's arrays. It then goes to match
	/// settings when data match is available or the owners flag is on, and straight to system
	/// messages otherwise.
	/// </summary>
	void MODE_SPECIALGIFT_SETTING_Proc() {
		task_.Proc();
		switch (task_.GetStat())
		{
		case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
		{
			_NetTask.GetSpecialGiftSettingRepPacket result = task_.GetResult() as _NetTask.GetSpecialGiftSettingRepPacket;
			DOCMParam.mSetting = new _NetTask.SpecialGiftSetting[result.mSettingLen];
			DOCMParam.mSetting = result.mSetting;
			DOCMParam.mTarget = new _NetTask.SpecialGiftTarget[result.mTargetLen];
			DOCMParam.mTarget = result.mTarget;
			if (GameContext.instance.mUserData.mDatamatchAvailable == 0 && GameStatic.getOwnersFlag() == false)
			{
				mode_.Set(MODE.MODE_GET_SYSTEM_MESSAGE);
			}
			else
			{
				mode_.Set(MODE.MODE_VSDATA_GET_SETTING);
			}
		}
			break;
		case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
			Debug.Log("GetDatamatch:**false");
			break;
		}
	}
	void MODE_SPECIALGIFT_SETTING_Term() {
		
	}

	_NetTask.ArousalCardData[] arousalcardData;

	/// <summary>
	/// Same once-per-process cache as the bonus configs, keyed by horse ID in
	/// DOCMParam.arousalCardInfo.
	/// </summary>
	void MODE_AROUSAL_CARD_Init() {
		if (DOCMParam.arousalCardInfo.Count == 0)
		{
			_NetTask.arousal_cardReqPacket packet = new _NetTask.arousal_cardReqPacket();
			packet.mUserID = mGameCtx.mUserData.mUserID;
			task_ = new _NetTask.TaskBase(packet);
		}
		else
		{
			mode_.Set(MODE.MODE_EVENT_EPBONUS);
		}
	}
	void MODE_AROUSAL_CARD_Proc() {
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.arousal_cardRepPacket result = task_.GetResult() as _NetTask.arousal_cardRepPacket;
			arousalcardData = new _NetTask.ArousalCardData[result.mArousalCardDataLen];
			result.mArousalCardData.CopyTo(arousalcardData, 0);
			
			for (int i = 0; i < arousalcardData.Length; i++)
			{
				_NetTask.ArousalCardData _ArousalCardData = arousalcardData[i];
				DOCMParam.arousalCardInfo.Add(_ArousalCardData.mHorseId, _ArousalCardData);
			}
			task_.Term();
			task_ = null;
			mode_.Set(MODE.MODE_EVENT_EPBONUS);
		}
	}
	void MODE_AROUSAL_CARD_Term() {
		
	}
	
	_NetTask.SpecialCardData[] specialCardData;
	
	/// <summary>
	/// First network state after the resends or the reload. Cards are fetched only while
	/// DOCMParam.specialCardInfo is empty.
	/// </summary>
	void MODE_SPECIAL_CARD_Init() {
		if (DOCMParam.specialCardInfo.Count == 0)
		{
			_NetTask.specialCardReqPacket packet = new _NetTask.specialCardReqPacket();
			packet.mUserID = mGameCtx.mUserData.mUserID;
			task_ = new _NetTask.TaskBase(packet);
		}
		else
		{
			mode_.Set(MODE.MODE_AROUSAL_CARD);
		}
	}
	/// <summary>
	/// Fills the cache under each mHorseId and continues with arousal cards.
	/// </summary>
	void MODE_SPECIAL_CARD_Proc() {
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.specialCardRepPacket result = task_.GetResult() as _NetTask.specialCardRepPacket;
			specialCardData = new _NetTask.SpecialCardData[result.mSpecialCardDataLen];
			result.mSpecialCardData.CopyTo(specialCardData, 0);
			
			for (int i = 0; i < specialCardData.Length; i++)
			{
				_NetTask.SpecialCardData _SpecialCardData = specialCardData[i];
				DOCMParam.specialCardInfo.Add(_SpecialCardData.mHorseId, _SpecialCardData);
			}
			task_.Term();
			task_ = null;
			mode_.Set(MODE.MODE_AROUSAL_CARD);
		}
	}
	void MODE_SPECIAL_CARD_Term() {
		
	}
	
	/// <summary>
	/// Requests pending objects on boot only. Later entries pass through Proc straight to the
	/// system flags.
	/// </summary>
	void MODE_GET_PENDINGOBJECT_Init() {
		if (bootOnce_)
		{
			_NetTask.GetPendingObjectReqPacket packet = new _NetTask.GetPendingObjectReqPacket();
			packet.mUserID = mGameCtx.mUserData.mUserID;
			task_ = new _NetTask.TaskBase(packet);
		}
	}
	/// <summary>
	/// Builds mPendingObj with exactly three entries of object types 15, 16 and 17, each taking its
	/// count from the reply's first entry of the same type. Example: a reply holding only type 16
	/// with mNum 4 gives entries 15, 16 with 4, and 17, the other two keeping a new ObjectData's
	/// count. Reply entries of other types are ignored, which keeps the array at three entries for
	/// the race resend code that adds bonuses by type.
	/// </summary>
	void MODE_GET_PENDINGOBJECT_Proc() {
		if (bootOnce_)
		{
			task_.Proc();
		
			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				_NetTask.GetPendingObjectRepPacket result = task_.GetResult() as _NetTask.GetPendingObjectRepPacket;
				
				// Fix PendingObject
				int pos = 15;
				_NetTask.ObjectData[] fixedPendingObj = new _NetTask.ObjectData[3];
				for (int i = 0; i < 3; i++)
				{
					_NetTask.ObjectData obj = new _NetTask.ObjectData();
					obj.mObjectType = (ushort)pos++;
					fixedPendingObj[i] = obj;
				}
				
				for (int index = 0; index < fixedPendingObj.Length; index++)
				{
					_NetTask.ObjectData pendingObj1 = fixedPendingObj[index];
					for (int i = 0; i < result.mPendingObj.Length; i++)
					{
						if (result.mPendingObj[i].mObjectType == pendingObj1.mObjectType)
						{
							fixedPendingObj[index].mNum = result.mPendingObj[i].mNum;
							break;
						}
					}
				}
				mGameCtx.mPendingObj = fixedPendingObj;
				task_.Term();
				task_ = null;
				mode_.Set(MODE.MODE_SYSTEM_FLAG);
			}
		}
		else
		{
			mode_.Set(MODE.MODE_SYSTEM_FLAG);
		}
	}
	void MODE_GET_PENDINGOBJECT_Term() {
		
	}
	
	/// <summary>
	/// Requests the system flags on every pass.
	/// </summary>
	void MODE_SYSTEM_FLAG_Init() {
		
		_NetTask.systemFlagReqPacket packet = new _NetTask.systemFlagReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		task_ = new _NetTask.TaskBase(packet);
		
	}
	/// <summary>
	/// Copies the chat, match-data, EP auto-race and auto-convert flags into GameStatic. It goes to
	/// special gift settings when getmodeSpecialGift is true, and otherwise chooses between match
	/// settings and system messages as the special gift step does.
	/// </summary>
	void MODE_SYSTEM_FLAG_Proc() {
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.systemFlagRepPacket result = task_.GetResult() as _NetTask.systemFlagRepPacket;
			
			GameStatic.chatFlag = result.mChatFlag;
			GameStatic.vsDataFlag = result.mVsDataFlag;
			GameStatic.epAutoraceOnly = result.mEpAutoraceOnly;
			GameStatic.modeAutoConvertFlag = result.mModeAutoConvertFlag;
			task_.Term();
			task_ = null;
			
			if (GameStatic.getmodeSpecialGift())
			{
				mode_.Set(MODE.MODE_SPECIALGIFT_SETTING);
			}
			else{
				if (GameContext.instance.mUserData.mDatamatchAvailable == 0 && GameStatic.getOwnersFlag() == false)
				{
					mode_.Set(MODE.MODE_GET_SYSTEM_MESSAGE);
				}else{
					mode_.Set(MODE.MODE_VSDATA_GET_SETTING);
				}
			}
		}
	}
	void MODE_SYSTEM_FLAG_Term() {
		
	}
	/// <summary>
	/// Match settings load only when data match is available and the owners flag is on; otherwise
	/// system messages come next.
	/// </summary>
	void MODE_VSDATA_GET_SETTING_Init() {
		
		if (GameContext.instance.mUserData.mDatamatchAvailable != 0 && GameStatic.getOwnersFlag())
		{
			_NetTask.GetDatamatchSettingReqPacket packet = new _NetTask.GetDatamatchSettingReqPacket ();
				packet.mUserID	= GameContext.instance.mUserData.mUserID;
				task_ = new _NetTask.TaskBase( packet );
		}
		else
		{
			if (task_ != null)
			{
				task_ = null;
			}
			mode_.Set(MODE.MODE_GET_SYSTEM_MESSAGE);
		}
	}
	
	/// <summary>
	/// Copies the reply field by field into vsDataParam.mDatamatchSetting, widens each mAtNum byte
	/// to an int and replaces the group and reward lists, then moves on to the match program.
	/// </summary>
	void MODE_VSDATA_GET_SETTING_Proc() {
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.GetDatamatchSettingRepPacket result = task_.GetResult() as _NetTask.GetDatamatchSettingRepPacket;
			List<int> myAtNum = new List<int>();
			
			GameStatic.instance.vsDataParam.mDatamatchSetting.mDMatchID = (int)result.mDMatchID;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mDateFrom = (int)result.mDateFrom;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mDateTwrd = (int)result.mDateTwrd;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mPublishFrom = (int)result.mPublishFrom;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mPublishTwrd = (int)result.mPublishTwrd;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mHorsePowLowerLimit = result.mHorsePowLowerLimit;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mBonusPointType = result.mBonusPointType;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mBonusPointRatio = (int)result.mBonusPointRatio;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mItemUseLimit = result.mItemUseLimit;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mQualifyingResetLimit = result.mQualifyingResetLimit;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mRestorationResetLimit = result.mResetCountLimit;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mResetCountLimit = result.mResetCountLimit;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mResetDeckNeedCP = (int)result.mResetDeckNeedCP;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellMedalLimit = (int)result.mYellMedalLimit;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellSingleLimit = (int)result.mYellSingleLimit;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellFrameLimit = (int)result.mYellFrameLimit;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellSingleRatio = (int)result.mYellSingleRatio;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellFrameRatio = (int)result.mYellFrameRatio;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellObjectID = result.mYellObjectID;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellTargetRank = result.mYellTargetRank;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellTimeLimit = (int)result.mYellTimeLimit;
			GameStatic.instance.vsDataParam.DeckResetPayCp = GameStatic.instance.vsDataParam.mDatamatchSetting.mResetDeckNeedCP;
			foreach (byte dmNum in result.mAtNum)
			{
				int jun = ((int)dmNum);
				myAtNum.Add(jun);
			}
			GameStatic.instance.vsDataParam.mDatamatchSetting.mAtNum = myAtNum;
			
			GameStatic.instance.vsDataParam.mDatamatchSetting.mGroupLen = (int)result.mGroupLen;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mRewardLen = (int)result.mRewardLen;
			GameStatic.instance.vsDataParam.MGroup.Clear();
			GameStatic.instance.vsDataParam.MGroup.AddRange(result.mGroup);
			GameStatic.instance.vsDataParam.MReward.Clear();
			GameStatic.instance.vsDataParam.MReward.AddRange(result.mReward);
			
			task_.Term();
			task_ = null;
			mode_.Set(MODE.MODE_VSDATA_INFO);
		}
	}
	
	void MODE_VSDATA_GET_SETTING_Term() {
		
	}
	/// <summary>
	/// Decides whether to refetch the match program. With availability 1 the program is always
	/// fetched, and on boot with the owners flag the reload timer is also restarted. With
	/// availability 2 it is fetched only once UTC now has reached nextReloadVsDataTimeOnce and the
	/// owners flag is on, and the timer is moved forward. Any other case skips to system messages.
	/// </summary>
	void MODE_VSDATA_INFO_Init() {
		DateTime time = DOCMTimeUtil.UTCNow();
		if (GameContext.instance.mUserData.mDatamatchAvailable == 1 && bootOnce_ && GameStatic.getOwnersFlag())
		{
			Scene_MainMenu.setNextReloadVsDataTime();
			_NetTask.GetDatamatchProgramReqPacket packet = new _NetTask.GetDatamatchProgramReqPacket ();
			packet.mUserID	= GameContext.instance.mUserData.mUserID;
			task_ = new _NetTask.TaskBase( packet );
		}else if (GameContext.instance.mUserData.mDatamatchAvailable == 1 ||
				  (GameContext.instance.mUserData.mDatamatchAvailable == 2 && time >= VsDataParam.nextReloadVsDataTimeOnce && GameStatic.getOwnersFlag()))
		{
			if (time >= VsDataParam.nextReloadVsDataTimeOnce)
			{
				Scene_MainMenu.setNextReloadVsDataTime();
			}
			_NetTask.GetDatamatchProgramReqPacket packet = new _NetTask.GetDatamatchProgramReqPacket ();
			packet.mUserID	= GameContext.instance.mUserData.mUserID;
			task_ = new _NetTask.TaskBase( packet );
		}
		else
		{
			if (task_ != null)
			{
				task_ = null;
			}
			mode_.Set(MODE.MODE_GET_SYSTEM_MESSAGE);
		}
	}
	
	/// <summary>
	/// Sorts the programs with VsDataParam.CompareByUnixTime, then stores them with the blocks,
	/// day, program count and semifinalist count.
	/// </summary>
	void MODE_VSDATA_INFO_Proc() {
		while( task_ != null ) {
			task_.Proc();
			
			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				_NetTask.GetDatamatchProgramRepPacket result = task_.GetResult() as _NetTask.GetDatamatchProgramRepPacket;
				
				List<_NetTask.DMatchBlock> myBlock = new List<_NetTask.DMatchBlock>();
				List< _NetTask.DMatchProgram> myProgram = new List<_NetTask.DMatchProgram>();
				Array.Sort(result.mProgram, VsDataParam.CompareByUnixTime);
				
				myBlock.AddRange(result.mBlock);
				myProgram.AddRange(result.mProgram);
				
				mGameStx.vsDataParam.MBlock = myBlock;
				mGameStx.vsDataParam.MProgram = myProgram;
				mGameStx.vsDataParam.MDay = (int)result.mDay;
				mGameStx.vsDataParam.MProgramLen = (int)result.mProgramLen;
				mGameStx.vsDataParam.MSemifinalistNum = (int)result.mSemifinalistNum;
				
				task_.Term();
				task_ = null;
				mode_.Set(MODE.MODE_GET_SYSTEM_MESSAGE);
			}
			else if (stat == _NetTask.TaskBase.TASK_STAT.STAT_ERROR)
			{
				task_.Term();
				task_ = null;
				mode_.Set(MODE.MODE_GET_SYSTEM_MESSAGE);
			}
		}
	}
	
	void MODE_VSDATA_INFO_Term() {
		
	}
	
	/// <summary>
	/// Checks finished match results only for players with data match available and the owners flag
	/// on. Others go to kakuhen info.
	/// </summary>
	void MODE_GET_REWARD_FIX_Init() {
		if (GameContext.instance.mUserData.mDatamatchAvailable != 0 && GameStatic.getOwnersFlag())
		{
			_NetTask.GetRewardFixReqPacket packet = new _NetTask.GetRewardFixReqPacket ();
				packet.mUserID	= GameContext.instance.mUserData.mUserID;
				task_ = new _NetTask.TaskBase( packet );
		}else
		{
			if (task_ != null)
			{
				task_ = null;
			}
			mode_.Set(MODE.MODE_GET_KAKUHEN_INFO);
		}
	}

	public GameObject ownersCupResultAnimationPrefab;
	/// <summary>
	/// Set by the result animation's callback when the animation ends.
	/// </summary>
	bool vsDataRewardFlag;

	/// <summary>
	/// Plays the result animation for match blocks not yet shown. Each nonzero block is keyed by
	/// the decimal digits of mDay followed by mBlockType; example: day 7, block 3 gives 73, shown
	/// only if above the key saved in VSDATA_REWARD. If the last sorted entry is block type 4, only
	/// type 4 rows are added. Otherwise types 1 to 3 are added, with a semifinal mark when mRanking
	/// is at most mSemifinalistNum. The key of the last row above the saved key is stored.
	/// </summary>
	void MODE_GET_REWARD_FIX_Proc() {
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.GetRewardFixRepPacket result = task_.GetResult() as _NetTask.GetRewardFixRepPacket;
			
			_NetTask.DMatchPointInfo[] pointInfos = result.mPointInfo;
			Array.Sort(pointInfos, VsDataParam.CompareByInt);
			
			OwnersCupResultAnimation resultAnimation = null;
			long insertNum = 0;
			long rewardNum = 0;
			
			//報酬アニメーション 保存したローカル値を読み込み
			string rewardCheck = PlayerPrefs.GetString("VSDATA_REWARD");
			if (rewardCheck != string.Empty)
			{
				rewardNum = long.Parse(rewardCheck);
			}

			bool flg = pointInfos.Length > 0 && pointInfos[pointInfos.Length - 1].mBlockType == 4;
			foreach (_NetTask.DMatchPointInfo listdat in pointInfos)
			{
				//報酬アニメーション
				if (listdat.mBlockType != 0)
				{
					string nums = result.mDay.ToString() + listdat.mBlockType.ToString();
					long rewardKey = long.Parse(nums);
					if (rewardKey > rewardNum)
					{
						if (resultAnimation == null)
						{
							// The animation object is created at most once, on the first row above
							// the saved key.
							GameObject prefab = GameObject.Instantiate(ownersCupResultAnimationPrefab
							                                           ) as GameObject;
							resultAnimation = prefab.GetComponent<OwnersCupResultAnimation>();
							resultAnimation.callback = () =>
							{
								vsDataRewardFlag = true;
							};
						}
						if (flg == false)
						{
							if (listdat.mBlockType == 1 || listdat.mBlockType == 2)
							{
								resultAnimation.AddResult(listdat.mDeckName, (int)listdat.mRanking, listdat.mGroup, (listdat.mRanking <= result.mSemifinalistNum), listdat.mBlockType);
							}
							else if (listdat.mBlockType == 3)
							{
								resultAnimation.AddResult(listdat.mDeckName, (int)listdat.mRanking, listdat.mGroup, (listdat.mRanking <= result.mSemifinalistNum), listdat.mBlockType);
							}
						}
						else
						{
							if (listdat.mBlockType == 4)
							{
								resultAnimation.AddResult(listdat.mDeckName, (int)listdat.mRanking, listdat.mGroup, false, listdat.mBlockType);
							}
						}
						insertNum = rewardKey;
					}
				}
			}
			if (insertNum != 0)
			{
				PlayerPrefs.SetString("VSDATA_REWARD", insertNum.ToString());
			}
			
			task_.Term();
			task_ = null;
			mode_.Set(MODE.MODE_GET_KAKUHEN_INFO);
		}
	}
	
	void MODE_GET_REWARD_FIX_Term() {
		mode_.Set(MODE.MODE_GET_KAKUHEN_INFO);
	}
	
	/// <summary>
	/// Kakuhen gacha info is fetched on boot only; later entries go straight to MODE_MAIN.
	/// </summary>
	void MODE_GET_KAKUHEN_INFO_Init() {
		if (bootOnce_)
		{
			_NetTask.Get_Kakuhen_InfoReqPacket packet = new _NetTask.Get_Kakuhen_InfoReqPacket();
			packet.mUserID = GameContext.instance.mUserData.mUserID;
			task_ = new _NetTask.TaskBase(packet);
		}
		else
		{
			if (task_ != null)
			{
				task_ = null;
			}
			mode_.Set(MODE.MODE_MAIN);

		}
	}
	
	/// <summary>
	/// Hands the three kakuhen lists to GameContext and enters the main state.
	/// </summary>
	void MODE_GET_KAKUHEN_INFO_Proc() {
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.Get_Kakuhen_InfoRepPacket result = task_.GetResult() as _NetTask.Get_Kakuhen_InfoRepPacket;
			GameContext.instance.setKakuhenGachaInfo(result.mGatchaKakuhenInfo, result.mKakuhenOmakeInfo, result.mUserKakuhenInfo);
			
			task_.Term();
			task_ = null;
			mode_.Set(MODE.MODE_MAIN);
		}
	}
	
	void MODE_GET_KAKUHEN_INFO_Term() {
		
	}
	
	/// <summary>
	/// Set when the overall event check succeeded. Without it the notice manager ends at once.
	/// </summary>
	bool isEventOverAllOpen = false;
	/// <summary>
	/// Set from checkRegionReward. MODE_MAIN_Init plays the notice only when this is set and no
	/// club tutorial is starting.
	/// </summary>
	bool isEventOverAllNoticeMoveStart = false;
	/// <summary>
	/// Set when the event web page should open only after the notice animation ends.
	/// </summary>
	bool isEventOverAllHoldWebView = false;
	public GameObject eventOverAllNotice_;
	/// <summary>
	/// Runs the notice, then opens a held event web page. It waits a frame at a time until
	/// EventOverAllNotice reports the move ended, so the page never opens over the animation.
	/// </summary>
	System.Collections.IEnumerator StartEventOverAllNoticeManager()
	{
		if (isEventOverAllOpen == false)
		{
			yield break;
		}
		StartCoroutine(StartEventOverAllNotice());
		while (eventOverAllNotice_.GetComponent<EventOverAllNotice>().GeIsMoveEnd() == false)
		{
			yield return 0;
		}
		if (isEventOverAllHoldWebView == false)
		{
			yield break;
		}
		isEventOverAllHoldWebView = false;
		ShowEventWebView();
	}

	/// <summary>
	/// Waits for the common menu and, if it has a banner scroll, for the banner load to complete.
	/// It then gives the point and tiers to the notice and activates it.
	/// </summary>
	public System.Collections.IEnumerator StartEventOverAllNotice()
	{
		while (Scene_CommonMenu.findInstance() == null)
		{
			yield return 0;
		}
		Scene_CommonMenu commonMenu = Scene_CommonMenu.findInstance();
		GameObject bannar = commonMenu.mainMenuATProgress_.bannerScroll_;
		if (bannar != null)
		{
			BannerScroll bannerScroll = bannar.GetComponent<BannerScroll>();
			while (!bannerScroll.GetIsBannerLoadComp())
			{
				yield return 0;
			}
		}
		eventOverAllNotice_.GetComponent<EventOverAllNotice>().SetOverDisplayPoint(mGameCtx.mEventOverAllPoint, mGameCtx.mEventOverAllRewardData);
		eventOverAllNotice_.SetActive(true);
	}

	/// <summary>
	/// Opens the event web page, records when it was opened and clears the event reward flag that
	/// the race resend may have set.
	/// </summary>
	private void ShowEventWebView()
	{
		currentWebView = GameContext.openEventWeb ();
		mGameCtx.setOpenEventWebTime ();
		mGameCtx.setGetEventRewardFlag (false);
	}

	GameObject currentWebView;
	/// <summary>
	/// Finishes the entry. After the training tutorial, at most one page opens, in this priority:
	/// an updated world article, then the event page (held while the event notice plays), then the
	/// ranking page. A club tutorial for club role 0 that was not yet seen takes over both masks;
	/// otherwise the masks are destroyed and video offers are allowed. Load data is freed,
	/// bootOnce_ is cleared, friend data refreshes in the background and leftover purchases are
	/// consumed.
	/// </summary>
	void MODE_MAIN_Init()
	{
		if (mGameCtx.mQuestMng.isTrainingTutorailEnd())
		{
			bool startCorssModeTutorial = (mGameCtx.mUserData.mClubRoll == (_NetTask.CLUB_ROLL)0) && !GameStatic.getPrefBool(GameStatic.PrefKey.ClubTutorial);
			bool showEventOverAllNotice = isEventOverAllNoticeMoveStart && !startCorssModeTutorial;
			if(GameStatic.isWorldInfoUpdated(mGameCtx)){	// ワールド記事表示
				GameStatic.setWorldInfoUpdate(mGameCtx);
				currentWebView = WebView.openWebView(GameContext.createWorldMatchRankingURL(), false, false, null, null);
			} else if (mGameCtx.isOpenEventWeb()) {	// イベントページ
				if (showEventOverAllNotice) {
					isEventOverAllHoldWebView = true;
				} else {
					ShowEventWebView();
				}
			}else if (GameContext.isOpenRankingWeb ()) {
				currentWebView = GameContext.openRankingWeb ();
				GameContext.setOpenRankingtWebTime ();
				
			}

			if( startCorssModeTutorial ) {
				GameObject tutorial_100 = UnityEngine.Object.Instantiate( AssetBundleManager.ResourcesLoad("Quest/QUEST_TUTORIAL_100") ) as GameObject;
				if( null != tutorial_100 ) {
					tutorial_100.GetComponent<QUEST_TUTORIAL_100>().initialize( mask_, mask3D_ );
					mask_ = null;
					mask3D_ = null;
				}else{
					ObjectUtil.destroyGameObject( ref mask_ );
					ObjectUtil.destroyGameObject( ref mask3D_ );
				}
			}else{
				ObjectUtil.destroyGameObject( ref mask_ );
				ObjectUtil.destroyGameObject( ref mask3D_ );
				is_ATVideoCheck_tutorial = false;
			}
			Scene_CommonMenu.setInTutorial(false);
			StartCoroutine(loadEventBanner (true));
			if (showEventOverAllNotice) {
				StartCoroutine (StartEventOverAllNoticeManager ());
			}
		}
		else
		{
			ObjectUtil.destroyGameObject(ref mask_);
			ObjectUtil.destroyGameObject(ref mask3D_);
			Scene_CommonMenu.setInTutorial(true);
			StartCoroutine(loadEventBanner (false));
		}
		
		//使わない情報開放
		messageIDs_ = null;
		// Facility and message load data are dropped because nothing after MODE_LOAD reads them.
		buildedFlag = null;
		buildDist = null;
		bootOnce_ = false;
		
		// This local task is separate from the field task_, so fetchFriendData runs without
		// touching the state machine's request.
		_NetTask.TaskBase task_ = Scene_InfoFriend.createFriendUpdateTask();
		if (task_ != null)
		{
			StartCoroutine(fetchFriendData(task_));
		}

		InAppBilling.getInstance().consumeRemains();
	}
	/// <summary>
	/// Set once every facility is placed or the map manager reports ready. MODE_LOAD_Proc waits on
	/// it.
	/// </summary>
	bool isFacilityLoadEnd = false;
	/// <summary>
	/// Places facilities outward from the map center, one ring per call. The first call only
	/// measures each facility's Manhattan distance from the center. Each later call creates every
	/// unbuilt facility within buildR and widens the radius by 6. Example: with the center at 10,
	/// 10, a facility at 13, 5 has distance 8. It is skipped at radius 0 and 6 and built at radius
	/// 12, on the fourth call.
	/// </summary>
	void BuildFacilities()
	{
		if (mMapManagerScript.isLoadReady())
		{
			isFacilityLoadEnd = true;
			return;
		}

		Int2 center = mMapManagerScript.getCenterIndex();
		int length = mGameCtx.mUserData.mFacilities.Length;
		if (buildedFlag == null)
		{
			buildedFlag = new bool[length];
			buildDist = new int[length];
			for (int i = 0; length > i; ++i)
			{
				buildedFlag[i] = false;
				_NetTask.FacilityData userdata = mGameCtx.mUserData.mFacilities[i];
				int distX = Math.Abs(userdata.mPosX - center.x);
				int distY = Math.Abs(userdata.mPosY - center.y);
				buildDist[i] = distX + distY;
			}
		}
		else
		{
			if (buildNum >= mGameCtx.mUserData.mFacilities.Length)
			{
				//すべて生成終わっていたら終了
				isFacilityLoadEnd = true;
			}
			else
			{
				for (int i = 0; length > i; ++i)
				{
					if (!buildedFlag[i] && buildR >= buildDist[i])
					{
						mMapManagerScript.CreateFacility(mGameCtx.mUserData.mFacilities[i], false);
						buildedFlag[i] = true;
						++buildNum;
					}
				}
				buildR += 6;
			}
		}
	}

	/// <summary>
	/// Destroys the current dialog_ and makes a new sheet under this object at DialogZ. Callers
	/// store the result in dialog_, so only one sheet is on screen at a time.
	/// </summary>
	GameObject createSheet()
	{
		ObjectUtil.destroyGameObject(ref dialog_);
		GameObject dialog = (UnityEngine.Object.Instantiate(sheetPrefab) as GameObject);
		dialog.transform.parent = transform;
		dialog.transform.localPosition = new Vector3(0, 0, DialogZ);
		return (dialog);
	}
	public GameObject sheetPrefab;
	public GameObject stampPrefab;

	/// <summary>
	/// Reads the TEXT, ITEM, ID, NUM and URL fields from the message body and passes them to a new
	/// sheet, with OnClick as its handler.
	/// </summary>
	void CreateMessageWindow(string title, string body)
	{
		string message = MsgParser.getString(body, "TEXT");
		int item = MsgParser.getInt(body, "ITEM");
		int itemid = MsgParser.getInt(body, "ID");
		int num = MsgParser.getInt(body, "NUM");
		string url = MsgParser.getString(body, "URL");
		dialog_ = createSheet();
		dialog_.GetComponent<CampaignCommon>().set(item, num, itemid, title, message, url, OnClick);
	}
	/// <summary>
	/// Button 0 opens the body's URL, if any, in a web view and leaves the sheet open. Button 1
	/// closes the sheet and sets messageEnd_, so MODE_SYSTEM_MESSAGE_Proc moves on.
	/// </summary>
	void OnClick(GameObject dialog, int buttonNo)
	{
		switch (buttonNo)
		{
		case 0:
			if (messageBody_ != null)
			{
				string url = MsgParser.getString(messageBody_.mBody, "URL");
				if (!string.IsNullOrEmpty(url))
				{
					currentWebView = WebView.openWebView(url, true, false, null, null);
				}
			}
			break;
		case 1:
			messageEnd_ = true;
			ObjectUtil.destroyGameObject(ref dialog_);
			break;
		}
	}
	
	/// <summary>
	/// Waits 3.3 seconds after MODE_MAIN starts, then polls the friend update once per frame until
	/// a reply arrives. It syncs the reply on success, then refreshes the common menu's friend
	/// button.
	/// </summary>
	IEnumerator fetchFriendData(_NetTask.TaskBase task)
	{
		yield return new WaitForSeconds(3.3f);
		while (task != null)
		{
			task.Proc();
			_NetTask.TaskBase.TASK_STAT stat = task.GetStat();
			if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				_NetTask.FetchFriendDataRepPacket result = task.GetResult() as _NetTask.FetchFriendDataRepPacket;
				if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{
					_NetTask.FetchFriendDataReqPacket request = task.GetRequest() as _NetTask.FetchFriendDataReqPacket;
					_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(mGameCtx.mUserData);
					helper.Update(request, result);
				}
				task.Term();
				task = null;
			}
			yield return 0;
		}
		if (Scene_CommonMenu.findInstance())
		{
			Scene_CommonMenu.findInstance().resetFriendButton();
		}
	}
	
	/// <summary>
	/// Sends one special gift settings request through task_ and logs the outcome and mIsComeback.
	/// Nothing from the reply is stored.
	/// </summary>
	IEnumerator GetDatamatchYell()
	{
		_NetTask.GetSpecialGiftSettingReqPacket packet = new _NetTask.GetSpecialGiftSettingReqPacket ();
			packet.mUserID = mGameCtx.mUserData.mUserID;
		task_ = new _NetTask.TaskBase( packet );
		bool loop = true;
		Debug.Log("GetDatamatch:::::::::::::::::::");
		while (loop)
		{
		task_.Proc ();
			switch( task_.GetStat() ) {
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
			{
			loop = false;
			Debug.Log("GetDatamatch:**true");
				_NetTask.GetSpecialGiftSettingRepPacket result = task_.GetResult() as _NetTask.GetSpecialGiftSettingRepPacket;
				Debug.Log(mGameCtx.mUserData.mIsComeback);
			Debug.Log("GetDatamatch:**true");
			Debug.Log("GetDatamatch:**true");
			Debug.Log("GetDatamatch:**true");
			break;
			}
			case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
			Debug.Log("GetDatamatch:**false");
			loop = false;
			break;
			}
		}
		yield return 0;
	}
	
	
	/// <summary>
	/// Requests the yelled race result for replay race 321 through task_ and stops on a reply or an
	/// error. The reply is not stored.
	/// </summary>
	IEnumerator FetchYelledRaceResult()
	{
		_NetTask.FetchYelledRaceResultReqPacket packet = new _NetTask.FetchYelledRaceResultReqPacket ();
			packet.mUserID = mGameCtx.mUserData.mUserID;
			packet.mReplayRaceID = 321;
		task_ = new _NetTask.TaskBase( packet );
		bool loop = true;
		while (loop)
			{
		task_.Proc ();
			switch( task_.GetStat() ) {
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
			{
				_NetTask.FetchYelledRaceResultRepPacket result = task_.GetResult() as _NetTask.FetchYelledRaceResultRepPacket;
						loop = false;
						break;
					}
			case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
				loop = false;
						break;
			}
		}
		yield return 0;
	}
	
	/// <summary>
	/// Sends a yell of 100 medals with type 1 and identifier 1 for program 5404, and logs any
	/// result code other than success.
	/// </summary>
	IEnumerator YellDatamatchHorse()
	{
		_NetTask.YellDatamatchHorseReqPacket packet = new _NetTask.YellDatamatchHorseReqPacket ();
			packet.mUserID = mGameCtx.mUserData.mUserID;		
			packet.mDMatchProgramID = 5404;		
			packet.mYellType = 1;		
			packet.mYellIdentifier = 1;		
			packet.mMedalNum = 100;
		task_ = new _NetTask.TaskBase( packet );
		bool loop = true;
		Debug.Log("_応援登録:::::::::::::::::::");
		while(loop)
			{
			task_.Proc ();
			switch( task_.GetStat() ) {
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
			Debug.Log("_応援登録:::::::::::::::::::TT");
			loop = false;
			_NetTask.YellDatamatchHorseRepPacket result = task_.GetResult() as _NetTask.YellDatamatchHorseRepPacket;
				_NetTask.DMatchUserYell _DMatchUserYell = new _NetTask.DMatchUserYell();
				_NetTask.GamePoint _GamePoint = new _NetTask.GamePoint();
						if (result.mServerResult.reply_code != _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
						{
							Debug.Log("result.mServerResult.reply_code ::::"+result.mServerResult.reply_code);
						}
						break;
					case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
				Debug.Log("_応援登録:::::::::::::::::::FF");
				loop = false;
				break;
			}
		}

		yield return 0;
	}
	
	/// <summary>
	/// Requests yell history with mNum 10 and logs whether a reply or an error came back.
	/// </summary>
	IEnumerator GetYellHistory()
	{
		_NetTask.GetYellHistoryReqPacket packet = new _NetTask.GetYellHistoryReqPacket ();
			packet.mUserID = mGameCtx.mUserData.mUserID;
			packet.mNum = 10;
		task_ = new _NetTask.TaskBase( packet );
		bool loop = true;
		Debug.Log("応援履歴　:::::::::::::::::::");
		
		while(loop)
		{
				task_.Proc();
			switch( task_.GetStat() ) {
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				Debug.Log("応援履歴　TT:::::::::::::::::::");
				_NetTask.GetYellHistoryRepPacket result = task_.GetResult() as _NetTask.GetYellHistoryRepPacket;
				loop = false;
				break;
			case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
				Debug.Log("応援履歴　FF:::::::::::::::::::");
				loop = false;
				break;
			}
		}
		
		yield return 0;
	}
	
	void OnGUI()
	{
	}
	
	/// <summary>
	/// True for the first entry after launch or after OnReboot, and cleared in MODE_MAIN_Init. Many
	/// states read it to choose between the full boot path and the short one.
	/// </summary>
	static bool bootOnce_ = true;
	int mSendRewardCnt;
	int missionCnt;
	/// <summary>
	/// Requests mission status for the sent-reward notices.
	/// </summary>
	void MODE_MISSION_LAST_SEBD_REWARD_FETCH_Init()
	{
		task_ = null;
		_NetTask.UserMissionStatusReqPacket packet = new _NetTask.UserMissionStatusReqPacket();
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		task_ = new _NetTask.TaskBase(packet);
		if (task_ == null)
		{
			mode_.Set(MODE.MODE_DAILYMISSION_FETCH);
			return;
		}
	}

	/// <summary>
	/// One entry per mission whose sent-reward notice is still to be shown. Only the count of
	/// entries matters.
	/// </summary>
	private List<int> m_missionlastSendReward = new List<int>();

	/// <summary>
	/// Copies the mission status cores and sets the mission count in DailyMissionParam. On success
	/// a mission counts when bits 2, 4, 8 and 16 of mFlags are all set, or when bits 1 and 2 are
	/// both set, and its clear-message guard is reset. Example: flags 30 pass the first test, 3
	/// passes the second, and 5 passes neither. Any count leads to the sent-reward sheet; none
	/// leads to the mission fetch.
	/// </summary>
	void MODE_MISSION_LAST_SEBD_REWARD_FETCH_Proc()
	{
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.UserMissionStatusRepPacket result = task_.GetResult() as _NetTask.UserMissionStatusRepPacket;
			if (result.mMissionStatus == null)
			{
				task_.Term();
				task_ = null;
				mode_.Set(MODE.MODE_DAILYMISSION_FETCH);
				return;
			}
			_NetTask.MissionInfoCore[] missionInfoCore = result.mMissionStatus;
			missionInfoCore = new _NetTask.MissionInfoCore[result.mMissionInfoCoreLen];
			result.mMissionStatus.CopyTo(missionInfoCore, 0);
			DailyMissionParam.m_MissionMax = (int)result.mMissionInfoCoreLen;
			for (int i = 0; i < result.mMissionInfoCoreLen; i++)
			{
				Debug.Log("mid =  " + missionInfoCore[i].mMissionID);
				Debug.Log("mId[" + i + "]: " + missionInfoCore[i].mFlags);
			}
			task_.Term();
			task_ = null;
			if (result.mMissionStatus == null)
			{
				mode_.Set(MODE.MODE_DAILYMISSION_FETCH);
			}
			if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				for (int i = 0; i < result.mMissionInfoCoreLen; ++i)
				{
					bool a = ((missionInfoCore[i].mFlags & 4u) != 0) && ((missionInfoCore[i].mFlags & 8u) != 0) && ((missionInfoCore[i].mFlags & 16u) != 0) && ((missionInfoCore[i].mFlags & 2u) != 0);
					bool b = ((missionInfoCore[i].mFlags & 1u) != 0) && ((missionInfoCore[i].mFlags & 2u) != 0);
					if (a || b)
					{
						m_missionlastSendReward.Add(1);
						GameContext.mIsMissionClearMsg[i] = false;
					}
				}
			}
			if (m_missionlastSendReward.Count > 0)
			{
				mode_.Set(MODE.MODE_MISSION_LAST_SEBD_REWARD);
			}
			else if (m_missionlastSendReward.Count == 0)
			{
				mode_.Set(MODE.MODE_DAILYMISSION_FETCH);
			}
		}
	}
	/// <summary>
	/// Shows the sent-reward sheet with the title and text from DailyMissionParam.
	/// </summary>
	void MODE_MISSION_LAST_SEBD_REWARD_Init()
	{
		if (m_missionlastSendReward.Count == 0)
		{
			mode_.Set(MODE.MODE_DAILYMISSION_FETCH);
		}
		
		dialog_ = createSheet();
		dialog_.GetComponent<CampaignCommon>().set(0, 0, 0, DailyMissionParam.m_SendRewardMsgTitle, DailyMissionParam.m_SendRewardMsg, string.Empty, OnClickLastSendReward);
		mode_.Set(MODE.MODE_MISSION_LAST_SEBD_REWARD_END);
	}
	/// <summary>
	/// Each close removes one entry and shows the sheet again until the list is empty, then fetches
	/// missions.
	/// </summary>
	void OnClickLastSendReward(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			m_missionlastSendReward.RemoveAt(m_missionlastSendReward.Count - 1);
			if (m_missionlastSendReward.Count != 0)
			{
				mode_.Set(MODE.MODE_MISSION_LAST_SEBD_REWARD);
			}
			else
			{
				mode_.Set(MODE.MODE_DAILYMISSION_FETCH);
			}
			ObjectUtil.destroyGameObject(ref dialog_);
		}
	}

	/// <summary>
	/// Requests the current mission status after the notification step.
	/// </summary>
	void MODE_GET_DAILYMISSION_STATUS_Init()
	{
		task_ = null;
		_NetTask.UserMissionStatusReqPacket packet = new _NetTask.UserMissionStatusReqPacket();
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		task_ = new _NetTask.TaskBase(packet);
		if (task_ == null)
		{
			GoToEventOverAllCheck();
			return;
		}
	}
	
	/// <summary>
	/// Titles of newly cleared missions, each shown on its own sheet by
	/// MODE_GET_DAILYMISSION_CLEAR.
	/// </summary>
	private List<string> mMissionClearMessage = new List<string>();
	/// <summary>
	/// Writes each returned core into GameContext.mMissionInfo. For every mission with bit 4 of
	/// mFlags set and bit 8 clear, it adds the title once, guarded by
	/// GameContext.mIsMissionClearMsg until a later fetch resets the guard. A first mission ID of
	/// 0, or no new clears, leads to the event check.
	/// </summary>
	void MODE_GET_DAILYMISSION_STATUS_Proc()
	{
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.UserMissionStatusRepPacket result = task_.GetResult() as _NetTask.UserMissionStatusRepPacket;
			if (result.mMissionStatus == null)
			{
				GoToEventOverAllCheck();
				return;
			}
			_NetTask.MissionInfo[] missionInfo = new _NetTask.MissionInfo[result.mMissionStatus.Length];
			if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				for (int i = 0; i < result.mMissionInfoCoreLen; i++)
				{
					GameContext.instance.mMissionInfo[i].mMissionCore = result.mMissionStatus[i];
				}
				missionInfo = GameContext.instance.mMissionInfo;
				if (missionInfo[0].mMissionCore.mMissionID == 0)
				{
					GoToEventOverAllCheck();
					return;
				}
				for (int i = 0; i < result.mMissionInfoCoreLen; ++i)
				{
					bool b = ((missionInfo[i].mMissionCore.mFlags & 4u) != 0) && ((missionInfo[i].mMissionCore.mFlags & 8u) == 0);
					if (b)
					{
						//ここにクリア通知メッセージ
						if (!GameContext.mIsMissionClearMsg[i])
						{
							mMissionClearMessage.Add(missionInfo[i].mMissionTitle);
							GameContext.mIsMissionClearMsg[i] = true;
						}
					}
				}
			}
			if (mMissionClearMessage.Count > 0)
			{
				mode_.Set(MODE.MODE_GET_DAILYMISSION_CLEAR);
			}
			else if (mMissionClearMessage.Count == 0)
			{
				GoToEventOverAllCheck();
			}
		}
	}

	/// <summary>
	/// Shows the clear sheet for title number missionCnt. After the last one, the list and the
	/// counter are reset and the event check follows.
	/// </summary>
	void MODE_GET_DAILYMISSION_CLEAR_Init()
	{
		if (missionCnt < mMissionClearMessage.Count)
		{
			dialog_ = createSheet();
			dialog_.GetComponent<CampaignCommon>().set(0, 0, 0, DailyMissionParam.m_ClearMsgTitle, DailyMissionParam.MakeClearMsg(mMissionClearMessage[missionCnt]), string.Empty, OnClickDailyMissionClear);
			mode_.Set(MODE.MODE_GET_DAILYMISSION_END);
		}else if(mMissionClearMessage.Count <= missionCnt)
		{
			GoToEventOverAllCheck();
			missionCnt = 0;
			while (mMissionClearMessage.Count != 0)
			{
				mMissionClearMessage.RemoveAt(mMissionClearMessage.Count - 1);
			}
		}
	}
	/// <summary>
	/// Closing a clear sheet advances missionCnt to the next title.
	/// </summary>
	void OnClickDailyMissionClear(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(MODE.MODE_GET_DAILYMISSION_CLEAR);
			missionCnt++;
		}
	}

	/// <summary>
	/// Requests the mission list.
	/// </summary>
	void MODE_DAILYMISSION_FETCH_Init()
	{
		task_ = null;
		_NetTask.GetMissionInfoReqPacket packet = new _NetTask.GetMissionInfoReqPacket();
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		task_ = new _NetTask.TaskBase(packet);
		if (task_ == null)
		{
			GoToEventOverAllCheck();
			return;
		}
	}
	/// <summary>
	/// Titles of missions to announce in the notification sheet.
	/// </summary>
	private List<string> m_missionTitle = new List<string>();
	/// <summary>
	/// Clears the DailyMissionParam keys, then on success stores the list in
	/// GameContext.mMissionInfo. A mission is announced when mFlags is exactly 1, when bits 4 and 1
	/// are set with bit 8 clear, or when bits 1 and 2 are set, and its clear-message guard is
	/// reset. Example: flags 5 match the second test. An empty list, a null list, a first ID of 0
	/// or a failed reply lead to the event check.
	/// </summary>
	void MODE_DAILYMISSION_FETCH_Proc()
	{
		task_.Proc();
		
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			DailyMissionParam.DeleteKye();
			
			_NetTask.GetMissionInfoRepPacket result = task_.GetResult() as _NetTask.GetMissionInfoRepPacket;
			if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				_NetTask.MissionInfo[] missionInfo = result.mMissionInfos;
				DailyMissionParam.m_MissionMax = (int)result.mMissionInfosLen;
				if (result.mMissionInfosLen <= 0)
				{
					GoToEventOverAllCheck();
					return;
				}
				if (missionInfo == null)
				{
					GoToEventOverAllCheck();
					return;
				}

				GameContext.instance.mMissionInfo = missionInfo;
				if (missionInfo[0].mMissionCore.mMissionID == 0)
				{
					GoToEventOverAllCheck();
					return;
				}
				for (int i = 0; i < missionInfo.Length; i++)
				{
					if (missionInfo[i].mMissionCore.mMissionID != 0)
					{
						if (missionInfo[i].mMissionCore.mFlags == 1u)
						{
							m_missionTitle.Add(missionInfo[i].mMissionTitle);
							GameContext.mIsMissionClearMsg[i] = false;
						}
						else if ((missionInfo[i].mMissionCore.mFlags & 4u) != 0 && (missionInfo[i].mMissionCore.mFlags & 8u) == 0 && (missionInfo[i].mMissionCore.mFlags & 1u) != 0)
						{
							m_missionTitle.Add(missionInfo[i].mMissionTitle);
							GameContext.mIsMissionClearMsg[i] = false;
						}
						else if ((missionInfo[i].mMissionCore.mFlags & 1u) != 0 && (missionInfo[i].mMissionCore.mFlags & 2u) != 0)
						{
							m_missionTitle.Add(missionInfo[i].mMissionTitle);
							GameContext.mIsMissionClearMsg[i] = false;
						}
					}
				}
				
				mode_.Set(MODE.MODE_DAILYMISSION_NOTIFICATION);
			}
			else
			{
				GoToEventOverAllCheck();
			}
		}
	}

	/// <summary>
	/// With titles collected, it builds the text from the mission list, appends the multi-mission
	/// line when a second mission exists and shows one sheet. With no titles, it goes straight to
	/// the status check.
	/// </summary>
	void MODE_DAILYMISSION_NOTIFICATION_Init()
	{
		if (m_missionTitle.Count == 0)
		{
			mode_.Set(MODE.MODE_GET_DAILYMISSION_STATUS);
			return;
		}
		_NetTask.MissionInfo[] missionInfo = GameContext.instance.mMissionInfo;
		string str = string.Empty;
		if (missionInfo[0].mMissionCore.mMissionID != 0)
		{
			str = DailyMissionParam.MakeDailyNotificationMsg(missionInfo);
		}
		//複数ミッション通知
		if (missionInfo[1].mMissionCore.mMissionID != 0)
		{
			str += DailyMissionParam.MakeMultiNotificationMsg();
		}
		dialog_ = createSheet();
		dialog_.GetComponent<CampaignCommon>().set(0, 0, 0, DailyMissionParam.m_NotificationMsgTitle, str, string.Empty, OnClickDailyMission);
		mode_.Set(MODE.MODE_DAILYMISSION_END);
	}

	/// <summary>
	/// Event points are fetched only after the training tutorial; before that, the chain skips to
	/// the match reward check.
	/// </summary>
	private void GoToEventOverAllCheck()
	{
		if (!mGameCtx.mQuestMng.isTrainingTutorailEnd())
		{
			mode_.Set(MODE.MODE_GET_REWARD_FIX);
			return;
		}
		else
		{
			mode_.Set(MODE.MODE_CHECK_EVENT_OVER_ALL_OPEN);
		}
	}
	
	/// <summary>
	/// Closing the notice resets missionCnt, clears the titles and moves to the mission status
	/// check.
	/// </summary>
	void OnClickDailyMission(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(MODE.MODE_GET_DAILYMISSION_STATUS);
			missionCnt = 0;
			while (m_missionTitle.Count != 0)
			{
				m_missionTitle.RemoveAt(m_missionTitle.Count - 1);
			}
		}
	}

	public GameObject m_gui_camera;
	public GameObject missionClear_;
	GameObject missionClearIcon_;
	MapManagerScript mMapManagerScript;
	
	public Camera mainCamera_;

	
	const float RetryResultTime = 2.5f;
	
	/// <summary>
	/// Converts to UTC and returns whole seconds since the Unix epoch, dropping any fraction.
	/// Example: a time 100.5 seconds after the epoch gives 100.
	/// </summary>
	private ulong FromDateTime(DateTime dateTime)
	{
		TimeSpan ts = dateTime.ToUniversalTime() - UNIX_EPOCH;
		return (ulong)ts.TotalSeconds;
	}
	
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
	/// <summary>
	/// Adds the seconds to the epoch moment marked as local time, so no time zone conversion is
	/// applied.
	/// </summary>
	private DateTime FromUnixTime(ulong unixTime)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(unixTime);
	}
	
	/// <summary>
	/// Returns the UTF-8 bytes of the string as Base64. Example: "A" gives "QQ==".
	/// </summary>
	private string EncodeToBase64(string target)
	{
		byte[] data = Encoding.UTF8.GetBytes(target);
		return (Convert.ToBase64String(data));
	}
	
	/// <summary>
	/// Reverses EncodeToBase64. Input that is not valid Base64 throws FormatException.
	/// </summary>
	private string DecodeFromBase64(string target)
	{
		byte[] data = Convert.FromBase64String(target);
		return (Encoding.UTF8.GetString(data));
	}

	/// <summary>
	/// States of the entry chain. The values roughly follow the order of a boot entry, but
	/// transitions happen only through explicit mode_.Set calls, and several states are skipped or
	/// revisited.
	/// </summary>
	enum MODE
	{
		MODE_INIT = 0,
		MODE_RELOAD = 1,
		MODE_RETRY_RACEPACKET = 2,
		MODE_RETRY_RACERESULT = 3,
		MODE_RETRY_COMMPACKET = 4,
		MODE_RETRY_COMMRESULT = 5,
		MODE_SPECIAL_CARD = 6,
		MODE_AROUSAL_CARD = 7,
		MODE_SPECIALGIFT_SETTING = 8,
		MODE_EVENT_EPBONUS = 9,
		MODE_GET_PENDINGOBJECT = 10,
		MODE_SYSTEM_FLAG = 11,
		MODE_VSDATA_GET_SETTING = 12,
		MODE_VSDATA_INFO = 13,
		MODE_GET_SYSTEM_MESSAGE = 14,
		MODE_UPDATE_QUEST = 15,
		MODE_LOAD = 16,
		MODE_SYSTEM_MESSAGE_SELECT = 17,
		MODE_SYSTEM_MESSAGE = 18,
		MODE_LOGIN_STAMP = 19,
		MODE_OWNERRANK = 20,
		MODE_WORLDRANKMATCH = 21,
		MODE_ACHIEVEMENT_FETCH = 22,
		MODE_ACHIEVEMENT_REWARD = 23,
		MODE_ACHIEVE_GRADE_FETCH = 24,
		MODE_ACHIEVE_GRADE_REWARD = 25,
		MODE_PRESENT_FETCH = 26,
		MODE_PRESENT_GETINIT = 27,
		MODE_PRESENT_GET = 28,
		MODE_PRESENT_ERROR = 29,
		MODE_HEART_FETCH = 30,
		MODE_HEART_GET = 31,
		MODE_HEART_RESULT = 32,
		MODE_OWNERGRADE_GET = 33,
		MODE_QUEST_MESSAGE = 34,
		MODE_FRIEND_MESSAGE = 35,
		MODE_RANKTOP = 36,
		MODE_DAILYMISSION_FETCH = 37,
		MODE_DAILYMISSION_NOTIFICATION = 38,
		MODE_DAILYMISSION_END = 39,
		MODE_GET_DAILYMISSION_STATUS = 40,
		MODE_GET_DAILYMISSION_CLEAR = 41,
		MODE_GET_DAILYMISSION_END = 42,
		MODE_MISSION_LAST_SEBD_REWARD_FETCH = 43,
		MODE_MISSION_LAST_SEBD_REWARD = 44,
		MODE_MISSION_LAST_SEBD_REWARD_END = 45,
		MODE_CHECK_EVENT_OVER_ALL_OPEN = 46,
		MODE_GET_EVENT_OVER_ALL_INFO = 47,
		MODE_GET_EVENT_OVER_ALL_REGION_POINT = 48,
		MODE_GET_REWARD_FIX = 49,
		MODE_GET_KAKUHEN_INFO = 50,
		MODE_MAIN = 51
	}
	
}
