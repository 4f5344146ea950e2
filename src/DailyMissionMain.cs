/*
 * Drives a profile screen inside the data center. Start fills the inherited profile display from
 * GameContext user data and wires each button to a handler. It then starts a coroutine that reads
 * the inventory to decide whether icon upload is unlocked. dialog_ is one shared slot for the
 * comment, icon-lock, rank-name and result dialogs, so handlers that would open one return early
 * while it is set. Scene changes go through parent_. A title change flows from the rank dialog
 * callback into a coroutine that sends the request, syncs user data and then shows the new title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using _NetTask;

public class DailyMissionMain : PlayDataBase
{

	/// <summary>
	/// Inventory object type whose count decides whether custom owner icons are unlocked.
	/// </summary>
	private const uint IconEditObjectType = 1014;

	/// <summary>
	/// Owner class read in Awake; OnEnable shows the weekly bar only for values of 7 and up.
	/// </summary>
	private int rank_;


	public UIButton sraButton_;
	public UIButton raceButton_;
	public UIButton  closeButton_;
	public UIButton  commentButton_;
	public UIButton  iconUploadButton_;

	public UIButton  changeRankButton_;
	public GameObject      seqProfilePrefab_;		// コメント画面
	public GameObject      changeRankNameDialogPrefab_;		// 称号変更ダイアログ
	public GameObject      ownerRankBonusNextPrefab_;						// 称号特典
	private bool unlockCreateOwnerIcon_;
	private GameObject dialog_ = null;
	private GameObject bonusDialog_ = null;

	public GameObject weeklyBar_;

	public UIButton nextRewardButton_;

	public Scene_DataCenter parent_;



	// ダイアログ終了
	void OnClickDialog(GameObject dialog, int buttoNo)
	{
		// A negative button number leaves the dialog open.
		if (buttoNo >= 0){
			ObjectUtil.destroyGameObject(ref dialog_);
		}
	}

	// ランク変更名ダイアログ終了
	void OnClickRankDialog(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0){
			// Button 0 opens the next-title bonus dialog on top and keeps dialog_ alive; any other
			// nonnegative button closes dialog_.
			if (buttonNo == 0)
                {
				// 次の称号表示
				bonusDialog_ = Instantiate(ownerRankBonusNextPrefab_) as GameObject;
				bonusDialog_.GetComponent<OwnerRankBonusNext>().setOnClick(OnClickRankBonusDialog);
			}else{
				ObjectUtil.destroyGameObject(ref dialog_);
			}
		}
	}

	// 次の称号へボタン
	private void OnClickNextReward(IUIObject obj){
		// The owner rank display is hidden while the bonus dialog is up, and
		// OnClickRankBonusDialog shows it again.
		if(ownerRank_)
		{
			ownerRank_.SetActive(false);
		}

		// Destroying first keeps at most one bonus dialog alive when the button is pressed
		// repeatedly.
		ObjectUtil.destroyGameObject(ref bonusDialog_);
		bonusDialog_ = Instantiate(ownerRankBonusNextPrefab_) as GameObject;
		bonusDialog_.GetComponent<OwnerRankBonusNext>().setOnClick(OnClickRankBonusDialog);
	}


	// 次の称号ダイアログ終了
	void OnClickRankBonusDialog(IUIObject obj)
	{
		if(ownerRank_)
		{
			ownerRank_.SetActive(true);
		}

		ObjectUtil.destroyGameObject(ref bonusDialog_);
	}


	// 一言コメント
	void OnClickComment( IUIObject obj ){

		// ダイアログ起動中
		if( null != dialog_ ){
			return;
		}

		// Storing the instance in dialog_ makes later comment, icon and rank clicks return early
		// until it is destroyed.
		GameObject profile = dialog_ = Instantiate(seqProfilePrefab_) as GameObject;
		profile.transform.parent = this.transform;
		profile.transform.localPosition = new Vector3(0f,0f, -15f);
		profile.GetComponent<SeqProfile>().set( textComment_ );

	}

	// 画像へっとあっぷ
	void OnClickIconUpLoad( IUIObject obj ){

		// ダイアログ起動中
		if( null != dialog_ ){
			return;
		}

		// unlockCreateOwnerIcon_ stays false until checkUnlockCreateOwnerIcon has run one frame
		// after Start, so an early click shows the lock dialog.
		if (!unlockCreateOwnerIcon_)
		{
			CommonDialog.CommonDialogDB cdb = GameContext.instance.mCommonDialogDB;
			dialog_ = cdb.createDialog( CommonDialog.ID.OwnerIconLock, OnClickDialog, true, -22f );
		}
		else
		{
			// 画像選択へ移動
			GameContext.instance.ChangeScene(GameContext.Scene.ClipImage);
		}
	}

	public void Awake()
	{
		// Read in Awake so rank_ is ready when OnEnable runs, which Unity calls before Start.
		rank_ = DOCMParam.getOwnerClass(GameContext.instance.mUserData.mPlayData);
	}

	void Start () {
		//==================================================
		// プロフィール情報取得


		//オーナーアイコンはフレームを含んでいるので、画像をはみ出さないようにする
        truncateLevelIcon();

		GameContext gameContext = GameContext.instance;
		int max = gameContext.getMaxFriends();
		setFriendMax(max);


			// プロフィール情報およびフレンド数を取得

		UserData data = gameContext.mUserData;
		uint friends = (uint)gameContext.getNumFriends();


				// いままでのプロフィール情報を使う
				//==================================================
				// ステイタス初期化
				@set(data.mUserName, data.mUserComment, data.mUserID, data.mPlayData, friends, data.mGamePoint.mEXP );

				// クラブ情報セット
				setClubInfo(data.mClubRoll, data.mClubInfo );

				// アイコン初期化
				Texture2D tex = IconCaches.instance.find(data.mUserID);
				ObjectUtil.setTextureToSprite(icon_, tex );

                //今期ランキング
                setTermRanking(data.mPlayData);

		// ボタン初期化
			sraButton_.SetValueChangedDelegate( OnClickSRA );
			raceButton_.SetValueChangedDelegate( OnClickRace );
			closeButton_.SetValueChangedDelegate( OnClickClose );
			commentButton_.SetValueChangedDelegate( OnClickComment );
			changeRankButton_.SetValueChangedDelegate( OnClickChangeRank );

			nextRewardButton_.SetValueChangedDelegate( OnClickNextReward );

			AudioDB adb = GameContext.instance.mAudioDB;
			// The ok sound is fetched once and shared by the SRA, comment and next-reward buttons;
			// the close button is then given its own window-close sound two lines below.
			AudioSource nextSE = closeButton_.soundOnClick = adb.get(AudioDB.Category.System, (int)AudioDB.System.ok);
			sraButton_.soundOnClick = nextSE;
			commentButton_.soundOnClick = nextSE;
			nextRewardButton_.soundOnClick = nextSE;

			closeButton_.soundOnClick = adb.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		// 処理を開始

		StartCoroutine(checkUnlockCreateOwnerIcon());


	}

	IEnumerator checkUnlockCreateOwnerIcon ()
	{
		yield return 0;

		unlockCreateOwnerIcon_ = false;
		// Only the first inventory entry of the icon-edit type counts, and it must have a count
		// above zero; with no such entry the upload stays locked.
		foreach (ObjectData data in GameContext.instance.mUserData.mInventories)
		{
			if (data.mObjectType == IconEditObjectType)
			{
				unlockCreateOwnerIcon_ = data.mNum > 0;
				break;
			}
		}
		
		// 有効・無効切り替え
		ObjectUtil.enableButton(unlockCreateOwnerIcon_, iconUploadButton_);

		// アイコンボタン
		iconUploadButton_.controlIsEnabled = true;
		// controlIsEnabled is forced on above, so a locked button still reaches OnClickIconUpLoad,
		// which shows the lock dialog; the click sound tells locked and unlocked apart.
		iconUploadButton_.SetValueChangedDelegate( OnClickIconUpLoad );
		AudioDB adb = GameContext.instance.mAudioDB;

		iconUploadButton_.soundOnClick = unlockCreateOwnerIcon_
			? adb.get(AudioDB.Category.System, (int)AudioDB.System.ok)
			: adb.get(AudioDB.Category.System, (int)AudioDB.System.kettei_huka);
	}


	void OnEnable(){
		if(rank_ >= 7)
		{
			weeklyBar_.SetActive(true);
		}else{
			weeklyBar_.SetActive(false);
		}
		GameContext.GC();
	}

	void OnClickRanking( IUIObject obj )
	{
		NativeObserver n = NativeObserver.instance;
		n.ShowLeaderboard();
	}


	// SRAへ遷移
	void OnClickSRA( IUIObject obj ){
		if(null != parent_){
			parent_.changeScene(Scene_DataCenter.Scene.SRA);
		}
	}


	// レースリストへ遷移
	// レースリストで前回のシーンが戻るように
	void OnClickRace( IUIObject obj ){
		if(null != parent_){

			// Both callbacks are registered before the race list loads additively, so starting a
			// race moves parent_ to Race and closing the list returns it to Main.
			GameContext.instance.sendMessage( GameContext.MessageID.StartCallback, OnStartRace);
			GameContext.instance.sendMessage( GameContext.MessageID.CloseCallback, OnFinishRace);
			GameContext.loadSceneAdditive( GameContext.Scene.RaceList );
		}
	}

	void OnStartRace(){
		parent_.changeScene(Scene_DataCenter.Scene.Race);
	}

	void OnFinishRace(){

		parent_.changeScene(Scene_DataCenter.Scene.Main);
	}

	void OnClickClose( IUIObject obj ){
		if(null != parent_){
			parent_.endDataCenter();
			return;
		}
	}

	// 称号を変更
	void OnClickChangeRank( IUIObject obj ){
		if( null == dialog_ ){
			dialog_ = Instantiate( changeRankNameDialogPrefab_ ) as GameObject;

			SellDialog d = dialog_.GetComponent<SellDialog>();
			d.setRankNames(OnFinishChangeRank);
		}
	}



	// 接頭辞と接尾辞を変更して
	void OnFinishChangeRank(uint prefixID, uint safixID)
	{
		ObjectUtil.destroyGameObject(ref dialog_);

		// dialog_ is already gone at this point; uint.MaxValue in either ID ends here without a
		// request.
		if( prefixID == uint.MaxValue || safixID == uint.MaxValue ){
			return;
		}

		// The IDs are narrowed to ushort to match the two slots of mNickName: slot 0 holds the
		// prefix, slot 1 the suffix.
		ushort prefix = (ushort)prefixID;
		ushort safix = (ushort)safixID;
		UserData userData = GameContext.instance.mUserData;

		// 変更する？
		if( prefix != userData.mPlayData.mNickName[0] || safix != userData.mPlayData.mNickName[1] ){

			UIManager.instance.LockInput();

			StartCoroutine(changeNickName(prefix, safix));
		}
	}


	// 変更送信
	IEnumerator changeNickName(ushort prefix, ushort safix){

		UserData userData = GameContext.instance.mUserData;

		// パケット作成
		SetNickNameReqPacket req = new SetNickNameReqPacket();
		req.mUserID     = userData.mUserID;
		req.mNickName[0] = prefix;
		req.mNickName[1] = safix;


		// 称号変更処理
		var task = new TaskBase(req);
		// Polls the task once per frame, yielding first and then calling Proc, until End reports
		// completion.
		while (!task.End ()) {
			yield return 0;
			task.Proc ();
		}

		// 成功なら、データ更新
		var rep = task.GetResult() as SetNickNameRepPacket;

		// DataSyncHelper applies the request and response to userData, so the title text below is
		// read back from mNickName.
		DataSyncHelper syncHelper = new DataSyncHelper(userData);
		syncHelper.Update( req, rep );

		// 解放
		task.Term();

		// 変更したら即表示
        
		textNickName_.Text =  DOCMStringUtil.getOwnerNickName( userData.mPlayData.mNickName );

		UIManager.instance.UnlockInput();



		// 次の称号に変えたら
        
		if ( null == dialog_ ){


			ushort prefixType	= ObjectUtil.getNickNameType( userData.mPlayData.mNickName[0], true );
			ushort safixType	= ObjectUtil.getNickNameType( userData.mPlayData.mNickName[1], false  );

			CommonDialog.CommonDialogDB cdb = GameContext.instance.mCommonDialogDB;			
			ObjectParam param = GameContext.instance.mObjectParam;
			ObjectParam.ObjectInfo info;

            // If an object type has no info, that string parameter is not set before the
            // ChangeNickName dialog opens.
            if(param.TryGetObjectInfo( (OBJECT_TYPE)prefixType, out info ))
            {
                cdb.setString( CommonDialog.ParamID.NextOwnerRankPrefix  , info.mName );
            }

            if(param.TryGetObjectInfo((OBJECT_TYPE)safixType, out info))
            {
                cdb.setString(CommonDialog.ParamID.NextOwnerTitle, info.mName);
            }


            dialog_ = GameContext.instance.mCommonDialogDB.createDialog(CommonDialog.ID.ChangeNickName, OnClickDialog, true, -22f);
        }
	}
	
}
