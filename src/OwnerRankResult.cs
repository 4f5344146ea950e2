/*
 * Plays the post-race grade-point result panel one step per frame through a state machine. set
 * must run before Start, which reads its values to pick one of four paths: an immediate promote or
 * demote check for a Normal run with no counts, the grade-up sequence (rank drum, achievement
 * request, nickname dialogs, bonus), the Promote-mode penalty sequence, or the row-by-row tally.
 * The handlers share count_ as a step timer, point_ and delta_ for the gauge, and dialog_ with
 * onFinishDialog_ for the open dialog. Most paths then pass through SelectEvent, which may open
 * one more dialog, and reach End, whose OK button calls onFinishDelegate_.
 */
using UnityEngine;

public class OwnerRankResult : MonoBehaviour
{
	public const float SEVolume = 0.8f;

	/// <summary>
	/// Seconds that RisePromote_Proc and RiseDemote_Proc wait, counted in count_, before they
	/// instantiate their dialog prefab.
	/// </summary>
	private const float	PromoteWaitCount	= 0.3f;

	/// <summary>
	/// Seconds each tally step (rows, total, bonus, penalty) stays up before the next state starts;
	/// a touch before then jumps to the final values.
	/// </summary>
	private const float	DispCount	= 0.5f;
	/// <summary>
	/// Length in seconds of the gauge animation, and the divisor that turns a point change into a
	/// per-second rate: with 1.0 and pointAdd_ of 30, delta_ is 30 points per second, so the gauge
	/// covers the change in one second.
	/// </summary>
	private const float	DispGauge	= 1.0f;

	private const string NumSafix   = "頭";
	private const string PointSafix = "pt";

	/// <summary>
	/// Grade bounds used by Start: at or above TopOwnerGrade no next grade or reward is shown; at
	/// or below BottomOwnerGrade the demote text is hidden.
	/// </summary>
	private const int	TopOwnerGrade		= 20;
	private const int	BottomOwnerGrade	= 1;

	public enum RankMode
	{
		None			= 0,
		Normal			,
		Promote			,
		Demote			,
	}

	/// <summary>
	/// Invoked from onClickOK after End, or directly from DispPromote_Init; a null delegate is
	/// skipped.
	/// </summary>
	public ObjectUtil.OnFinishDelegate	onFinishDelegate_	= null;

	public UIButton	buttonOK_		= null;	// ＯＫボタン
	public UIButton	buttonReward_	= null;	// 報酬ボタン

	// 通常
	public GameObject rankMove_		= null;

	public GameObject rankPromote_		= null;
	public GameObject rankDemote_		= null;

	/// <summary>
	/// Row labels filled in packed order by setPointText; it needs at least as many entries as
	/// there are non-zero win and loss counts, up to six, or indexing throws.
	/// </summary>
	public SpriteText[]	textPoint_				= null;

	public SpriteText	rankPromotePoint_	= null;	// 昇降格ポイントテキスト
	public SpriteText	rankDemotePoint_	= null;	// 昇降格ポイントテキスト
	public SpriteText	rankTotalPoint_		= null;	// 昇降格ポイントテキスト

	public SpriteText	promoteText_		= null;
	public SpriteText	demoteText_			= null;

	public SpriteText	upperGrade_			= null;
	public SpriteText	currentGrade_		= null;
	public SpriteText	jockeyPoint_		= null;

	public SimpleSprite pointGauge_			= null;

	public GameObject	risePromotePrefab_		=	null;
	public GameObject	riseDemotePrefab_		=	null;
	public GameObject	rankUpDownPrefab_		=	null;
	public GameObject	rewardDialogPrefab_		=	null;

	public Texture2D	umako33_				=	null;

	// 汎用
	public GameObject result_ = null;

	// 音
	public AudioSource	seScoreUp_		= null;
	public AudioSource	seRankUp_		= null;
	public GameObject	seScoreCountUp_	= null;
	public AudioSource	seRisePromote_	= null;

	private enum State
	{
		// 通常
		InitMove		,
		MoveUp			,
		MoveDown		,
		MoveTotal		,
		MoveGauge		,

		// 先着
		InitPromoteWin			,
		PromoteWinBit			,
		PromoteNickName			,
		PromoteNickNameDisp		,
		PromoteWinWait			,
		PromoteWinUp			,
		PromoteWinTotal			,

		// 後着
		InitPromoteLose			,
		PromoteLoseDown			,
		PromoteLoseTotal		,

		// 共通
		SelectEvent				,
		RisePromote				,
		RiseDemote				,
		DemoteBit				,

		RecommendClassMatch		,
		DispPromote				,

		End						,
	};

	private RankMode		rankMode_			= RankMode.None;

	private _NetTask.OwnerGradeInfo	gradeInfo_		= null;
	/// <summary>
	/// Grade record from before the races; it supplies the starting jockey point and band for
	/// prevPoint_ and the up bonus shown on the grade-up path.
	/// </summary>
	private _NetTask.OwnerGradeInfo	prevGradeInfo_	= null;

	private CustomInput		input_				= null;

	/// <summary>
	/// Per-class win and loss counts, cast from uint in set; each positive count produces one tally
	/// row.
	/// </summary>
	private int		numWinUpper_	= 0;
	private int		numLoseUpper_	= 0;

	private int		numWinSame_		= 0;
	private int		numLoseSame_	= 0;

	private int		numWinLower_	= 0;
	private int		numLoseLower_	= 0;

	/// <summary>
	/// Previous jockey point clamped to the previous band; on the grade-up path Start resets it to
	/// the new floor.
	/// </summary>
	private uint					prevPoint_	= 0;
	private _NetTask.OWNER_GRADE	prevGrade_;

	/// <summary>
	/// Signed total change: a negative value selects DemoteBit in SelectEvent, and zero skips the
	/// gauge animation in MoveGauge_Init.
	/// </summary>
	private int		pointAdd_	= 0;

	private Util.Mode<OwnerRankResult, State>	mode_	= null;
	private float	count_		= 0;

	private GameObject						dialog_			= null;
	/// <summary>
	/// One-shot continuation run by onClickDialogButton after the current dialog is destroyed.
	/// </summary>
	private ObjectUtil.OnFinishDelegate		onFinishDialog_	= null;

	private _NetTask.RaceCategory			raceCategory_;
	private GameObject						seScoreCountUpInstance_	= null;

	private OwnerGradeRewardParam.OwnerGradeRewardInfo	ownerGradeRewardInfo_	= null;
	/// <summary>
	/// Cursor into ownerGradeRewardInfo_, advanced by OwnerRankPoint.rewardNext as the reward
	/// dialogs chain.
	/// </summary>
	private int												countReward_			= 0;
	private int												countUnlock_			= 0;

