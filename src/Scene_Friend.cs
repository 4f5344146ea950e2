/*
 * Runs the scene for visiting another user's map. It works out which user is visited, fetches that
 * user's visiting data from the server when it was not handed over, builds their facilities, fills
 * in name, icon, nickname and rank, and fades in from black. Update drives mode_ each frame, and
 * the MODE_*_Init, _Proc and _Term handlers run through it: INIT, FRIEND_CHECK, then either
 * straight to FADE_IN or through LOAD and BEFORE_MAIN, then MAIN. A friend-request button starts a
 * FriendRequestBeFriend child sequence, and the return button shows a short message before
 * switching to the main scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using _NetTask;
using TwitterNoAuth;

using Util;


public class Scene_Friend : MonoBehaviour {
	/// <summary>
	/// Scene states; FRIEND_CHECK jumps straight to MODE_FADE_IN when visiting data was handed
	/// over, otherwise the flow passes through MODE_LOAD and MODE_BEFORE_MAIN.
	/// </summary>
	private enum MODE
	{
		MODE_INIT = 0,
		MODE_FRIEND_CHECK,
		MODE_LOAD,
		MODE_BEFORE_MAIN,
		MODE_FADE_IN,
		MODE_MAIN,
		MODE_GETUSER,
	}
	/////////////////////////////////////////
	//　フレンド情報トレーニング画面シーン
	/////////////////////////////////////////
	
	//名前（主テキストフィールド）
	public SpriteText name_;
	//ニックネーム
	public SpriteText nickName_;
	//レベル
	public SpriteText level_;	
	/// <summary>
	/// Shows the request state: the request prompt, the pending text, or empty for any other status
	/// or when opened from a request.
	/// </summary>
	public SpriteText friendStatus_;
	//アイコン
	public SimpleSprite ownerIcon_;
	
	//フレンド申請ボタン
	public UIButton buttonFriend_;
	public UIButton buttonReturn_;

	//オーナーボタン
	private GameObject buttonOwner_;
	static readonly Vector3	OwnerButtonPos = new Vector3(-245, 220, -0.4f);
	
	//FOV調整用
	public Camera mainCamera_;

	// メッセージ
	private GameObject	messageDialog_ = null;

	/// <summary>
	/// User ID of the visited user, shared statically: Start first sets it to the player's own ID,
	/// FRIEND_CHECK replaces it with the ID from handed-over visiting data, and BEFORE_MAIN sends
	/// it in the fetch request. While it equals the player's own ID, OnClickFriend does nothing.
	/// </summary>
	public static uint mFriendID = 0;

	/// <summary>
	/// The player's own friend-list entry for the visited user, or null when that user is not in
	/// the list or no visiting data was handed over.
	/// </summary>
	private FriendData					friend_ = null;
	public GameObject					bgmPrefab_;
	private AudioFadeEffect				bgm_;

	/// <summary>
	/// Non-null only after the data was handed over by message or returned OK by the server; setUI
	/// and the friend request depend on it.
	/// </summary>
	private VisitingData				visitingData_;

	private MapManagerScript			mMapManagerScript;

	/// <summary>
	/// These statics are copied from the visiting data in init() so they outlive this instance;
	/// mCurrentHelping is reset to 0 in Start.
	/// </summary>
	public static uint					mHelpMaxCount = 0;
	public static uint					mHelpingHandLen = 0;
	public static ulong 				mRecoverTime = 0;

	/// <summary>
	/// True once a request is pending or not possible (already requested, already friends, opened
	/// from a request, or a request just succeeded); while true, setUI leaves the friend button
	/// hidden and OnClickFriend does nothing.
	/// </summary>
	private bool 						sentBeFriend_ = false;

	private FacilityData[]				mFacilities = null;

	public static uint					mCurrentHelping = 0;

	private Mode<Scene_Friend, MODE>	mode_;

	//フェードアニメ用
	private Color	colorLerp_ = Color.black;
	/// <summary>
	/// fadeTex_ is drawn over the whole screen on every OnGUI, tinted by colorLerp_, which starts
	/// opaque black so the scene stays covered until MODE_FADE_IN clears it over fadeTime seconds.
	/// </summary>
	public	Texture2D	fadeTex_;
	private const float fadeTime = 1.0f;
	private float currentTime = 0;

	//通信オブジェクト
	private TaskBase	task_ = null;

	public FriendData Friend {
		get {
			return friend_;
		}
	}
	
	/////////////////////////////////////////
	//　初期化
	/////////////////////////////////////////
	void Awake() {
		//アセットのアンロード
		GameContext.unloadAssets();
		
		this.bgm_ = null;

		// The map manager must already exist in the loaded scene under this exact name; init()
		// uses it to create the visited user's facilities.
		this.mMapManagerScript = GameObject.Find("MapManagerPrefab").GetComponent<MapManagerScript>();

		this.mode_ = new Mode<Scene_Friend, MODE>(this);
		this.mode_.Set(MODE.MODE_INIT);
		
	}
	
	/// <summary>
	/// Terminates a fetch request still in flight if the scene is torn down before BEFORE_MAIN
	/// finished.
	/// </summary>
	void OnDestroy()
	{
		if(task_ != null){
			task_.Term();
			task_ = null;
		}
	}
	//Unityコールバック
	IEnumerator Start() {
		//ログ system_log.html のログ　・トレーニング
		LogObject.addEnterLog(LogObject.LogPrefKey.LogTrainFriend);
		
		LevelLoader.startWipeOut();

		mCurrentHelping = 0;

		messageDialog_ = null;
		
		//ボタンコールバック
		this.buttonReturn_.SetValueChangedDelegate(this.OnClickReturn);
		this.buttonReturn_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System,(int)AudioDB.System.ok);
		
		mFriendID = GameContext.instance.mUserData.mUserID;
		
		//BGMを鳴らす
		GameObject bgmObj = Instantiate(this.bgmPrefab_) as GameObject;
		// Parenting places the BGM object under this scene object's hierarchy.
		bgmObj.transform.parent = this.transform;
		this.bgm_ = bgmObj.GetComponent<AudioFadeEffect>();
		this.bgm_.play();
		
		yield return 0;
		
		GameContext context = GameContext.instance;
		//メインカメラ
		context.setMainCamera(this.mainCamera_);
	}
	
	#region UpdateProc
	void Update() {
		this.mode_.Proc();
	}
	#endregion
	
	#region DrawProc
	void OnGUI() {
		Color temp = GUI.color;
		GUI.color = colorLerp_;
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),fadeTex_);
		GUI.color = temp;
	}
	
	#endregion
	
	/////////////////////////////////////////////
	//	ステート
	/////////////////////////////////////////////
	private void MODE_INIT_Init() {
		mode_.Set(MODE.MODE_FRIEND_CHECK);
	}
	/// <summary>
	/// Consumes the messages left by the previous scene: VisitingData fixes the visited ID and lets
	/// the friend list be searched, and Param0 tells where the screen was opened from. The friend's
	/// status decides the status text and whether the friend button stays active. Handed-over data
	/// goes straight to building and fade-in; otherwise the data is fetched in BEFORE_MAIN.
	/// </summary>
	private void MODE_FRIEND_CHECK_Init() {
		GameContext ctx = GameContext.instance;
		UserData u = ctx.mUserData;
		friend_ =  null;
		
		object	data = null;
		
		if (ctx.receiveMessage(GameContext.MessageID.VisitingData, ref data)) {
			visitingData_ = data as VisitingData;
			if(visitingData_ != null){
				mFriendID = visitingData_.mFriendID;
			}
			// Linear search over the first mFriendDataLen entries; the first entry whose user ID
			// matches wins.
			if (u.mFriendDataLen != 0) {
				//フレンドデータから
				for(uint i=0; i<u.mFriendDataLen; ++i){
					if (mFriendID == u.mFriendData[i].mUserID) {
						friend_ = u.mFriendData [i];
						break;
					}
				}
				
			}
		}

		object o = null;
		FriendInfoDialog.FromType type = FriendInfoDialog.FromType.None;
		// Param0 is unboxed as a FromType; with no such message the type stays None.
		if (ctx.receiveMessage(GameContext.MessageID.Param0, ref o)) {
			type = (FriendInfoDialog.FromType)(o);
		}

		sentBeFriend_ = false;
		TextTable tt = GameStatic.instance.getTable	(GameStatic.TableID.CommonText);
		if (friend_ != null) {
			if (friend_.mFriendStatus == FRIEND_STATUS.FRIEND_STATUS_NONE) {
				this.friendStatus_.Text	= tt.get("FriendRequest");

				this.buttonFriend_.SetValueChangedDelegate(this.OnClickFriend);
				this.buttonFriend_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System,(int)AudioDB.System.ok);
			}
			else if (friend_.mFriendStatus == FRIEND_STATUS.FRIEND_STATUS_REQUEST) {
				sentBeFriend_ = true;
				this.friendStatus_.Text	= tt.get("InFriendRequest");
				buttonFriend_.gameObject.SetActive(false);
			}
			else {
				sentBeFriend_ = true;
				this.friendStatus_.Text	= string.Empty;
				buttonFriend_.gameObject.SetActive(false);
			}
			this.name_.Text = friend_.mUserName;
			uint	ownerRank;
			float	ownerExpSec;
			// Only the rank output is used, derived from the friend's experience points.
			DOCMStringUtil.getOwnerRankExpString(friend_.mEXP, out ownerRank, out ownerExpSec );
			this.level_.Text = ownerRank.ToString();
		}
		else if (type == FriendInfoDialog.FromType.FromRequest) {
			sentBeFriend_ = true;
			this.friendStatus_.Text = string.Empty;
			buttonFriend_.gameObject.SetActive(false);
		}
		else {
			buttonFriend_.Text = tt.get("FriendRequest");
		}

		if (visitingData_ != null) {
			this.init();
			this.setUI();
			this.mode_.Set(MODE.MODE_FADE_IN);

		} else {
			this.mode_.Set(MODE.MODE_LOAD);
		}
	}
	
	/// <summary>
	/// Copies the visiting data into the shared statics and asks the map manager to create each
	/// facility in array order; it needs visitingData_ and its facility and helping-hand arrays to
	/// be non-null.
	/// </summary>
	private void init() {
		mFacilities = visitingData_.mFacilities;
		mHelpMaxCount = visitingData_.mHelpMaxCount;
		mRecoverTime = visitingData_.mRecoverTime;
		mHelpingHandLen = (uint)visitingData_.mHelpingHand.Length;

		for (int i = 0; i < mFacilities.Length; i++) {
			this.mMapManagerScript.CreateFacility(mFacilities[i],true);
		}

	}
	
	/// <summary>
	/// Fills name, cached icon, nickname and rank from the visiting data, overwriting what
	/// FRIEND_CHECK took from the friend entry. The friend button is activated and wired only while
	/// no request is pending, and hidden when there is no visiting data.
	/// </summary>
	private void setUI() {
		if (visitingData_ != null) {
			this.name_.Text = visitingData_.mFriendName;
			// アピールにあるアイコン
			Texture2D		icon = IconCaches.instance.find(visitingData_.mFriendID);
			ObjectUtil.setTextureToSprite(this.ownerIcon_, icon);
			
			int 		ownerClassIndex = Mathf.Clamp((int)visitingData_.mOwnerClass, 0, 26);
			// ニックネーム
			this.nickName_.Text = DOCMStringUtil.getOwnerNickName( visitingData_.mPlayData.mNickName );
			// ランク
			uint	ownerRank = OwnerRankExpTable.GetRank( visitingData_.mEXP );
			this.level_.Text = ownerRank.ToString();

			if (!sentBeFriend_) {
				buttonFriend_.gameObject.SetActive(true);
				this.buttonFriend_.SetValueChangedDelegate(this.OnClickFriend);
				this.buttonFriend_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System,(int)AudioDB.System.ok);
			}
		} else {
			buttonFriend_.gameObject.SetActive(false);
		}

		this.buttonReturn_.SetValueChangedDelegate(this.OnClickReturn);
	}
	private void MODE_LOAD_Init() {
	}
	/// <summary>
	/// result is always true, so the first Proc moves on to BEFORE_MAIN.
	/// </summary>
	private void MODE_LOAD_Proc() {
		bool	result = true;

		if (result == true) {
			this.mode_.Set(MODE.MODE_BEFORE_MAIN);
		}
	}
	private void MODE_LOAD_Term() {
		
		
	}

	
	/// <summary>
	/// With a player user ID of 0 no request is sent and the scene fades in without visiting data.
	/// </summary>
	private void MODE_BEFORE_MAIN_Init() {
		print("MODE_BEFORE_MAIN");
		
		this.BuildFacilities();

		//通信
		if (GameContext.instance.mUserData.mUserID != 0) {
			FetchVisitingDataReqPacket req = new FetchVisitingDataReqPacket();
			req.mUserID = GameContext.instance.mUserData.mUserID;
			req.mFriendID = mFriendID;
			
			task_ = new TaskBase(req);
		}else{
			this.mode_.Set(MODE.MODE_FADE_IN);
		}
	}
	
	/// <summary>
	/// Polls the request each frame until STAT_DONE. On an OK reply the returned data is built and
	/// shown; on any other reply code nothing is built, yet the scene still fades in.
	/// </summary>
	private void MODE_BEFORE_MAIN_Proc() {
		if(task_ == null){
			return;
		}
		task_.Proc();
		
		TaskBase.TASK_STAT stat = task_.GetStat();

		if (stat != TaskBase.TASK_STAT.STAT_DONE) {
			return;
		}
		
		FetchVisitingDataRepPacket rep = (task_.GetResult()) as FetchVisitingDataRepPacket;
		
		if(rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK){
			//おでかけ野菜の情報
			visitingData_ = rep.mVisitingData;
			init();
			setUI();
		}
		
		this.mode_.Set(MODE.MODE_FADE_IN);
	}
	
	/// <summary>
	/// Runs on leaving the state and releases the finished task.
	/// </summary>
	private void MODE_BEFORE_MAIN_Term() {
		if(task_ != null){
			task_.Term();
			task_ = null;
		}
	}
	private void MODE_FADE_IN_Init() {
		currentTime = 0.0f;
	}
	/// <summary>
	/// Example: with fadeTime 1.0 and 0.25 s elapsed, the overlay is a quarter of the way from
	/// black to clear; past 1.0 s the scene enters MODE_MAIN, and Color.Lerp clamps any overshoot
	/// to fully clear.
	/// </summary>
	private void MODE_FADE_IN_Proc() {
		currentTime += Time.deltaTime;
		colorLerp_ = Color.Lerp(Color.black, Color.clear, currentTime/fadeTime);
		if(currentTime > fadeTime){
			this.mode_.Set(MODE.MODE_MAIN);
		}
	}
	
	private void MODE_MAIN_Init() {
	}

	private void BuildFacilities () {
	}


	/// <summary>
	/// Ignored while a friend-request sequence child exists or a message dialog is up, which also
	/// keeps a second click from starting another return.
	/// </summary>
	private void OnClickReturn(IUIObject obj)
	{
		FriendRequestBeFriend seq = gameObject.GetComponentInChildren<FriendRequestBeFriend>();
		if(null != seq){
			return;
		}
		if(messageDialog_ == null){
			doReturn();
		}
	}
	
	/// <summary>
	/// Acts only when the visited user is someone else, no request is pending, no sequence is
	/// running and visiting data exists.
	/// </summary>
	void OnClickFriend(IUIObject obj) {
		if (mFriendID != GameContext.instance.mUserData.mUserID && !sentBeFriend_) {
			FriendRequestBeFriend seq = gameObject.GetComponentInChildren<FriendRequestBeFriend>();
			if(null != seq){
				return;
			}
			
			if (visitingData_ != null) {
				//フレンドになろうとしていればLastPlayはOwner.DataのLastPlayとする.
				int				friendNum = 0;
				FriendData[]	friendData = GameContext.instance.mUserData.mFriendData;
				FriendData		ownerUser = null;
				
				// Counts occupied friend slots (user ID 0 marks an empty one) and keeps the
				// visited user's entry to pass its last-play time; without an entry 0 is passed.
				foreach (FriendData fd in friendData) {
					if (fd.mUserID == 0) {
						continue;
					}
					
					++friendNum;
					
					if (fd.mUserID == visitingData_.mFriendID) {
						ownerUser = fd;
					}
				}
				
			//フレンド申請ダイアログのシーケンスを始める
				//シーケンスを作る
				GameObject		go = new GameObject();
				go.transform.parent = this.transform;
				go.name = "BeFriend";
				seq = go.AddComponent<FriendRequestBeFriend>();
				seq.set(visitingData_.mFriendID,
				                   		 visitingData_.mFriendName,
				                   		 visitingData_.mTwitterID,
				                   		 visitingData_.mEXP,
				                   		 friendNum,
				                   		 APOLLO_FRIEND_REQ_TYPE.AFRT_FROM_VISIT,
										 visitingData_.mSendBravoData.mSendID,
				                   		(ulong)((ownerUser == null) ? (0L) : (long)ownerUser.mLastPlay),
				               			 new FriendRequestBeFriend.OnFinish(OnFinishBeFriend));
			}
			
		}
	}

	public void returnToMine() {
		//シーン遷移
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}

	/// <summary>
	/// Removes the return message dialog, if any, and clears the reference so OnClickReturn accepts
	/// clicks again.
	/// </summary>
	public void cancelReturn() {
		if (messageDialog_ != null) {
			UnityEngine.Object.Destroy(messageDialog_);
			messageDialog_ = null;
		}
	}
	
	
	/// <summary>
	/// Shows the return message without a title, replacing any earlier dialog, hands the BGM over
	/// with stopOverScene, then waits 1.5 s in waitReturn before removing the dialog and changing
	/// to the main scene.
	/// </summary>
	public void doReturn(){
		string message = GameStatic.instance.getTable (GameStatic.TableID.CommonText).get("MsgRetMine");
		GameObject  dialog = CommonDialog.createInstance(string.Empty, message, -22.0f);
		
		ObjectUtil.destroyGameObject(ref messageDialog_);
		messageDialog_ = dialog;

		if (bgm_ != null) {
			bgm_.stopOverScene();
			bgm_ = null;
		}

		StartCoroutine(waitReturn());
	}
	
	private IEnumerator waitReturn() {

		yield return new WaitForSeconds(1.5f) ;
		
		ObjectUtil.destroyGameObject(ref messageDialog_);
		
		//シーン遷移
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}

	/// <summary>
	/// On success marks the request as pending, hides and disables the friend button and shows the
	/// pending text; the sequence object is destroyed either way.
	/// </summary>
	public void OnFinishBeFriend(GameObject seq, bool success)
	{
		if(success){
			sentBeFriend_ = true;
			buttonFriend_.gameObject.SetActive(false);
			TextTable tt = GameStatic.instance.getTable	(GameStatic.TableID.CommonText);
			this.friendStatus_.Text = tt.get("InFriendRequest");
			buttonFriend_.controlIsEnabled = false;
		}
		
		GameObject.Destroy(seq);
	}

	public static uint getFriendID(){
		return mFriendID;
	}
}
