/*
 * Shows the player's own profile page in the data center and routes its buttons to the other data
 * center views, to dialogs and to the icon clip scene. Awake reads the owner class into rank_, and
 * OnEnable uses it to show or hide the weekly bar. Start fills the inherited profile display from
 * the shared user data and wires the buttons. It then starts a coroutine that decides, one frame
 * later, whether icon upload is unlocked. dialog_ holds at most one modal dialog, and the comment,
 * icon and rank buttons check it before opening anything. A nickname change runs as a network task
 * in a coroutine while UI input is locked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using _NetTask;

public class DataCenterMain : PlayDataBase{
	public UIButton		sraButton_;
	public UIButton		raceButton_;
	public UIButton		closeButton_;
	public UIButton		commentButton_;
	public UIButton		iconUploadButton_;
	public UIButton		changeRankButton_;
	public GameObject	seqProfilePrefab_;
	public GameObject	changeRankNameDialogPrefab_;
	public GameObject	ownerRankBonusNextPrefab_;
	public GameObject	weeklyBar_;
	public UIButton		nextRewardButton_;

	public Scene_DataCenter		parent_;

	int				rank_;
	bool			unlockCreateOwnerIcon_;
	/// <summary>
	/// Single open-dialog slot. While it is non-null, the comment, icon upload and change rank
	/// buttons do nothing; OnClickDialog or OnFinishChangeRank destroys it and clears the slot.
	/// </summary>
	GameObject		dialog_;
	GameObject		bonusDialog_;

	/// <summary>
	/// Shared callback for common dialogs: any non-negative button index closes dialog_, and
	/// negative values leave it open.
	/// </summary>
	private void OnClickDialog(GameObject dialog, int buttoNo)
	{
		if (buttoNo >= 0) {
			ObjectUtil.destroyGameObject(ref dialog_);
		}
	}

	/// <summary>
	/// Button 0 opens the rank bonus dialog on top and keeps dialog_ open; any other non-negative
	/// button closes dialog_.
	/// </summary>
	private void OnClickRankDialog(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0) {
			if (buttonNo == 0) {
				bonusDialog_ = GameObject.Instantiate(ownerRankBonusNextPrefab_) as GameObject;
				bonusDialog_.GetComponent<OwnerRankBonusNext>().setOnClick(OnClickRankBonusDialog);
			}else{
				ObjectUtil.destroyGameObject(ref dialog_);
			}
		}
	}

	/// <summary>
	/// Hides the inherited owner rank display while the bonus dialog is up, and
	/// OnClickRankBonusDialog shows it again. Any earlier bonus dialog is destroyed first, so only
	/// one exists at a time.
	/// </summary>
	private void OnClickNextReward(IUIObject obj)
	{
		if (ownerRank_) {
			ownerRank_.SetActive(false);
		}
		ObjectUtil.destroyGameObject(ref bonusDialog_);
		bonusDialog_ = GameObject.Instantiate(ownerRankBonusNextPrefab_) as GameObject;
		bonusDialog_.GetComponent<OwnerRankBonusNext>().setOnClick(OnClickRankBonusDialog);
	}

	private void OnClickRankBonusDialog(IUIObject obj)
	{
		if (ownerRank_) {
			ownerRank_.SetActive(true);
		}
		ObjectUtil.destroyGameObject(ref bonusDialog_);
	}

	private void OnClickComment(IUIObject obj)
	{
		if(null != dialog_){
			return;
		}
		// Opens the profile editor as a child of this object, seeded with the current comment
		// text; it is not tracked in dialog_.
		GameObject profile = GameObject.Instantiate(seqProfilePrefab_) as GameObject;
		profile.transform.parent = this.transform;
		profile.transform.localPosition = new Vector3(0, 0, -15);
		profile.GetComponent<SeqProfile>().set(textComment_);
	}

	private void OnClickIconUpLoad(IUIObject obj)
	{
		if(null != dialog_){
			return;
		}
		// This handler is only wired once checkUnlockCreateOwnerIcon has run, so the flag read
		// here has already been set by that coroutine.
		if (unlockCreateOwnerIcon_) {
			GameContext.instance.ChangeScene(GameContext.Scene.ClipImage);
		}else{
			CommonDialog.CommonDialogDB commonDB = GameContext.instance.mCommonDialogDB;
			dialog_ = commonDB.createDialog(CommonDialog.ID.OwnerIconLock, OnClickDialog, true, -22f);
		}
	}

	// Use this for initialization.
	void Awake () {
		// Read in Awake so that rank_ is already set when the first OnEnable runs, which is before
		// Start.
		rank_ = DOCMParam.getOwnerClass(GameContext.instance.mUserData.mPlayData);
	}

	void Start () {
		truncateLevelIcon();

		GameContext context = GameContext.instance;

		int maxFriend = context.getMaxFriends();
		
		setFriendMax(maxFriend);
		UserData userData = context.mUserData;
		uint numFriends = (uint)context.getNumFriends();
		set(userData.mUserName, userData.mUserComment, userData.mUserID, userData.mPlayData, numFriends, userData.mGamePoint.mEXP);
		
		setClubInfo(userData.mClubRoll, userData.mClubInfo);
		Texture2D texture = IconCaches.instance.find(userData.mUserID);
		ObjectUtil.setTextureToSprite(icon_, texture);

		setTermRanking(userData.mPlayData);

		sraButton_.SetValueChangedDelegate(OnClickSRA);

		raceButton_.SetValueChangedDelegate(OnClickRace);
		closeButton_.SetValueChangedDelegate(OnClickClose);
		commentButton_.SetValueChangedDelegate(OnClickComment);
		changeRankButton_.SetValueChangedDelegate(OnClickChangeRank);
		nextRewardButton_.SetValueChangedDelegate(OnClickNextReward);

		AudioDB audio = GameContext.instance.mAudioDB;
		// The ok sound is shared by the SRA, comment and next reward buttons; the close button's
		// sound is replaced below with the window close sound.
		AudioSource se = closeButton_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		sraButton_.soundOnClick = se;
		commentButton_.soundOnClick = se;
		nextRewardButton_.soundOnClick = se;
		closeButton_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);

		StartCoroutine(checkUnlockCreateOwnerIcon());
	}

	/// <summary>
	/// Waits one frame, then finds the first inventory entry of the unlock item type. Unlock is
	/// true only if that entry's count is above zero, and stays false when no such entry exists.
	/// The button stays clickable either way, so a locked click can show the lock dialog, and it
	/// gets a different system sound.
	/// </summary>
	IEnumerator checkUnlockCreateOwnerIcon()
	{
		// Wait loading profile icon.
		yield return 0;

		unlockCreateOwnerIcon_ = false;
		foreach (ObjectData obj in GameContext.instance.mUserData.mInventories) {
			if (obj.mObjectType == (uint)OBJECT_TYPE.UNLOCK_CREATE_OWNER_ICON) {
				unlockCreateOwnerIcon_ = (obj.mNum > 0) ? true : false;
				break;
			}
		}
		ObjectUtil.enableButton(unlockCreateOwnerIcon_, iconUploadButton_);

		// Kept clickable regardless of the unlock state, so OnClickIconUpLoad can show the lock
		// dialog.
		iconUploadButton_.controlIsEnabled = true;

		iconUploadButton_.SetValueChangedDelegate(OnClickIconUpLoad);
		AudioDB audio = GameContext.instance.mAudioDB;
		iconUploadButton_.soundOnClick = unlockCreateOwnerIcon_ ? audio.get(AudioDB.Category.System, (int)AudioDB.System.ok) :
			audio.get(AudioDB.Category.System, (int)AudioDB.System.kettei_huka);
	}

	void OnEnable()
	{
		// The weekly bar is shown for an owner class of 7 or higher, and this is checked again on
		// every enable.
		if (rank_ >= 7) {
			weeklyBar_.SetActive(true);
		}else{
			weeklyBar_.SetActive(false);
		}
		GameContext.GC();
	}

	void OnClickRanking(IUIObject obj)
	{
		NativeObserver.instance.ShowLeaderboard();
	}
	
	void OnClickSRA(IUIObject obj)
	{
		if (null != parent_) {
			parent_.changeScene(Scene_DataCenter.Scene.SRA);
		}
	}

	/// <summary>
	/// Passes two callbacks through GameContext messages before loading the race list additively.
	/// DataCenterRaceRecord.Start reads them: it runs OnStartRace at once and keeps OnFinishRace
	/// for its close button, so the parent moves to Race and later back to Main.
	/// </summary>
	void OnClickRace(IUIObject obj)
	{
		if(null != parent_){
			GameContext.instance.sendMessage(GameContext.MessageID.StartCallback, new ObjectUtil.OnFinishDelegate(OnStartRace));
			GameContext.instance.sendMessage(GameContext.MessageID.CloseCallback, new ObjectUtil.OnFinishDelegate(OnFinishRace));
			GameContext.loadSceneAdditive(GameContext.Scene.RaceList);
		}
	}

	void OnStartRace()
	{
		parent_.changeScene(Scene_DataCenter.Scene.Race);
	}

	void OnFinishRace()
	{
		parent_.changeScene(Scene_DataCenter.Scene.Main);
	}
	
	void OnClickClose(IUIObject obj)
	{
		if(null != parent_){
			parent_.endDataCenter();
		}
	}

	/// <summary>
	/// Opens the rank name picker only when no dialog is open; its result arrives in
	/// OnFinishChangeRank.
	/// </summary>
	void OnClickChangeRank(IUIObject obj)
	{
		if(null == dialog_){
			dialog_ = GameObject.Instantiate(changeRankNameDialogPrefab_) as GameObject;
			dialog_.GetComponent<SellDialog>().setRankNames(OnFinishChangeRank);
		}
	}

	/// <summary>
	/// dialog_ is destroyed in every case, and either part equal to uint.MaxValue ends the method
	/// without a change.
	/// </summary>
	void OnFinishChangeRank(uint prefixID, uint safixID)
	{
		ObjectUtil.destroyGameObject(ref dialog_);

		if (prefixID == uint.MaxValue || safixID == uint.MaxValue) {
			return;
		}

		// The casts keep only the low 16 bits of each id.
		ushort prefix = (ushort)prefixID;
		ushort safix = (ushort)safixID;

		UserData userData = GameContext.instance.mUserData; 

		// A request is sent only when at least one part differs from the stored nickname; input
		// stays locked until changeNickName unlocks it.
		if (prefix != userData.mPlayData.mNickName[0] || safix != userData.mPlayData.mNickName[1]) {
			UIManager.instance.LockInput();

			StartCoroutine(changeNickName(prefix, safix));
		}
	}

	/// <summary>
	/// Polls the task once per frame: the first yield comes before the first Proc, and the loop
	/// ends when End reports done. The reply is merged into the user data through DataSyncHelper
	/// before Term, so the label and dialog below read the updated nickname.
	/// </summary>
	IEnumerator changeNickName(ushort prefix, ushort safix)
	{
		UserData userData = GameContext.instance.mUserData; 
		SetNickNameReqPacket packet = new SetNickNameReqPacket();
		packet.mUserID = userData.mUserID;
		packet.mNickName[0] = prefix;
		packet.mNickName[1] = safix;
		
		TaskBase task = new TaskBase(packet);
		while (!task.End()) {
			yield return 0;
			task.Proc();
		}
		
		SetNickNameRepPacket result = task.GetResult() as SetNickNameRepPacket;
		new DataSyncHelper(userData).Update(packet, result);
		task.Term();
		
		textNickName_.Text = DOCMStringUtil.getOwnerNickName(userData.mPlayData.mNickName);

		UIManager.instance.UnlockInput();
		// The result dialog is shown only if no other dialog opened meanwhile. Each name string is
		// set only when its grade maps to an object entry.
		if (null == dialog_) {
			ushort prefixGrade = ObjectUtil.getNickNameType(userData.mPlayData.mNickName[0], true);
			ushort safixGrade  = ObjectUtil.getNickNameType(userData.mPlayData.mNickName[1], false);
			CommonDialog.CommonDialogDB commonDB = GameContext.instance.mCommonDialogDB;

			ObjectParam op = GameContext.instance.mObjectParam;
			ObjectParam.ObjectInfo prefixInfo;
			if (op.TryGetObjectInfo((OBJECT_TYPE)prefixGrade, out prefixInfo)) {
				commonDB.setString(CommonDialog.ParamID.NextOwnerRankPrefix, prefixInfo.mName);
			}

			ObjectParam.ObjectInfo safixInfo;
			if (op.TryGetObjectInfo((OBJECT_TYPE)safixGrade, out safixInfo)) {
				commonDB.setString(CommonDialog.ParamID.NextOwnerTitle, safixInfo.mName);
			}
			dialog_ = GameContext.instance.mCommonDialogDB.createDialog(CommonDialog.ID.ChangeNickName, OnClickDialog, true, -22f);
		}
	}
}