	/// <summary>
	/// Width of the new grade band, mCeilPoint minus mFloorPoint; the gauge fill is point_ divided
	/// by it.
	/// </summary>
	private int	diff_ = 0;

	/// <summary>
	/// Gauge position in points above the new band's floor, advanced by delta_ per second during
	/// MoveGauge.
	/// </summary>
	private float	point_ = 0;
	private float	delta_ = 0;

	/// <summary>
	/// Achievement request polled in PromoteNickName_Proc and destroyed in PromoteNickName_Term.
	/// </summary>
	private _NetTask.TaskBase task_ = null;

	const string AttackButtonPath = "attack/button";

	/// <summary>
	/// First nickname-category reward object from the achievement reply; ItemGetDialog displays it
	/// later.
	/// </summary>
	private _NetTask.ObjectData nickName_ = null;

	// 次の処理へ
	private void onClickDialogButton(IUIObject obj)
	{
		// The dialog is destroyed before the continuation runs, and the continuation is cleared
		// afterwards, so one button press advances only once.
		ObjectUtil.destroyGameObject(ref dialog_);
		if(onFinishDialog_ != null)
		{
			onFinishDialog_();
			onFinishDialog_ = null;
		}
	}

	private string toStringUInt(uint value, string safix)
	{
		// For example, 150 with "pt" becomes "150pt" and then "１５０pt".
		string text = GameStatic.getTempStrBuilder().AppendFormat("{0}{1}", value, safix).ToString();
		return toWideString(text);
	}

	private string toString(int value, string safix)
	{
		// Zero gets no sign and the magnitude is always printed positive, so -15 with "pt" gives
		// "－15pt", which toWideString turns into "－１５pt".
		System.Text.StringBuilder builder = GameStatic.getTempStrBuilder();
		if(value == 0)
		{
		}
		else if(0 < value)
		{
			builder.Append("＋");
		}
		else
		{
			builder.Append("－");
		}
		// The text is fully built with ToString before toWideString asks for a builder of its own.
		string text = builder.AppendFormat("{0}{1}", Mathf.Abs(value), safix).ToString();

		return toWideString(text);
	}

	private string toWideString(string str)
	{
		// Maps ASCII digits one by one to their full-width forms; every other character, including
		// the full-width signs and the suffix letters, is copied unchanged.
		System.Text.StringBuilder builder = GameStatic.getTempStrBuilder();
		for(int i=0;i<str.Length;i++)
		{
			switch(str[i])
			{
				case '0':
					builder.Append('０');
					break;
				case '1':
					builder.Append('１');
					break;
				case '2':
					builder.Append('２');
					break;
				case '3':
					builder.Append('３');
					break;
				case '4':
					builder.Append('４');
					break;
				case '5':
					builder.Append('５');
					break;
				case '6':
					builder.Append('６');
					break;
				case '7':
					builder.Append('７');
					break;
				case '8':
					builder.Append('８');
					break;
				case '9':
					builder.Append('９');
					break;
				default:
					builder.Append(str[i]);
					break;
			}
		}
		return builder.ToString();
	}

	/**
	 */
	private void playSE(ref GameObject instance, GameObject prefab)
	{
		// Any earlier instance is destroyed first, so at most one count-up sound object exists; it
		// is parented to this panel.
		ObjectUtil.destroyGameObject(ref instance);

		instance = (GameObject)GameObject.Instantiate(prefab);
		instance.transform.parent = this.transform;

		AudioSource	se = instance.GetComponent<AudioSource>();
		ObjectUtil.PlayOneShot(se, SEVolume);
	}

	/**
	 */
	private void stopSE(ref GameObject instance)
	{
		// A null instance does nothing; the reference is nulled so a later playSE or stopSE finds
		// nothing to remove.
		if(null != instance)
		{
			instance.GetComponent<AudioSource>().Stop();

			GameObject.Destroy(instance);
			instance = null;
		}
	}

	/**
	 */
	static public string getJockeyPoint(uint point, uint diff, bool isTopGrade)
	{
		// point is relative to the band floor. At the top grade only the point is printed, e.g.
		// "85pt"; otherwise point is capped at diff, so point 120 with diff 100 prints
		// "100/100pt".
		System.Text.StringBuilder builder = GameStatic.getTempStrBuilder();
		if(isTopGrade)
		{
			return builder.AppendFormat("{0}{1}", point, PointSafix).ToString();
		}

		if(diff < point)
		{
			point = diff;
		}

		return builder.AppendFormat("{0}/{1}{2}", point, diff, PointSafix).ToString();
	}
	
	/**
	 * タッチ判定
	 */
	private bool isScreenTouch()
	{
		bool	ret	= false;

		// Only the frame in which the first touch begins counts, so a held finger does not skip
		// several steps in a row.
		if( input_.getTouchCount () > 0 &&
			input_.getTouchPhase (0) == TouchPhase.Began )
		{
			ret	= true;
		}

		return ret;
	}

	private int getWinPointUpper()
	{
		return gradeInfo_.mWinPointUpper;
	}

	private int getLosePointUpper()
	{
		return gradeInfo_.mLosePointUpper;
	}

	private int getWinPointSame()
	{
		return gradeInfo_.mWinPointSame;
	}

	private int getLosePointSame()
	{
		return gradeInfo_.mLosePointSame;
	}
	
	private int getWinPointLower()
	{
		return gradeInfo_.mWinPointLower;
	}

	private int getLosePointLower()
	{
		return gradeInfo_.mLosePointLower;
	}
	
	private uint clamp(uint value, uint minVal, uint maxVal)
	{
		// minVal is tested first, so if minVal exceeds maxVal the result is minVal; value 230 in
		// 100..200 gives 200, and 40 gives 100.
		if(value < minVal)
		{
			return minVal;
		}
		else if(maxVal < value)
		{
			return maxVal;
		}

		return value;
	}

