/*
 * Controls a reward panel that slides between a closed and an open x position, with three tabs
 * that each own a scroll list. init wires the knob and tabs and opens the tab for the player's
 * current group. The first time a tab is shown, setTabScroll fills its list from vsDataParam
 * through createTabItem, and later visits reuse the filled list. Tapping the knob or dragging it
 * sideways calls changeState, which restarts the update coroutine. That coroutine eases
 * localPosition.x toward the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VsRewardView : MonoBehaviour {
	public static readonly Vector3 PositionClose = new Vector3(-775f, 0f, -14f);
	public static readonly Vector3 PositionOpen  = new Vector3(-306f, 0f, -14f);
	/// <summary>
	/// A release counts as a drag only if it moved more than this horizontally.
	/// </summary>
	private static readonly float Threshold = 10f;

	public UIButton buttonKnob_;
	public UIButton[] tabs_;
	public GameObject[] panels_;

	private GameContext gameContext_;
	private GameStatic gms_;

	private int state_;
	private int selectedTab_;
	private const int State_Close = 0;
	private const int State_Open = 1;
	private bool enableChat_;
	private const float MoveTime = 0.3f;

	public UIScrollList rank1Scroll_ ;
	public UIScrollList rank2Scroll_ ;
	public UIScrollList rank3Scroll_ ;
	public UIScrollList currentScroll_;

	public GameObject vsRewardObj;

	//Rank3が初期表示
	private int DEFAULT_SCROLL;

	public Texture myRankTex; 
	public Texture semifinalTexture;
	public Texture revivalTexture;
	public Texture finalTexture;

	private int Groupe;


	void Start () {
		gameContext_ = GameContext.instance;
		gms_ = GameStatic.instance;
	}

	public void init()
	{
		gameContext_ = GameContext.instance;
		AudioDB adb = gameContext_.mAudioDB;
		AudioSource audioDecide =  adb.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		// Maps a group to a tab index: GroupeNow 3 gives tab 2. setTab clamps the index, so 0 or 5
		// would become 0 or 2.
		DEFAULT_SCROLL = GameStatic.instance.vsDataParam.GroupeNow - 1;
		buttonKnob_.soundOnClick = adb.get(AudioDB.Category.System, (int)AudioDB.System.window_open_a);
		buttonKnob_.SetValueChangedDelegate(onClickButton);
		buttonKnob_.AddInputDelegate(knobInputDelegate);
		for (int i = 0; i < tabs_.Length; ++i) {
			tabs_[i].soundOnClick = audioDecide; ;
			tabs_[i].SetValueChangedDelegate(onClickTab);
			// The index stored here is read back in onClickTab.
			tabs_[i].Data = i;
		}

		//報酬がない場合はは非表示
		if (GameStatic.instance.vsDataParam.MReward.Count == 0) {
			buttonKnob_.gameObject.SetActive(false);
		}else{
			buttonKnob_.gameObject.SetActive(true);
		}

		// setTabScroll reads gms_, which only Start assigns, so this needs Start to have run
		// first.
		setTab (DEFAULT_SCROLL);
	}


	private void onClickTab(IUIObject obj)
	{
		int tab = (int)obj.Data;
		setTab(tab);
	}

	public void setTab(int tab)
	{
		// Clamps to 0..2 because only three tabs and panels are handled below.
		selectedTab_ = Mathf.Clamp(tab, 0, 2);
		ObjectUtil.enableButton (true, tabs_[2]);
		// Panel 2 is switched on first, and the loop switches it off again unless it is the
		// selected tab. Only the selected tab's color is set, and the others keep their current
		// color.
		panels_[2].SetActive (true);
		int n = 3;
		for (int i = 0; i < n; ++i) {
			if (selectedTab_ == i) {
				tabs_[i].Color = Color.white;
				panels_[i].SetActive(true);
			} else {
				panels_[i].SetActive(false);
			}
		}

		setTabScroll (selectedTab_);
	}

	//タブスクロール位置に表示する項目をセット
	private void setTabScroll(int tab){
		List<_NetTask.DMatchReward> rankList =new List<_NetTask.DMatchReward> ();

		//一時的に取得したマスタデータ
		Groupe = 0;
		// Groupe is the 1-based group for the tab. checkRankNow compares it with GroupeNow.
		switch (tab) {
		case 0:
			currentScroll_ = rank1Scroll_.GetComponent<UIScrollList>();
			Groupe = 1;
			break;
		case 1:
			currentScroll_= rank2Scroll_.GetComponent<UIScrollList> ();
			Groupe = 2;
			break;
		case 2:
			currentScroll_ = rank3Scroll_.GetComponent<UIScrollList> ();
			Groupe = 3;
			break;

		}
		// Filling only an empty list keeps repeated tab clicks from adding duplicate rows. A list
		// that has been filled is never rebuilt.
		if (currentScroll_.Count == 0) {
			rankList = gms_.vsDataParam.getRankRewardList (this.Groupe);
			createTabItem (currentScroll_, rankList);
		} else {
			
		}

	}

	//ランキング、準決勝、決勝をそれぞれタブに追加
	private void createTabItem(UIScrollList currentScroll,List<_NetTask.DMatchReward> rankList){

		bool revivalFlag = false;
		foreach (_NetTask.DMatchReward rankReward in rankList) {
			// Only entries whose type is at most TYPE_FINAL produce rows.
			if(rankReward.mRewardType <= (int)_MC_MasterDef.MatchType.TYPE_FINAL){
				//敗者が見込まれたら最後にList追加。
				if(rankReward.mRewardType != (int)_MC_MasterDef.MatchType.TYPE_REVIVAL && rankReward.mRewardType != (int)_MC_MasterDef.MatchType.TYPE_SEMIFINAL){

					GameObject go = GameObject.Instantiate (vsRewardObj);

					VsReward vsReward = go.GetComponent<VsReward> ();

					//任意のランク
					if(rankReward.mRankTo != rankReward.mRankFrom){
						vsReward.rankNum.Text = rankReward.mRankFrom.ToString () + "位～" + rankReward.mRankTo.ToString () + "位";
					}else{
						vsReward.rankNum.Text = rankReward.mRankFrom.ToString () + "位";
					}

					//ランクごとの会員優待 アイテム1番目を参照
					vsReward.rankRewardText.Text = rankReward.mRewardObj[0].mNum.ToString();
					// Rows read mRewardObj[0], [1] and [2], so each reward needs at least three
					// entries.
					vsReward.entryRewardText.Text = rankReward.mRewardObj[1].mNum.ToString();

					//敗者復活はもろもろ表示しない
					if(rankReward.mRewardType != (int)_MC_MasterDef.MatchType.TYPE_REVIVAL && rankReward.mRewardType != (int)_MC_MasterDef.MatchType.TYPE_SEMIFINAL){
						vsReward.saturdayText.gameObject.SetActive(false);
					}else{
						//横文字
						vsReward.saturdayText.gameObject.SetActive(true);
						vsReward.saturdayText.Text =  gms_.vsDataParam.getRewardTypeString(rankReward.mRewardType);
					}
					//特別賞品が場合は表示
					if(rankReward.mRewardObj[2] != null && rankReward.mRewardObj[2].mNum > 0){
						vsReward.specialReward.SetActive (true);
					}else{
						vsReward.specialReward.SetActive (false);
					}

					//ランキングと自分が被っていたら色を変更
					if(checkRankNow(rankReward) && rankReward.mRewardType != (int)_MC_MasterDef.MatchType.TYPE_FINAL){
						//Texture画像差し替え	myRank
						vsReward.bg.GetComponent<Renderer>().material.mainTexture = myRankTex;
					}
					vsReward.nowRankRewardText.gameObject.SetActive(checkRankNow(rankReward));

					if(rankReward.mRewardType == (int)_MC_MasterDef.MatchType.TYPE_FINAL){
						//最後に表示するやつはランクの色は関係ないので、常に非表示
						vsReward.nowRankRewardText.gameObject.SetActive(false);
						//Texture画像差し替え	final
						vsReward.bg.GetComponent<Renderer>().material.mainTexture = finalTexture;
					}

					currentScroll.AddItem (go);
				}else{
					//敗者復活が散る事象が起きたのを考慮
					revivalFlag = true;
					// The first revival or semifinal entry ends this pass, so later entries in
					// rankList are skipped here.
					break;
				}
			}
		}

		if (revivalFlag) {
			List<_NetTask.DMatchReward> rankList_revival_semifinal =new List<_NetTask.DMatchReward> ();
			// Group 4 entries come first, then group 3 entries are appended, and all of them are
			// drawn after the ranking rows.
			rankList_revival_semifinal = gms_.vsDataParam.getGroupeRewardList (4, rankList);
			rankList_revival_semifinal.AddRange (gms_.vsDataParam.getGroupeRewardList (3, rankList));


			foreach (_NetTask.DMatchReward rankReward in rankList_revival_semifinal) {
				GameObject go = GameObject.Instantiate (vsRewardObj);

				VsReward vsReward = go.GetComponent<VsReward> ();

				//任意のランク
				if(rankReward.mRankTo != rankReward.mRankFrom){
					vsReward.rankNum.Text = rankReward.mRankFrom.ToString () + "位～" + rankReward.mRankTo.ToString () + "位";
				}else{
					vsReward.rankNum.Text = rankReward.mRankFrom.ToString () + "位";
				}

				//ランクごとの会員優待 アイテム1番目を参照
				vsReward.rankRewardText.Text = rankReward.mRewardObj[0].mNum.ToString();
				vsReward.entryRewardText.Text = rankReward.mRewardObj[1].mNum.ToString();

				//敗者復活はもろもろ表示しない
				if(rankReward.mRewardType != (int)_MC_MasterDef.MatchType.TYPE_REVIVAL && rankReward.mRewardType != (int)_MC_MasterDef.MatchType.TYPE_SEMIFINAL){
					vsReward.saturdayText.gameObject.SetActive(false);
				}else{
					//横文字
					vsReward.saturdayText.gameObject.SetActive(true);
					vsReward.saturdayText.Text =  gms_.vsDataParam.getRewardTypeString(rankReward.mRewardType);
					if(rankReward.mRewardType == (int)_MC_MasterDef.MatchType.TYPE_REVIVAL){
						vsReward.bg.GetComponent<Renderer>().material.mainTexture = revivalTexture;
					}else if(rankReward.mRewardType == (int)_MC_MasterDef.MatchType.TYPE_SEMIFINAL){
						vsReward.bg.GetComponent<Renderer>().material.mainTexture = semifinalTexture;
					}
				}
				//特別賞品が場合は表示
				if(rankReward.mRewardObj[2] != null && rankReward.mRewardObj[2].mNum > 0){
					vsReward.specialReward.SetActive (true);
				}else{
					vsReward.specialReward.SetActive (false);
				}
				// Rows in this second pass never show the current-rank marker.
				vsReward.nowRankRewardText.gameObject.SetActive(false);
				currentScroll.AddItem (go);
			}
		}
	}


	/// <summary>
	/// ランキングと現在の順位が一致しているか応答
	/// </summary>
	/// <returns><c>true</c>, if rank now was checked, <c>false</c> otherwise.</returns>
	/// <param name="tmp">Rank.</param>
	private bool checkRankNow(_NetTask.DMatchReward tmp){
		bool ret = false;
		// The range is inclusive: with RankNow 5, From 4 and To 6 match, and From 6 does not.
		if (GameStatic.instance.vsDataParam.GroupeNow == Groupe && tmp.mRankFrom <= gms_.vsDataParam.RankNow && tmp.mRankTo >= gms_.vsDataParam.RankNow) {
			ret = true;
		}
		return ret;
	}

	private void onClickButton(IUIObject obj)
	{
		changeState();
	}


	private void setVisibleInternal(bool visible)
	{
	}

	private static float smooth(float x)
	{
		// Computes 6x^5 - 15x^4 + 10x^3: 0 maps to 0, 1 to 1 and 0.5 to 0.5, and the slope is zero
		// at both ends. Past 1 it overshoots slightly (1.1 gives about 1.012), which the final
		// snap corrects.
		return x * x * x * (x * (float)(6.0 * x - 15.0) + 10.0f);
	}

	//状態キー変数に応じて、隠れている時はStateIdx[0]の位置、表示状態の時は、State[1]に動く
	private IEnumerator update()
	{
		if (state_ != State_Close) {
			setVisibleInternal(true);
		}

		//現在位置と移動する場所の距離(量)を計算
		Vector3 position = (state_ == State_Close) ? PositionClose : PositionOpen;
		Vector3 p = transform.localPosition;
		// Measures from the current x, so a slide that was interrupted continues from where it
		// stopped. Opening from fully closed gives d = -306 - (-775) = 469.
		float d = position.x - p.x;
		float sx = p.x;

		float time = 0f;
			//位置が終点に到達すると終了
			do {
				// Yields first, so the first step uses a full frame's deltaTime.
				yield return null;
				float delta = Time.deltaTime;
				time += delta;
				float t = VsRewardView.smooth(time / VsRewardView.MoveTime);
				p.x = d * t + sx;
				transform.localPosition = p;

		} while (time < MoveTime);

		//遷移が完全に終了
		transform.localPosition = position;
		if (state_ == State_Close) {
			setVisibleInternal(false);
		}
	}

	private void changeState()
	{
		state_ = (state_ == 0) ? 1 : 0;
		// Cancels any slide in progress so that two coroutines don't write localPosition at the
		// same time.
		StopAllCoroutines();
		StartCoroutine(this.update());

	}

	private float pressX_;
	private float pressY_;
	private bool pressed_;

	//ドラック、タップ動作
	private void knobInputDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.PRESS:
			//ボタン位置確保
			pressX_ = ptr.ray.origin.x;
			pressY_ = ptr.ray.origin.y;
			pressed_ = true;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			// ドラック値が10f以下だと動かない仕組み
			if (pressed_) {
				float dx = ptr.ray.origin.x - pressX_;
				float dy = ptr.ray.origin.y - pressY_;
				// A leftward drag opens only when closed, and a rightward drag closes only when
				// open. A move of 10 or less changes nothing.
				if (Threshold < Mathf.Abs(dx)) {
					if (0f > dx) {
						if (state_ == State_Close) {
							changeState();
						}
					} else  if (state_ == State_Open) {
						changeState();
					}
				}
			}
			pressed_ = false;
			break;
		case POINTER_INFO.INPUT_EVENT.TAP:
			// A tap clears the press, so no drag is evaluated for it.
			pressed_ = false;
			break;
		}
	}
}
