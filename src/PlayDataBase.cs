/*
 * Root of the player info dialog. set is the entry point: it stores the PlayData in playData_ and
 * fills the name, comment, friend count, rank level, total prize and weekly ranking. It then
 * builds the owner rank object, wires the record switch button, picks the first record mode and
 * writes up to three recent race results. setRecordInfo redraws the record block for one of five
 * modes by retitling, refilling and toggling the same labels, and onClickChangeRecordInfo cycles
 * through those modes. The rank object can open a rank-point panel that reads playData_ and
 * ownerRank_, so set has to run first.
 */
using UnityEngine;
using _NetTask;

/// <summary>
/// プレイヤー情報ダイアログのルートクラス
/// </summary>
public class PlayDataBase : MonoBehaviour
{
	/// <summary> 各種リセットの表示切り替え用定数 /// </summary>
	private const int RecordInfo_Easy = 0;
	private const int RecordInfo_Normal = 1;
	private const int RecordInfo_Hard = 2;
	private const int RecordInfo_Online = 3;
	/// <summary>
	/// Total has no case of its own in setRecordInfo and falls into the default branch, which shows
	/// combined totals. It is the last mode before onClickChangeRecordInfo wraps back to Easy.
	/// </summary>
	private const int RecordInfo_Total = 4;

	/// <summary> オーナーランクの表示用プレハブ </summary>  
	public GameObject[] ownerButtonPrefabs_;
	/// <summary> オーナーランク段位表示用プレハブ </summary>  
	public GameObject[] ownerRankPrefabs_;
	/// <summary> オーナーランクの昇級履歴表示プレハブ </summary>  
	public GameObject ownerRankPointPrefab_;
	/// <summary> プレイヤー名の表示用フィールド </summary>  
	public SpriteText textName_;
	/// <summary> プレイヤーの牧場名表示用フィールド </summary>  
	public SpriteText textNickName_;
	/// <summary> プレイヤーのひとこと表示用フィールド </summary>  
	public SpriteText textComment_;
	/// <summary> フレンド人数表示用フィールド </summary>  
	public SpriteText textFriend_;
	/// <summary> フレンド上限数表示用フィールド </summary>  
	public SpriteText textFriendMax_;
	/// <summary> プレイヤーランク表示用フィールド </summary>  
	public SpriteText textLevel_;
	/// <summary> 週間レース順位名表示用 </summary>  
	public SpriteText labelOrderThisWeek_;
	/// <summary> 当週の獲得賞金情報表示用 </summary>  
	public SpriteText prizeThisWeek_;
	/// <summary> 当週の獲得順位の情報表示用 </summary>  
	public SpriteText orderThisWeek_;
	/// <summary> プレイヤーの過去3回のレース情報の難易度・GI GII GIII表示用 </summary>  
	public SpriteText[] raceResultModes_;
	/// <summary> プレイヤーの過去3回のレース結果表示用 </summary>  
	public SpriteText[] raceResults_;
	/// <summary> 戦績種類・表示切り替え用の文字列フィールド </summary>  
	public SpriteText titleRecordInfo_;
	/// <summary> 総賞金獲得金額表示用フィールド </summary>  
	public SpriteText totalPrize_;
	/// <summary> (プレイヤー総合成績タイトル)(育成レース成績のタイトル)表示 </summary>  
	public SpriteText titleTotalRecord_;
	/// <summary> 表示成績種別の総成績表示用フィールド </summary>  
	public SpriteText totalRecord_;
	/// <summary> GIタイトル文字列フィールド </summary>  
	public SpriteText G1Title_;
	/// <summary> GIIタイトル文字列フィールド </summary>  
	public SpriteText G2Title_;
	/// <summary> GIIIタイトル文字列フィールド </summary>  
	public SpriteText G3Title_;
	/// <summary> 表示成績種別のGI成績表示用フィールド </summary>  
	public SpriteText G1Record_;
	/// <summary> 表示成績種別のGII成績表示用フィールド </summary>  
	public SpriteText G2Record_;
	/// <summary> 表示成績種別のGIII成績表示用フィールド </summary>  
	public SpriteText G3Record_;
	/// <summary> (生産数タイトル)(Sランク)(成績ランキング名)タイトル </summary>  
	public SpriteText titleBreed_;
	/// <summary> (生産数)(Sランク)(成績ランキング名)数表示用フィールド </summary>  
	public SpriteText totalBreed_;
	/// <summary> (表示/非表示切り替え)オーナー頂点決定戦のタイトル表示用フィールド /// </summary>
	public SpriteText titleOwnerClassRecord_;
	/// <summary> (表示/非表示切り替え)オーナー頂点決定戦の成績表示用フィールド /// </summary>
	public SpriteText ownerClassRecord_;
	/// <summary> クラブの名前表示用フィールド  /// </summary>
	public SpriteText clubName_;
	/// <summary> クラブのリーグの名前表示用フィールド(en) /// </summary>
	public SpriteText clubLeague_;
	/// <summary> 戦績詳細情報の切り替えボタン  /// </summary>
	public UIButton changeRecordInfo_;
	/// <summary> プレイヤーアイコン表示用 </summary>  
	public SimpleSprite icon_;
	/// <summary> プレイヤーのレベルアイコン表示用 </summary>
	public SpriteRoot levelIcon_;
	/// <summary> ダイアログ下部をタッチして下さいテキスト </summary>  
	public GameObject touchText_;
	/// <summary> 構造体参照値 </summary>  
	protected PlayData playData_;
	/// <summary> オーナーランクダイアログ時のみ </summary>  
	protected GameObject ownerRank_;
	/// <summary> 戦績種別表示切り替え用、現在の戦績種別インデックス </summary>  
	protected int recordInfo_;
	/// <summary> オーナーランク昇級ポイント表示用のオブジェクト名 </summary>  
	protected const string OwnerRankPointName = "OwnerRankPoint";