	public void set(
		_NetTask.OwnerGradeInfo	gradeInfo,
		_NetTask.OwnerGradeInfo	prevGradeInfo,
		uint					numWinUpper,
		uint					numLoseUpper,
		uint					numWinSame,
		uint					numLoseSame,
		uint					numWinLower,
		uint					numLoseLower,
		int						pointAdd,
		RankMode				rankMode,
		_NetTask.RaceCategory	raceCategory,
		CustomInput				input
	)
	{
		// Only stores the arguments; it must be called before Start, which reads them all, and
		// prevGradeInfo is read at once by the clamp below.
		gradeInfo_		= gradeInfo		;
		prevGradeInfo_	= prevGradeInfo	;

		numWinUpper_	= (int)numWinUpper	;
		numLoseUpper_	= (int)numLoseUpper	;
		numWinSame_		= (int)numWinSame	;
		numLoseSame_	= (int)numLoseSame	;
		numWinLower_	= (int)numWinLower	;
		numLoseLower_	= (int)numLoseLower	;

		// Example: a previous jockey point of 230 with floor 100 and ceil 200 becomes 200.
		prevPoint_		= clamp(prevGradeInfo_.mJockeyPoint, (uint)prevGradeInfo_.mFloorPoint, (uint)prevGradeInfo_.mCeilPoint);
		prevGrade_		= prevGradeInfo_.mOwnerGrade;

		pointAdd_		= pointAdd;

		rankMode_		= rankMode;

		raceCategory_	= raceCategory;

		input_			= input;
	}
	
	// Use this for initialization
	void Start()
	{
		// No state runs before this point; setPointText relies on the counts already stored by
		// set.
		mode_ = new Util.Mode<OwnerRankResult, State>(this);

		// SpriteText書き換え
		setPointText();


		// diff_ and delta_ are computed before the branch, and the grade-up branch replaces delta_
		// with its own rate.
		diff_	= gradeInfo_.mCeilPoint - gradeInfo_.mFloorPoint;

		delta_ = pointAdd_ / DispGauge;

		// 進むパターン
		if( rankMode_ == RankMode.Normal &&
			numWinUpper_  <= 0 && numLoseUpper_  <= 0 &&
			numWinSame_   <= 0 && numLoseSame_   <= 0 &&
			numWinLower_  <= 0 && numLoseLower_  <= 0
		  )
		{
			// A Normal run with every count zero has no tally to animate, so the gauge is placed
			// at the previous position and DispPromote decides at once between a dialog and
			// finishing.
			point_ = prevPoint_ - gradeInfo_.mFloorPoint;

			mode_.Set(State.DispPromote);
		}
		else if(prevGrade_ < gradeInfo_.mOwnerGrade)
		{
			point_ = 0;
			// On a grade-up the gauge animates from the new floor up to the new jockey point:
			// floor 300 and jockey 330 give delta_ of 30 per second, starting from point_ 0.
			delta_ = ((long)gradeInfo_.mJockeyPoint - gradeInfo_.mFloorPoint) / DispGauge;

			// prevPoint_ moves to the new floor so the jockey text written below starts at 0 of
			// the new band.
			prevPoint_	= (uint)gradeInfo_.mFloorPoint;

			mode_.Set(State.InitPromoteWin);
			result_.SetActive(false);
		}
		else
		{
			// Position relative to the new floor; Promote mode without a grade rise shows the
			// penalty sequence, and anything else shows the per-row tally.
			point_ = prevPoint_ - gradeInfo_.mFloorPoint;

			if(rankMode_ == RankMode.Promote)
			{
				mode_.Set(State.InitPromoteLose);
			}
			else
			{
				mode_.Set(State.InitMove);
			}
		}

		// Initial gauge fill, e.g. point_ 50 with diff_ 100 gives 0.5.
		float	per = point_ / diff_;
		pointGauge_.TruncateTop(per);

		// 規定値を超えているなら、クラスタイトルを変えちゃうぞー不具合
		if(TopOwnerGrade <= (int)gradeInfo_.mOwnerGrade)
		{
			// At the top grade there is no next grade, so its name, the promote text and the
			// reward button are hidden.
			upperGrade_.gameObject.SetActive(false);
			promoteText_.gameObject.SetActive(false);
			buttonReward_.gameObject.SetActive(false);
		}
		else if((int)gradeInfo_.mOwnerGrade <= BottomOwnerGrade)
		{
			demoteText_.gameObject.SetActive(false);
			// Both lower branches show the next grade's name and set up the reward button; only
			// the bottom grade also hides the demote text.
			upperGrade_.Text = GameStatic.RankNameSmall[DOCMParam.getOwnerClass(gradeInfo_.mOwnerGrade + 1)];
			setRewardButton();
		}
		else
		{
			upperGrade_.Text = GameStatic.RankNameSmall[DOCMParam.getOwnerClass(gradeInfo_.mOwnerGrade + 1)];
			setRewardButton();
		}
		currentGrade_.Text = GameStatic.RankNameSmall[DOCMParam.getOwnerClass(gradeInfo_.mOwnerGrade)];

		// ジョッキーポイント
		bool isTopGrade = false;
		// Only a grade exactly equal to TopOwnerGrade drops the denominator from the jockey text,
		// while the hiding above applies to any grade at or above it.
		if(TopOwnerGrade == (int)gradeInfo_.mOwnerGrade)
		{
			isTopGrade = true;
		}

		jockeyPoint_.Text = getJockeyPoint((uint)(prevPoint_ - gradeInfo_.mFloorPoint), (uint)diff_, isTopGrade);

		// 開始位置を指定する為、二重処理になるからcreateで行わない
		rankMove_.SetActive(false);
		rankPromote_.SetActive(false);
		rankDemote_.SetActive(false);

		buttonOK_.SetValueChangedDelegate(onClickOK);
		AudioDB	audioDB = GameContext.instance.mAudioDB;
		AudioSource	audio = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonOK_.soundOnClick = audio;

		// OK stays hidden until End_Init shows it.
		buttonOK_.gameObject.SetActive(false);
		return;
	}

	// Update is called once per frame
	void Update()
	{
		// Each frame runs the current state's processing through mode_.
		mode_.Proc();
	}

	void setRewardButton()
	{
		// Uses the achievement for the next grade (base ID plus grade plus one);
		// PromoteNickName_Init requests the one for the current grade, so this is the one earned
		// on reaching the next grade.
		_NetTask.ACHIEVEMENT_ID	achievementID = _NetTask.ACHIEVEMENT_ID.ACHIEVEMENT_OWNER_GRADE_01 + (int)gradeInfo_.mOwnerGrade + 1;

		GameContext	gameContext = GameContext.instance;
		int[]	flags = gameContext.mUserData.mPlayData.mAchievementFlag;

		bool	isGet = Scene_MainMenu.checkFlags(flags, (uint)achievementID);

		if(isGet)
		{
			// 終わっているので表示しない
			buttonReward_.gameObject.SetActive(false);
			return;
		}

		// 報酬確認
		ownerGradeRewardInfo_ = OwnerRankPoint.loadOwnerGradeRewardInfo((_NetTask.OWNER_GRADE)((int)gradeInfo_.mOwnerGrade + 1));

		// With no reward data for the next grade the button is hidden; otherwise pressing it
		// starts the reward dialog chain.
		if(ownerGradeRewardInfo_ != null)
		{
			buttonReward_.SetValueChangedDelegate(onClickRewardButton);

			AudioDB	audioDB = gameContext.mAudioDB;
			AudioSource	audio = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
			buttonReward_.soundOnClick = audio;
		}
		else
		{
			buttonReward_.gameObject.SetActive(false);
		}
	}

	private void setText(
		SpriteText	text,
		int			num,
		int			point,
		string		name,
		bool		win)
	{
		text.gameObject.SetActive(true);
		System.Text.StringBuilder builder = GameStatic.getTempStrBuilder();
		// Example: 2 wins worth 3 points each give add 6, formatted with width-2 fields as "(+
		// 3)×2頭=+ 6".
		int add = num * point;
		if(win)
		{
			text.SetColor(new Color(0.27058825f, 0.7411765f, 1.0f));
			builder.AppendFormat("先着　{0}(+{1,2})×{2}頭=+{3,2}", name, point, num, add);
		}
		else
		{
			text.SetColor(new Color(1.0f, 0.36078432f, 0.37254903f));
			builder.AppendFormat("後着　{0}(-{1,2})×{2}頭=-{3,2}", name, point, num, add);
		}
		text.Text = builder.ToString();
	}

	private void setPointText()
	{
		// 0 だったから詰めていく
		int	current = 0;
		// Rows are packed without gaps in the order wins upper, same, lower, then losses upper,
		// same, lower; setUpPoint and setDownPoint rely on this same order to reveal them.
		if(0 < numWinUpper_ )
		{
			setText(textPoint_[current], numWinUpper_,  getWinPointUpper(),  "格上", true);
			++current;
		}
		if(0 < numWinSame_  )
		{
			setText(textPoint_[current], numWinSame_,   getWinPointSame(),   "同格", true);
			++current;
		}
		if(0 < numWinLower_ )
		{
			setText(textPoint_[current], numWinLower_,  getWinPointLower(),  "格下", true);
			++current;
		}

		if(0 < numLoseUpper_)
		{
			setText(textPoint_[current], numLoseUpper_, getLosePointUpper(), "格上", false);
			++current;
		}
		if(0 < numLoseSame_ )
		{
			setText(textPoint_[current], numLoseSame_,  getLosePointSame(),  "同格", false);
			++current;
		}
		if(0 < numLoseLower_)
		{
			setText(textPoint_[current], numLoseLower_, getLosePointLower(), "格下", false);
			++current;
		}

		// Every row is hidden after filling; the Move states reveal them step by step.
		for(int i=0;i<textPoint_.Length;i++)
		{
			textPoint_[i].gameObject.SetActive(false);
		}
	}
	
	private int setUpPoint()
	{
		// 0 だったから詰めていく
		int	current = 0;
		// Reveals the win rows, which occupy the first indices, and returns how many there are.
		if(0 < numWinUpper_ )
		{
			textPoint_[current].gameObject.SetActive(true);
			++current;
		}
		if(0 < numWinSame_  )
		{
			textPoint_[current].gameObject.SetActive(true);
			++current;
		}
		if(0 < numWinLower_ )
		{
			textPoint_[current].gameObject.SetActive(true);
			++current;
		}
		return current;
	}

	private int setDownPoint()
	{
		// Skips the indices taken by win rows, reveals the loss rows, and returns the total row
		// count including wins; one upper win and two same losses give rows 0 and 1 and a return
		// of 2.
		int	current = 0;
		if(0 < numWinUpper_ )
		{
			++current;
		}
		if(0 < numWinSame_  )
		{
			++current;
		}
		if(0 < numWinLower_ )
		{
			++current;
		}

		if(0 < numLoseUpper_)
		{
			textPoint_[current].gameObject.SetActive(true);
			++current;
		}
		if(0 < numLoseSame_ )
		{
			textPoint_[current].gameObject.SetActive(true);
			++current;
		}
		if(0 < numLoseLower_)
		{
			textPoint_[current].gameObject.SetActive(true);
			++current;
		}
		return current;
	}

	private bool createRewardDialog()
	{
		// 先に報酬情報を取得して中身がなければ戻る
		_NetTask.ObjectData	objData	= OwnerRankPoint.getReward(ownerGradeRewardInfo_, countReward_, countUnlock_);

		// With no reward at the current cursor, no dialog is made and false ends the chain.
		if(objData == null)
		{
			return false;
		}

		GameObject	instance = (GameObject)GameObject.Instantiate(rewardDialogPrefab_);
		instance.transform.parent = this.transform;
		instance.transform.localPosition = new Vector3(0, 0, -4.0f);

		string titleText = OwnerRankPoint.createRewardTitle(ownerGradeRewardInfo_, countReward_, countUnlock_);
		string commentText = OwnerRankPoint.createRewardComment(ownerGradeRewardInfo_, countReward_, countUnlock_);
		// Title and comment are built from the cursor before it advances and the button text
		// after, so the button describes the next step.
		OwnerRankPoint.rewardNext(ownerGradeRewardInfo_, ref countReward_, ref countUnlock_);
		string buttonText = OwnerRankPoint.createRewardTextButton(ownerGradeRewardInfo_, countReward_, countUnlock_);
		instance.GetComponent<CampaignCommon>().setWithTextButton(
			objData.mObjectType,
			(int)objData.mNum,
			titleText,
			commentText,
			buttonText,
			onClickNextReward);

		return true;
	}

	private void onClickRewardButton(IUIObject obj)
	{
		// 報酬取得状況をリセットして再開
		countReward_	= 0;
		// Each press restarts the chain from the first reward.
		countUnlock_	= 0;
		createRewardDialog();
	}

	private void onClickNextReward(GameObject dialog, int buttonNo)
	{
		// A negative button number leaves the dialog open; otherwise it is replaced by the next
		// reward dialog, or by none once getReward returns null.
		if(0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			createRewardDialog();
		}
	}

	private void onClickOK(IUIObject obj)
	{
		if(onFinishDelegate_ != null)
		{
			onFinishDelegate_();
		}
	}

	//-------------------------------------------------------------------
	// モード処理
	//-------------------------------------------------------------------
	private void InitMove_Init()
	{
		// The total is cleared so it appears only when MoveTotal starts.
		rankTotalPoint_.Text = string.Empty;
		rankMove_.SetActive(true);
		count_ = 0;
	}