	// オーナーランクの表示位置
	protected readonly static Vector3 OwnerButtonPos = new Vector3(-422f, 47f, -0.6f);
	protected readonly static Vector3 OwnerRankPos = new Vector3(-374f, 44f, -1f);
	protected readonly static Vector3 OwnerRankScale = new Vector3(0.7f, 0.7f, 1f);

	protected readonly static string[] RankComKey = new string[] {
			"RankCom001", "RankCom002", "RankCom003", "RankCom004", "RankCom005", 
			"RankCom006", "RankCom007", "RankCom008"};
	protected readonly static string[] RankTitleKey = new string[] {
			"RankTitle001", "RankTitle002"};

	/// <summary> タッチして下さいテキストの表示非表示切り替え </summary>  
	protected void setTouchText(bool enable)
	{
		// ステータスで使わないシーンもあるのでチェック
		if (touchText_)
		{
			// touchText_ may be unassigned in some scenes, so the null check above keeps this call
			// from failing there.
			touchText_.gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// オーナーランク作成。7以上ならランクアップ状況ボタンを有効にする
	/// </summary>  
	protected GameObject createRank(int rank)
	{
		// ランクを生成
		var button = GameObject.Instantiate(ownerRankPrefabs_[rank]) as GameObject;

		// 6以下ならボタンは有効にしない
		if (rank <= 6)
		{
			// rank indexes ownerRankPrefabs_ directly, so it must be within that array. Ranks up
			// to 6 hide the touch hint and return the object without a click handler.
			setTouchText(false);
		}
		else if (ownerRankPointPrefab_)
		{
			// Above rank 6, the touch hint, the collider and the click handler are enabled only
			// when a rank-point prefab is assigned. Without that prefab the hint is left as it
			// was.
			setTouchText(true);
			button.GetComponent<Collider>().enabled = true;
			var ownerRankButton = button.GetComponent<UIButton>();
			ownerRankButton.SetValueChangedDelegate(onClickOwnerPoint);
			ownerRankButton.soundOnClick =
				GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		}

		return button;
	}

	/// <summary> 稼ぎ頭ダイアログの「ランクアップ状況ボタン」が押されました    /// </summary>
	protected void onClickOwnerPoint(IUIObject obj)
	{
		// 生成済みの場合は何もしない
		if (transform.FindChild(OwnerRankPointName))
		{
			// The name check stops a second panel from opening while one exists. It relies on the
			// name given to the panel just below, and FindChild only searches direct children.
			return;
		}
		// 昇級履歴を生成
		var ownerRankPoint = GameObject.Instantiate(ownerRankPointPrefab_) as GameObject;
		ownerRankPoint.name = OwnerRankPointName;  // 殺し用に名前をセット
		ownerRankPoint.transform.parent = this.transform;
		ownerRankPoint.transform.localPosition = new Vector3(0f, 0f, -18f);
		// This passes the owner grade and the rank object built by createRank, so it only works
		// after set has run.
		ownerRankPoint.GetComponent<OwnerRankPoint>().set(playData_.mOwnerGrade, ownerRank_);
	}

	/// <summary> プレイヤーレベルアイコン短縮 </summary>  
	protected void truncateLevelIcon()
	{
		levelIcon_.TruncateRight(0.5522388f);
	}

	/// <summary> フレンド上限数設定 </summary>  
	protected void setFriendMax(int numMaxFriends)
	{
		// For example, 50 produces "/50", which is shown next to the friend count.
		textFriendMax_.Text = "/" + numMaxFriends.ToString();
	}

	/// <summary> 稼ぎ頭ランキング情報をセット </summary>  
	public void setTermRanking(PlayData playData)
	{
		// 賞金順位
		uint numTermEarningsEasy = playData.mTermEarnings[0];
		// Only element 0 of each term array is read.
		uint numTermEarningsRanking = playData.mTermEarningsRanking[0];
		int termState = GameStatic.getTermRankingState(
			numTermEarningsEasy, numTermEarningsRanking);
		// The state comes from getTermRankingState. States 1 and 2 show fixed labels and write no
		// number, while any other state writes the formatted position. The weekly prize is written
		// in every case.
		if (termState == 1)
		{
			labelOrderThisWeek_.Text = "(          ランク外)";
		}
		else if (termState == 2)
		{
			labelOrderThisWeek_.Text = "(            集計中)";
		}
		else
		{
			labelOrderThisWeek_.Text = "(                位)";
			orderThisWeek_.Text = DOCMStringUtil.getSeparatedNumString(numTermEarningsRanking);
		}
		prizeThisWeek_.Text = DOCMStringUtil.getEarningStr(
			numTermEarningsEasy, false, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);
	}

	/// <summary> 右矢印が押されたのを検知 </summary>  
	private void onClickChangeRecordInfo(IUIObject obj)
	{
		recordInfo_++;
		// The mode cycles Easy, Normal, Hard, Online, Total. Incrementing past Total gives 5,
		// which wraps back to Easy.
		if (RecordInfo_Total < recordInfo_)
		{
			recordInfo_ = RecordInfo_Easy;
		}
		setRecordInfo(recordInfo_);
	}

	/// <summary> 総成績のセット、引数はint表示モード値 </summary>  
	protected void setRecordInfo(int mode)
	{
		// These counters are local, so every call sums from zero.
		uint numFirst = 0;
		uint numRun = 0;
		bool isGrade1 = false;

		// The Online mode hides these four objects, so they are shown again on every call to let
		// other modes appear correctly after Online.
		G3Title_.gameObject.SetActive(true);
		G3Record_.gameObject.SetActive(true);
		totalRecord_.gameObject.SetActive(true);
		G1Record_.gameObject.SetActive(true);

		switch (mode)
		{
			// シングル戦情報表示設定
			case RecordInfo_Easy:
				titleRecordInfo_.Text = "シングル戦";
				// Wins and runs are summed over every entry of this mode. Elements 0 to 2 of the
				// win array are then shown as the GI, GII and GIII rows, so the arrays need at
				// least three entries.
				for (int raceInfo = 0; raceInfo < playData_.mRaceRunCountEasy.Length; raceInfo++)
				{
					numFirst += playData_.mRaceWinCountEasy[raceInfo];
					numRun += playData_.mRaceRunCountEasy[raceInfo];
				}

				totalRecord_.Text = DOCMStringUtil.getTotalRecord(numFirst, numRun);
				G1Record_.Text = DOCMStringUtil.getWinString(playData_.mRaceWinCountEasy[0]);
				G2Record_.Text = DOCMStringUtil.getWinString(playData_.mRaceWinCountEasy[1]);
				G3Record_.Text = DOCMStringUtil.getWinString(playData_.mRaceWinCountEasy[2]);
				break;
			// 全国交流戦・ハード戦情報表示設定
			case RecordInfo_Normal:
				titleRecordInfo_.Text = "全国交流戦";
				for (int raceInfo = 0; raceInfo < playData_.mRaceRunCount.Length; raceInfo++)
				{
					numFirst += playData_.mRaceWinCount[raceInfo];
					numRun += playData_.mRaceRunCount[raceInfo];
				}

				totalRecord_.Text = DOCMStringUtil.getTotalRecord(numFirst, numRun);
				G1Record_.Text = DOCMStringUtil.getWinString(playData_.mRaceWinCount[0]);
				G2Record_.Text = DOCMStringUtil.getWinString(playData_.mRaceWinCount[1]);
				G3Record_.Text = DOCMStringUtil.getWinString(playData_.mRaceWinCount[2]);
				break;
			case RecordInfo_Hard:
				titleRecordInfo_.Text = "全国統一戦";
				for (int raceInfo = 0; raceInfo < playData_.mRaceRunCountHard.Length; raceInfo++)
				{
					numFirst += playData_.mRaceWinCountHard[raceInfo];
					numRun += playData_.mRaceRunCountHard[raceInfo];
				}

				totalRecord_.Text = DOCMStringUtil.getTotalRecord(numFirst, numRun);
				G1Record_.Text = DOCMStringUtil.getWinString(playData_.mRaceWinCountHard[0]);
				G2Record_.Text = DOCMStringUtil.getWinString(playData_.mRaceWinCountHard[1]);
				G3Record_.Text = DOCMStringUtil.getWinString(playData_.mRaceWinCountHard[2]);
				break;
			// ワールドレース情報用表示、終了
			case RecordInfo_Online:
				// Online reuses the owner-class row for the rank-match record and the GII row for
				// the growth-race record. It hides the remaining rows and changes several titles.
				titleOwnerClassRecord_.gameObject.SetActive(true);
				ownerClassRecord_.gameObject.SetActive(true);
				titleRecordInfo_.Text = "ワールド対戦";
				titleTotalRecord_.Text = "-ランクマッチ-";
				totalRecord_.gameObject.SetActive(false);
				titleOwnerClassRecord_.Text = "成績";
				ownerClassRecord_.Text = DOCMStringUtil.getTotalRecord(
					playData_.mRaceWinCountNetRank, playData_.mRaceRunCountNetRank);
                G1Title_.Text = "-育成レース-";
				G1Record_.gameObject.SetActive(false);
				G2Title_.Text = "成績";
				G2Record_.Text = DOCMStringUtil.getTotalRecord(
					playData_.mRaceWinCountNetGrow, playData_.mRaceRunCountNetGrow);
				G3Title_.gameObject.SetActive(false);
				G3Record_.gameObject.SetActive(false);
				titleBreed_.gameObject.SetActive(false);
				totalBreed_.gameObject.SetActive(false);
				// Returning here skips the common tail, so the Online titles stay until another
				// mode's tail restores them.
				return;
			default:
				// 総合成績を表示
				titleRecordInfo_.Text = "総合情報";
				isGrade1 = true;
				// The loop bound is mRaceRunCount's length, but the easy and hard arrays are read
				// at the same index, so they must be at least that long. For example, index 0 with
				// 2 easy, 3 normal and 1 hard wins adds 6 to numFirst.
				for (int raceInfo = 0; raceInfo < playData_.mRaceRunCount.Length; raceInfo++)
				{
					numFirst += playData_.mRaceWinCountEasy[raceInfo];
					numRun += playData_.mRaceRunCountEasy[raceInfo];
					numFirst += playData_.mRaceWinCount[raceInfo];
					numRun += playData_.mRaceRunCount[raceInfo];
					numFirst += playData_.mRaceWinCountHard[raceInfo];
					numRun += playData_.mRaceRunCountHard[raceInfo];
				}
				// Element 2 of mCategoryWinCount fills the owner-class row in this mode.
				uint numTopFirst = playData_.mCategoryWinCount[2];
				totalRecord_.Text = DOCMStringUtil.getTotalRecord(numFirst, numRun);
				ownerClassRecord_.Text = DOCMStringUtil.getWinString(numTopFirst);

				// Each grade row adds the same index across all three modes, for example GI =
				// normal[0] + easy[0] + hard[0].
				uint numFinalGradeOne = playData_.mRaceWinCount[0] + playData_.mRaceWinCountEasy[0] + playData_.mRaceWinCountHard[0];
				uint numFinalGradeTwo = playData_.mRaceWinCount[1] + playData_.mRaceWinCountEasy[1] + playData_.mRaceWinCountHard[1];
				uint numFinalGradeThree = playData_.mRaceWinCount[2] + playData_.mRaceWinCountEasy[2] + playData_.mRaceWinCountHard[2];
				G1Record_.Text = DOCMStringUtil.getWinString(numFinalGradeOne);
				G2Record_.Text = DOCMStringUtil.getWinString(numFinalGradeTwo);
				G3Record_.Text = DOCMStringUtil.getWinString(numFinalGradeThree);
				totalBreed_.Text = DOCMStringUtil.getBreedingCount(playData_);
				break;
		}

		// 毎回必ず表示する項目に対して
		titleTotalRecord_.Text = "成績";

		titleOwnerClassRecord_.Text = "頂上決定戦";

		G1Title_.Text = "GⅠ";
		G2Title_.Text = "GⅡ";

		// The common tail restores the titles that Online overwrites. The breed row and the
		// owner-class row stay visible only in Total mode, where isGrade1 is true.
		titleBreed_.gameObject.SetActive(isGrade1);
		totalBreed_.gameObject.SetActive(isGrade1);

		titleOwnerClassRecord_.gameObject.SetActive(isGrade1);
		ownerClassRecord_.gameObject.SetActive(isGrade1);
	}

	/// <summary> クラブ情報をセットする </summary>  
	protected void setClubInfo(CLUB_ROLL roll, ClubInfo clubInfo)
	{
		// A null clubInfo or a non-member roll shows dashes and hides the league label.
		// clubLeague_ is optional, so it is null-checked in both branches.
		if (clubInfo == null || !DOCMParam.isClubMember(roll))
		{
			clubName_.Text = "------";
			if (clubLeague_)
			{
				clubLeague_.gameObject.SetActive(false);
			}
		}
		else
		{
			clubName_.Text = clubInfo.mClubName;
			DOCMStringUtil.raceNameAutoScale(
				clubName_.Text, clubName_.gameObject, 6);

			if (clubLeague_)
			{
				clubLeague_.gameObject.SetActive(true);
				// The league is written as the integer value of its enum.
				clubLeague_.Text = ((int)clubInfo.mLeagueInfo.mLeague).ToString();
			}
		}
	}

	/// <summary>
	/// 各プレイヤー情報のセット
	/// </summary>  
	public void set(string name, string comment, uint userID, PlayData playData,
		uint numFriends, uint exp)
	{
		// プレイヤーデータをセットしておく
		playData_ = playData;

		// playData_ is assigned first because setRecordInfo and the rank-point panel both read it.
		GameContext instance = GameContext.instance;

		// 表示プレイヤー名
		textName_.Text = name;

		// 牧場名
		textNickName_.Text = DOCMStringUtil.getOwnerNickName(playData.mNickName);
		textComment_.Text = comment;
		textFriend_.Text = numFriends.ToString();

		uint numLevel;
		float expRate;
		// The conversion yields both a level and an EXP rate, but only the level is displayed
		// here.
		DOCMStringUtil.getOwnerRankExpString(exp, out numLevel, out expRate);
		textLevel_.Text = numLevel.ToString();

		// 獲得賞金
		totalPrize_.Text = DOCMStringUtil.getEarningStr(playData.mRaceEarnings, false,
			DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);

		// 稼ぎ頭ランキング情報
		setTermRanking(playData);

		// 称号を生成
		int ownerClass = DOCMParam.getOwnerClass(playData);
		// The owner class picks the prefab in createRank. The result is kept in ownerRank_ for the
		// rank-point panel and placed under this dialog.
		ownerRank_ = createRank(ownerClass);
		ownerRank_.transform.parent = this.transform;
		ownerRank_.transform.localPosition = OwnerRankPos;
		ownerRank_.transform.localScale = OwnerRankScale;

		// 総合成績の切り替えボタンにタッチイベントをつける
		changeRecordInfo_.soundOnClick =
			instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		changeRecordInfo_.SetValueChangedDelegate(onClickChangeRecordInfo);

		// 総合成績情報を表示モードに合わせて切り替える
		// 自分の場合は所持アイテムに応じて、他人の場合は強制的に0
		recordInfo_ = RecordInfo_Easy;
		// Other players always start at Easy. For the player's own profile, each inventory entry
		// with object type 1017 or 1018 adds one, duplicates included.
		if (userID == instance.mUserData.mUserID)
		{
			foreach (var obj in instance.mUserData.mInventories)
			{
				switch (obj.mObjectType)
				{
					case 1017:
						recordInfo_++;
						break;
					case 1018:
						recordInfo_++;
						break;
				}
			}
		}
		// The cap means the first mode is never Online or Total. For example, one entry of each
		// type gives 2 (Hard), and three matching entries also end at 2.
		recordInfo_ = Mathf.Min(recordInfo_, RecordInfo_Hard);
		setRecordInfo(recordInfo_);

		DOCMParam raceParam = GameContext.instance.mRaceParam;

		// 過去3レースの結果
		int raceNum = 0;
		var lastResult = playData.mLastRaceResult;
		// Up to three recent races are filled. The loop stops at the first zero race ID, or at a
		// race whose result list lacks this user, leaving the later rows untouched.
		for (; raceNum < 3; ++raceNum)
		{
			uint raceId = lastResult[raceNum].mRaceID;
			if (raceId == 0)
			{
				break;
			}

			LastRaceResultOne getResultA = null;
			for (int ih = 0; ih < lastResult[raceNum].mResult.Length; ++ih)
			{
				if (lastResult[raceNum].mResult[ih].mUserID == userID)
				{
					getResultA = lastResult[raceNum].mResult[ih];
					break;
				}
			}
			if (getResultA == null)
			{
				break;
			}

			DOCMParam.RaceProgram raceProg;
			// A missing race program ends set. Since this loop is its last step, only the
			// remaining result rows are skipped.
			if (!raceParam.TryGetRaceProgram(raceId, out raceProg))
			{
				// レースプログラムの取得に失敗したので、レース結果の表示を諦める。
				return;
			}

			// This colour is only applied to gathering races.
			Color textColor = new Color(0.9607843f, 0.5921569f, 0.5921569f);
			string uniqueName = DOCMStringUtil.getRaceResultString(
				getResultA.mHorseName, raceProg, getResultA.mRank,
				(RaceCategory)lastResult[raceNum].mCategory, lastResult[raceNum].mRaceName);
			raceResults_[raceNum].Text = uniqueName;
			DOCMStringUtil.raceNameAutoScale(uniqueName, raceResults_[raceNum].gameObject, 33);

			// The category chooses the mode label and, for some categories, the text colour.
			// Standard race categories show a short difficulty, and the P2P categories get a
			// yellow tint with a fixed label. Cases that set no colour leave the row's colour as
			// it was.
			switch ((RaceCategory)lastResult[raceNum].mCategory)
			{
				case RaceCategory.RACE_CATEGORY_G1:
				case RaceCategory.RACE_CATEGORY_G2:
				case RaceCategory.RACE_CATEGORY_ALLOWANCE:
				case RaceCategory.RACE_CATEGORY_OPEN_SP:
				case RaceCategory.RACE_CATEGORY_G3:
				case RaceCategory.RACE_CATEGORY_OPEN:
				case RaceCategory.RACE_CATEGORY_MAIDEN:
				case RaceCategory.RACE_CATEGORY_HORSE_PROMOTE:
					raceResultModes_[raceNum].Text =
						DOCMStringUtil.getRaceDifficultyStringShort(lastResult[raceNum].mDifficulty);
					break;
				case RaceCategory.RACE_CATEGORY_FRIEND_MATCH:
				case RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH:
				case RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH:
				case RaceCategory.RACE_CATEGORY_TUTORIAL:
				case RaceCategory.RACE_CATEGORY_HIGH_ROLLER:
					raceResultModes_[raceNum].Text = "---";
					break;
				case RaceCategory.RACE_CATEGORY_GATHERING:
					raceResults_[raceNum].Color = textColor;
					raceResultModes_[raceNum].Text = "---";
					break;
				case RaceCategory.RACE_CATEGORY_P2P_LEAGUE:
				case RaceCategory.RACE_CATEGORY_GHOST_MATCH:
					raceResults_[raceNum].Color = new Color(0.9607843f, 1f, 0f);
					raceResultModes_[raceNum].Text = "クラブ対戦";
					break;
				case RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK:
					raceResultModes_[raceNum].Text = "ランクマッチ";
					raceResults_[raceNum].Color = new Color(0.9607843f, 1f, 0f);
					break;
				case RaceCategory.RACE_CATEGORY_P2P_WORLD_GROW:
					raceResults_[raceNum].Color = new Color(0.9607843f, 1f, 0f);
					raceResultModes_[raceNum].Text = "育成レース";
					break;
				case RaceCategory.RACE_CATEGORY_P2P_PRIVATE:
					raceResults_[raceNum].Color = new Color(0.9607843f, 1f, 0f);
					raceResultModes_[raceNum].Text = "プライベート";
					break;
				default:
					raceResultModes_[raceNum].Text = "---";
					break;
			}
			// レース難易度も長さ調整
			DOCMStringUtil.raceNameAutoScale(raceResultModes_[raceNum].Text,
				raceResultModes_[raceNum].gameObject, 4);
		}
	}
}