	/**
	 * セットアップ処理
	 */
	private void setMoveToEnd()
	{
		// Touch skip: runs every reveal step not yet done from the current state, snaps the gauge
		// to its end value and jumps to SelectEvent; from MoveGauge only the gauge is finished,
		// without the score sound.
		switch(mode_.Get())
		{
			case State.InitMove:
				initMoveUp();
				initMoveDown();
				initMoveTotal();
				MoveGauge_Term();
				ObjectUtil.PlayOneShot(seScoreUp_, SEVolume);
				break;
			case State.MoveUp:
				initMoveDown();
				initMoveTotal();
				MoveGauge_Term();
				ObjectUtil.PlayOneShot(seScoreUp_, SEVolume);
				break;
			case State.MoveDown:
				initMoveTotal();
				MoveGauge_Term();
				ObjectUtil.PlayOneShot(seScoreUp_, SEVolume);
				break;
			case State.MoveTotal:
				MoveGauge_Term();
				ObjectUtil.PlayOneShot(seScoreUp_, SEVolume);
				break;
			case State.MoveGauge:
				MoveGauge_Term();
				break;
		}
		mode_.Set(State.SelectEvent);
	}

	/**
	 * 共通ポイント表示処理
	 */
	private void updateMove(State next)
	{
		// Each tally step waits DispCount seconds and then moves to next; a touch before then
		// finishes the whole tally at once.
		count_ += Time.deltaTime;
		if( DispCount <= count_ )
		{
			mode_.Set(next);
		}
		else if( isScreenTouch())
		{
			// タッチされたら全部セットする
			setMoveToEnd();
		}
	}

	//---
	private void InitMove_Proc()
	{
		updateMove(State.MoveUp);
	}

	//---
	private int initMoveUp()
	{
		return setUpPoint();
	}

	private void MoveUp_Init()
	{
		// The score sound plays only if at least one win row was shown.
		if(0 < initMoveUp())
		{
			ObjectUtil.PlayOneShot(seScoreUp_, SEVolume);
		}
		count_ = 0;
	}

	private void MoveUp_Proc()
	{
		updateMove(State.MoveDown);
	}

	//---
	private int initMoveDown()
	{
		return setDownPoint();
	}

	private void MoveDown_Init()
	{
		// setDownPoint also counts win rows, so the sound plays if any row exists at all.
		if(0 < initMoveDown())
		{
			ObjectUtil.PlayOneShot(seScoreUp_, SEVolume);
		}
		count_ = 0;
	}

	private void MoveDown_Proc()
	{
		updateMove(State.MoveTotal);
	}

	//---
	private void initMoveTotal()
	{
		// Example: 2 upper wins at 3 points and 1 same-class loss at 2 points give 6 - 2 = 4,
		// shown as "＋４pt".
		int totalPoint = getWinPointUpper()  * numWinUpper_
					   - getLosePointUpper() * numLoseUpper_
					   + getWinPointSame()   * numWinSame_
					   - getLosePointSame()  * numLoseSame_
					   + getWinPointLower()  * numWinLower_
					   - getLosePointLower() * numLoseLower_
						;
		rankTotalPoint_.Text = toString(totalPoint, PointSafix);
		ObjectUtil.PlayOneShot(seRankUp_, SEVolume);
	}

	private void MoveTotal_Init()
	{
		initMoveTotal();
		count_ = 0;
	}

	private void MoveTotal_Proc()
	{
		updateMove(State.MoveGauge);
	}

	private void MoveGauge_Init()
	{
		count_ = 0;
	
		// The gauge is put back at point_ before the animation starts.
		float	per = point_ / diff_;
		pointGauge_.TruncateTop(per);

		// With no change there is nothing to animate, so it goes straight to SelectEvent without
		// the count-up sound.
		if(pointAdd_ == 0)
		{
			mode_.Set(State.SelectEvent);
			return;
		}

		playSE(ref seScoreCountUpInstance_, seScoreCountUp_);
	}

	private void MoveGauge_Proc()
	{
		// 反映
		count_ += Time.deltaTime;
		// Stops after DispGauge seconds or on a touch; point_ keeps what it reached, and
		// MoveGauge_Term is what writes the exact end value.
		if(DispGauge <= count_ || isScreenTouch())
		{
			mode_.Set(State.SelectEvent);
			return;
		}
		
		// 移行
		point_ += delta_ * Time.deltaTime;
		// point_ grows by delta_ times the frame time, e.g. 30 per second over 0.016 seconds adds
		// 0.48.
		pointGauge_.TruncateTop(point_ / diff_);

		// ジョッキーポイント
		bool isTopGrade = false;
		if(TopOwnerGrade == (int)gradeInfo_.mOwnerGrade)
		{
			isTopGrade = true;
		}

		jockeyPoint_.Text = getJockeyPoint((uint)point_, (uint)diff_, isTopGrade);
	}

	private void MoveGauge_Term()
	{
		// Writes the exact end position, jockey point minus floor, and stops the count-up sound;
		// each skip path calls this, so an interrupted animation ends on the real value.
		point_ = gradeInfo_.mJockeyPoint - gradeInfo_.mFloorPoint;
		pointGauge_.TruncateTop(point_ / diff_);

		// ジョッキーポイント
		bool isTopGrade = false;
		if(TopOwnerGrade == (int)gradeInfo_.mOwnerGrade)
		{
			isTopGrade = true;
		}

		jockeyPoint_.Text = getJockeyPoint((uint)(gradeInfo_.mJockeyPoint - gradeInfo_.mFloorPoint), (uint)diff_, isTopGrade);
		stopSE(ref seScoreCountUpInstance_);
	}

	//-------------------------------------------------------------------
	// 先着
	//-------------------------------------------------------------------
	/**
	 * セットアップ処理
	 */
	private void setPromoteWinToEnd()
	{
		// Touch skip on the grade-up path: shows both bonus texts, snaps the gauge and goes
		// directly to End rather than SelectEvent.
		PromoteWinUp_Init();
		PromoteWinTotal_Init();

		MoveGauge_Term();

		mode_.Set(State.End);
	}

	/**
	 * 共通処理
	 */
	private void updatePromoteWin(State next)
	{
		// Same pacing as updateMove, but a touch finishes through setPromoteWinToEnd.
		count_ += Time.deltaTime;
		if( DispCount <= count_ )
		{
			mode_.Set(next);
		}
		else if( isScreenTouch())
		{
			// タッチされたら全部セットする
			setPromoteWinToEnd();
		}
	}

	private void InitPromoteWin_Init()
	{
		// The bonus texts are cleared, and result_ stays hidden while the drum dialog runs.
		rankPromotePoint_.Text	= string.Empty;
		rankTotalPoint_.Text	= string.Empty;

		rankPromote_.SetActive(true);
		result_.SetActive(false);
		count_ = 0;

		// This state moves on immediately from its Init.
		mode_.Set(State.PromoteWinBit);
	}

	private void onClickToPromoteNickName()
	{
		result_.SetActive(true);

		mode_.Set(State.PromoteNickName);
	}

	private void PromoteWinBit_Init()
	{
		// Drum dialog showing the move from prevGrade_ to the new grade; its OK button runs
		// onClickDialogButton, which destroys it and continues to the nickname step.
		dialog_ = (GameObject)GameObject.Instantiate(rankUpDownPrefab_);
		dialog_.transform.parent = this.transform;

		OwnerRankDrum	drum = dialog_.GetComponent<OwnerRankDrum>();

		drum.set(prevGrade_, gradeInfo_.mOwnerGrade);

		onFinishDialog_ = onClickToPromoteNickName;
		drum.buttonOK_.SetValueChangedDelegate(onClickDialogButton);
	}

	private void PromoteWinBit_Proc()
	{
		// A touch while the drum is up skips the drum's animation instead of advancing the state.
		if( (null != dialog_) && ( true == isScreenTouch() ) )
		{
			OwnerRankDrum	drum = dialog_.GetComponent<OwnerRankDrum>();
			drum.skip();
		}

		return;
	}

	// ニックネーム取得
	private void PromoteNickName_Init()
	{
		// もしも OwnerGradeReward フラグ立っていたら抜ける
		int[]	flags = GameContext.instance.mUserData.mPlayData.mAchievementFlag;

		// Checks the saved flag for the current grade's achievement; if it is already set,
		// mIsGetOwnerGradeReward becomes false and no request is sent.
		bool	isGet = Scene_MainMenu.checkFlags(flags, (uint)_NetTask.ACHIEVEMENT_ID.ACHIEVEMENT_OWNER_GRADE_01 + (uint)gradeInfo_.mOwnerGrade);

		GameContext	gameContext = GameContext.instance;

		if(isGet)
		{
			gameContext.mIsGetOwnerGradeReward = false;
			mode_.Set(State.PromoteWinWait);
			return;
		}
		gameContext.mIsGetOwnerGradeReward = true;

		_NetTask.AchievementReqPacket	req = new _NetTask.AchievementReqPacket();
		req.mUserID			= gameContext.mUserData.mUserID;
		// Request for that same achievement; the task is polled in PromoteNickName_Proc.
		req.mAchievementID	= _NetTask.ACHIEVEMENT_ID.ACHIEVEMENT_OWNER_GRADE_01 + (int)gradeInfo_.mOwnerGrade;
		task_ = new _NetTask.TaskBase(req);
		return;
	}

	private void PromoteNickName_Proc()
	{
		// Polled every frame until done; nothing else happens in the meantime.
		task_.Proc();
		if( _NetTask.TaskBase.TASK_STAT.STAT_DONE != task_.GetStat() )
		{
			return;
		}

		// システム系
		_NetTask.AchievementReqPacket	request = task_.GetRequest() as _NetTask.AchievementReqPacket;
		_NetTask.AchievementRepPacket	result = task_.GetResult() as _NetTask.AchievementRepPacket;

		// Only an OK reply is applied to user data; any other reply goes straight to
		// PromoteWinWait.
		if( result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK )
		{
			ObjectParam	objectParam = GameContext.instance.mObjectParam;
			nickName_ = null;
			ObjectParam.ObjectInfo	objInfo = null;
			// Takes the first non-null reward whose category is an upper or lower nickname;
			// entries with object types that have no info are skipped.
			foreach( _NetTask.ObjectData objData in result.mReward )
			{
				if( objData == null )
				{
					continue;
				}

				ObjectParam.ObjectInfo	info;
				if(objectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objData.mObjectType, out info) == false)
				{
					continue;
				}

				if( info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_UPPER ||
					info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_LOWER
				  )
				{
					objInfo = info;
					nickName_  = objData;
					break;
				}
			}

			// 確認
			bool	isHad = true;
					
			if(nickName_ != null)
			{
				// ビットを再構築
				System.Collections.BitArray	nickNameFlag = new System.Collections.BitArray(GameContext.instance.mUserData.mPlayData.mNickNameFlag);

				// ニックネーム自体の通し番号は OBJECT_TYPE から、ニックネームのOBJECT_TYPEを減算した値
				int	index = nickName_.mObjectType - (int)_NetTask.OBJECT_TYPE.TITLE_OWNER_RANK_00;

				// The owned-bit index is the reward's object type minus TITLE_OWNER_RANK_00. isHad
				// stays true when no nickname was found, so no dialog appears, and the flag is
				// read before DataSyncHelper applies the reply.
				isHad = nickNameFlag.Get(index);
			}

			if( isHad == false )
			{
				// Dialog showing the current class's rank name and the whole umako33_ texture; its
				// button leads to onClickGetNickName.
				int	currentClass = DOCMParam.getOwnerClass(gradeInfo_.mOwnerGrade);

				// 東西表示を取り出さない
				TextTable textTable = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
				string	rankName = GameStatic.RankName[currentClass];
				CommonDialog.CommonDialogDB	commonDialogDB = GameContext.instance.mCommonDialogDB;
				commonDialogDB.setString(CommonDialog.ParamID.NextOwnerRankSafix, rankName);

				// 特殊表示。馬娘イメージ
				Texture2D	tex = umako33_;
				Rect		rect = ObjectUtil.pixelToUV(tex.width, tex.height, tex.width, tex.height);
				commonDialogDB.setTexture(tex, rect, tex.width, tex.height, null);

				dialog_ = commonDialogDB.createDialog(CommonDialog.ID.GetNickNamePlate, onClickGetNickName, true, -22.0f);
	
				// The reply is applied to user data in both branches before the state is left.
				new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(request, result);
				mode_.Set(State.PromoteNickNameDisp);
				return;
			}

			// 取得済みには終わっておく必要がある
			new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(request, result);
		}

		// Reached after an owned or absent nickname, and for every reply that is not OK.
		mode_.Set(State.PromoteWinWait);
	}

	private void PromoteNickName_Term()
	{
		// The task is destroyed when the state is left.
		ObjectUtil.destroyTask(ref task_);
	}
	private void onClickGetNickName(GameObject dialog, int buttonNo)
	{
		// A non-negative button swaps in the item dialog for the nickname, whose button leads
		// through onClickDispNickName to PromoteWinWait.
		if(0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);

			dialog_ = ItemGetDialog.createInstance(nickName_, onClickDispNickName, true, false, -22.0F, ItemGetDialog.BackType.Normal);
		}
	}

	private void onClickDispNickName(GameObject dialog, int buttonNo)
	{
		if(0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(State.PromoteWinWait);
		}
	}

	private void PromoteWinWait_Init()
	{
		// Resets the timer so the bonus appears DispCount seconds after the nickname steps.
		count_ = 0;
	}
	private void PromoteWinWait_Proc()
	{
		updatePromoteWin(State.PromoteWinUp);
	}

	private void PromoteWinUp_Init()
	{
		// Up bonus from the previous grade record, e.g. 50 shown as "＋５０pt"; the total step
		// repeats the same value.
		rankPromotePoint_.Text	=	toString(prevGradeInfo_.mUpBonus, PointSafix);

		count_					=	0;
		ObjectUtil.PlayOneShot(seScoreUp_, SEVolume);
	}

	private void PromoteWinUp_Proc()
	{
		updatePromoteWin(State.PromoteWinTotal);
	}
	private void PromoteWinTotal_Init()
	{
		rankTotalPoint_.Text	=	toString(prevGradeInfo_.mUpBonus, PointSafix);

		count_					=	0;
		ObjectUtil.PlayOneShot(seRankUp_, SEVolume);
	}

	private void PromoteWinTotal_Proc()
	{
		// After the total, the gauge animates at the grade-up rate set in Start.
		updatePromoteWin(State.MoveGauge);
	}

	//-------------------------------------------------------------------
	// 後着
	//-------------------------------------------------------------------
	/**
	 * セットアップ処理
	 */
	private void setPromoteLoseToEnd()
	{
		// Touch skip on the penalty path: shows the penalty and the total, snaps the gauge and
		// goes to SelectEvent.
		PromoteLoseDown_Init();
		PromoteLoseTotal_Init();
		MoveGauge_Term();
		mode_.Set(State.SelectEvent);
	}

	/**
	 * 共通処理
	 */
	private void updatePromoteLose(State next)
	{
		count_ += Time.deltaTime;
		if( DispCount <= count_ )
		{
			mode_.Set(next);
		}
		else if( isScreenTouch())
		{
			// タッチされたら全部セットする
			setPromoteLoseToEnd();
		}
	}

	private void InitPromoteLose_Init()
	{
		// Clears the penalty and total texts and shows the demote panel; InitPromoteLose_Proc then
		// waits DispCount seconds.
		rankDemotePoint_.Text	= string.Empty;
		rankTotalPoint_.Text	= string.Empty;

		rankDemote_.SetActive(true);
		count_ = 0;
	}

	private void InitPromoteLose_Proc()
	{
		updatePromoteLose(State.PromoteLoseDown);
	}

	private void PromoteLoseDown_Init()
	{
		// The penalty is negated for display, so mLosePena of 10 gives "－１０pt".
		rankDemotePoint_.Text	=	toString(-gradeInfo_.mLosePena, PointSafix);

		count_					=	0;
		ObjectUtil.PlayOneShot(seScoreUp_, SEVolume);
	}

	private void PromoteLoseDown_Proc()
	{
		updatePromoteLose(State.PromoteLoseTotal);
	}

	private void PromoteLoseTotal_Init()
	{
		rankTotalPoint_.Text	= toString(-gradeInfo_.mLosePena, PointSafix);

		count_					= 0;
		ObjectUtil.PlayOneShot(seRankUp_, SEVolume);
	}

	private void PromoteLoseTotal_Proc()
	{
		updatePromoteLose(State.MoveGauge);
	}

	//-------------------------------------------------------------------
	// 共通
	//-------------------------------------------------------------------
	private void SelectEvent_Init()
	{
		// Chooses the closing step: Normal at the ceiling with a non-zero up bonus opens the
		// promote dialog, Normal at the floor opens the demote dialog, Demote with a negative
		// pointAdd_ shows the drum, and everything else ends.
		switch(rankMode_)
		{
			// 通常
			// 昇降格判定と、あるいは城マスの判定
			case RankMode.Normal:
				// ジョッキーポイント
				if(gradeInfo_.mJockeyPoint == gradeInfo_.mCeilPoint && gradeInfo_.mUpBonus != 0)
				{
					mode_.Set(State.RisePromote);
				}
				else if(gradeInfo_.mJockeyPoint == gradeInfo_.mFloorPoint)
				{
					mode_.Set(State.RiseDemote);
				}
				else
				{
					mode_.Set(State.End);
				}
				break;

			// 先着
			// 昇降格は無い・城ＳＥで登録どりどり
			case RankMode.Promote:
				mode_.Set(State.End);
				break;

			// 後着
			// 降格城の判定をしたい
			case RankMode.Demote:
				// 判定材料はポイントで行うのが現状の手
				if(0 <= pointAdd_)
				{
					mode_.Set(State.End);
				}
				else
				{
					mode_.Set(State.DemoteBit);
				}
				break;

			default:
				mode_.Set(State.End);
				break;
		}
	}
	
	/**
	 */
	private void onClickToEnd()
	{
		// Brings back result_, hidden while a rise dialog was up, and ends.
		result_.SetActive(true);
		mode_.Set(State.End);
	}

	//-------------------------------------------------------------------
	// 昇格
	//-------------------------------------------------------------------
	private void RisePromote_Init()
	{
		// At the highest grade there is no promotion dialog; otherwise any leftover dialog is
		// destroyed so the null check in Proc starts the wait.
		if(DOCMParam.isMaxOwnerGrade(gradeInfo_.mOwnerGrade))
		{
			mode_.Set(State.End);
			return;
		}

		ObjectUtil.destroyGameObject(ref dialog_);
		count_ =	0;
	}
	private void RisePromote_Proc()
	{
		// ダイアログが null なら
		if(dialog_ == null)
		{
			// Waits PromoteWaitCount seconds while there is no dialog, then builds one; once
			// dialog_ is set this does nothing until onClickDialogButton runs onClickToEnd.
			count_ += Time.deltaTime;
			if(PromoteWaitCount < count_)
			{
				dialog_ = (GameObject)GameObject.Instantiate(risePromotePrefab_);
				dialog_.transform.parent = this.transform;

				// 参照して、ボタンアクション登録
				Transform	trans = dialog_.transform.Find(AttackButtonPath);
				// Without the "attack/button" child there is nothing to press, so the state ends
				// at once.
				if(trans != null)
				{
					UIButton	button = trans.GetComponent<UIButton>() as UIButton;
					button.SetValueChangedDelegate(onClickDialogButton);

					AudioDB	audioDB = GameContext.instance.mAudioDB;
					AudioSource	audio = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
					button.soundOnClick = audio;

					onFinishDialog_ = onClickToEnd;
					result_.SetActive(false);

					ObjectUtil.PlayOneShot(seRisePromote_, SEVolume);
				}
				else
				{
					// ボタンが見付からないので切りあげる
					mode_.Set(State.End);
				}
			}
		}
	}

	//-------------------------------------------------------------------
	// 降格
	//-------------------------------------------------------------------
	private void RiseDemote_Init()
	{
		// Mirror of RisePromote, with the lowest-grade check and the demote prefab.
		if(DOCMParam.isMinOwnerGrade(gradeInfo_.mOwnerGrade))
		{
			mode_.Set(State.End);
			return;
		}

		ObjectUtil.destroyGameObject(ref dialog_);
		count_ =	0;
	}

	private void RiseDemote_Proc()
	{
		// ダイアログが null なら
		if(dialog_ == null)
		{
			count_ += Time.deltaTime;
			if(PromoteWaitCount < count_)
			{
				dialog_ = (GameObject)GameObject.Instantiate(riseDemotePrefab_);
				dialog_.transform.parent = this.transform;

				// 参照して、ボタンアクション登録
				Transform	trans = dialog_.transform.Find(AttackButtonPath);
				if(trans != null)
				{
					UIButton	button = trans.GetComponent<UIButton>() as UIButton;
					button.SetValueChangedDelegate(onClickDialogButton);

					AudioDB	audioDB = GameContext.instance.mAudioDB;
					AudioSource	audio = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
					button.soundOnClick = audio;

					onFinishDialog_ = onClickToEnd;
					result_.SetActive(false);

					ObjectUtil.PlayOneShot(seRisePromote_, SEVolume);
				}
				else
				{
					// ボタンが見付からないので切りあげる
					mode_.Set(State.End);
				}
			}
		}
	}

	//-------------------------------------------------------------------
	// 押し出されるパターン
	//-------------------------------------------------------------------
	private void DemoteBit_Init()
	{
		// Drum shown when a Demote-mode run lost points; its OK button leads to onClickToEnd.
		dialog_ = (GameObject)GameObject.Instantiate(rankUpDownPrefab_);
		dialog_.transform.parent = this.transform;

		OwnerRankDrum	drum = dialog_.GetComponent<OwnerRankDrum>();

		drum.set(prevGrade_, gradeInfo_.mOwnerGrade);

		onFinishDialog_ = onClickToEnd;
		drum.buttonOK_.SetValueChangedDelegate(onClickDialogButton);
	}

	private void DemoteBit_Proc()
	{
		if( (null != dialog_) && ( true == isScreenTouch() ) )
		{
			OwnerRankDrum	drum = dialog_.GetComponent<OwnerRankDrum>();
			drum.skip();
		}

		return;
	}

	private void onClickRecommendClassMatch(GameObject dialog, int buttonNo)
	{
		if(0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);

			mode_.Set(State.End);
		}
	}

	private void RecommendClassMatch_Init()
	{
		// Common dialog; any non-negative button closes it and ends.
		CommonDialog.CommonDialogDB	commonDialogDB = GameContext.instance.mCommonDialogDB;
		dialog_ = commonDialogDB.createDialog(CommonDialog.ID.RecommentdOwnerClassMatch, onClickRecommendClassMatch, true, -22.0f);
	}

	private void End_Init()
	{
		// Reveals the OK button, which finishes through onFinishDelegate_.
		buttonOK_.gameObject.SetActive(true);
	}

	/**
	 */
	private void onClickDispPromote()
	{
		// Finishes straight away without showing the OK button.
		if(onFinishDelegate_ != null)
		{
			onFinishDelegate_();
		}
	}

	/**
	 */
	private void DispPromote_Init()
	{
		// Unlike SelectEvent, reaching the ceiling alone opens the promote dialog here, with no up
		// bonus check, and its button finishes through onClickDispPromote; any mode other than
		// Normal, or a point strictly inside the band, finishes at once.
		result_.SetActive(false);
	
		switch(rankMode_)
		{
			// 通常
			// 昇降格判定と、あるいは城マスの判定
			case RankMode.Normal:
				// ジョッキーポイント
				if(gradeInfo_.mJockeyPoint == gradeInfo_.mCeilPoint)
				{
					// At the highest grade there is nothing to promote to, so it finishes
					// immediately.
					if(DOCMParam.isMaxOwnerGrade(gradeInfo_.mOwnerGrade))
					{
						onClickDispPromote();
						return;
					}

					dialog_ = (GameObject)GameObject.Instantiate(risePromotePrefab_);
					dialog_.transform.parent = this.transform;

					// 参照して、ボタンアクション登録
					Transform	trans = dialog_.transform.Find(AttackButtonPath);
					if(trans != null)
					{
						UIButton	button = trans.GetComponent<UIButton>() as UIButton;
						button.SetValueChangedDelegate(onClickDialogButton);

						AudioDB	audioDB = GameContext.instance.mAudioDB;
						AudioSource	audio = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
						button.soundOnClick = audio;

						onFinishDialog_ = onClickDispPromote;

						ObjectUtil.PlayOneShot(seRisePromote_, SEVolume);
					}
					else
					{
						// ボタンが見付からないので切りあげる
						onClickDispPromote();
					}
				}
				else if(gradeInfo_.mJockeyPoint == gradeInfo_.mFloorPoint)
				{
					// At the lowest grade there is nothing to demote to, so it finishes
					// immediately.
					if(DOCMParam.isMinOwnerGrade(gradeInfo_.mOwnerGrade))
					{
						onClickDispPromote();
						return;
					}

					dialog_ = (GameObject)GameObject.Instantiate(riseDemotePrefab_);
					dialog_.transform.parent = this.transform;

					// 参照して、ボタンアクション登録
					Transform	trans = dialog_.transform.Find(AttackButtonPath);
					if(trans != null)
					{
						UIButton	button = trans.GetComponent<UIButton>() as UIButton;
						button.SetValueChangedDelegate(onClickDialogButton);

						AudioDB	audioDB = GameContext.instance.mAudioDB;
						AudioSource	audio = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
						button.soundOnClick = audio;

						onFinishDialog_ = onClickDispPromote;

						ObjectUtil.PlayOneShot(seRisePromote_, SEVolume);
					}
					else
					{
						// ボタンが見付からないので切りあげる
						onClickDispPromote();
					}
				}
				else
				{
					// 改ざんされている
					onClickDispPromote();
				}
					break;

			case RankMode.Promote:
			// 改ざんされている
			onClickDispPromote();
				break;

			case RankMode.Demote:
			// 改ざんされている
			onClickDispPromote();
				break;

			default:
				onClickDispPromote();
				break;
		}
	}
}
