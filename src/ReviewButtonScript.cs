/*
 * Runs a race-review conversation for a PlayMaker FSM: the Init_Enter, *_Update and End_Enter
 * methods test the race data stored by setRaceResult (rank, race and win counts, G1 results) and
 * pass "yes"/"no", "FINISHED" or "Branch_n" to send. A passed test goes through sendOK, which
 * shows the four answer buttons in shuffled places and switches the internal mode to COMMENT_READ.
 * That mode waits for RaceReviewScript.isRelianceWrite(), then fills the comment, labels and
 * answer bubbles from the active FSM state and its transitions, and moves to ANIMATION_SET.
 * ANIMATION_SET waits for setAnimationBranchID, hands the click and branch ID to RaceReviewScript
 * and returns to WAIT; setRaceResult has to run before any test that reads the race data.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class ReviewButtonScript: PlayMakerCustom.ActionBase
{
	public GameObject RaceReviewObj;
	private RaceReviewScript mRaceReviewScript;

	public PlayMakerFSM m_fsm;
	public string topRelianceText;

	// StateMachine
	private enum	MODE
	{
		/// <summary>
		/// The names match the MODE_*_Init/Proc/Term methods below; after Awake, only sendOK and
		/// the two Proc methods change the mode.
		/// </summary>
		MODE_WAIT
	,	MODE_COMMENT_READ
	,	MODE_ANIMATION_SET
	};
	private Util.Mode<ReviewButtonScript, MODE>	m_st_mode;

	public GameObject[] mText;

	/// <summary>
	/// Seconds left before clicks count; it starts at 0.75 and only counts down, so the lockout
	/// happens once after creation, not per question.
	/// </summary>
	private float mCount=0.75f;
	private bool isReviewIDset = false;
	/// <summary>
	/// Reset to -999 for each question, so the first button with a gain of at least -999 becomes
	/// the top one.
	/// </summary>
	private int topAddReliance = -999;

	public int topRelianceButtonID=-1;
	public GameObject[] mButtonObj;
	/// <summary>
	/// Maps a button index to a screen slot; the shuffle changes where a button sits and which
	/// animation it plays, not which transition event it sends.
	/// </summary>
	private int[] mRnd = {0,1,2,3};

	public RaceReviewMenu reviewMenu_;
	/// <summary>
	/// Both stay null until setRaceResult, and every test below reads one or both.
	/// </summary>
	private _NetTask.HorseData mHorseData;
	private _NetTask.RaceReviewParam mRaceReviewParam;

	void Awake()
	{
		m_st_mode	= new Util.Mode<ReviewButtonScript, MODE>(this);
		m_st_mode.Set(MODE.MODE_WAIT);

		// RaceReviewObj must be assigned and carry a RaceReviewScript for the COMMENT_READ and
		// ANIMATION_SET steps to work.
		mRaceReviewScript = RaceReviewObj.GetComponent<RaceReviewScript>();
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(mCount>0){
			mCount-=Time.deltaTime;
		}

		m_st_mode.Proc();
	}

	private void playClickSE()
	{
		AudioDB adb = GameContext.instance.mAudioDB;
		AudioSource sound = adb.get(AudioDB.Category.System,(int)AudioDB.System.ok);
		sound.Play();
	}

	private string mRaceReviewID=string.Empty;
	/// <summary>
	/// Stays -1 until a click handler runs; it is cleared on entering COMMENT_READ and handed to
	/// RaceReviewScript.mClickID in ANIMATION_SET.
	/// </summary>
	private int mClickID=-1;
	/// <summary>
	/// Each handler stores its button index and sends the event name that COMMENT_READ copied from
	/// transition i; clicks are taken in any mode once mCount reaches zero.
	/// </summary>
	public void ClickID_0()
	{
		if(mCount<=0){
			mClickID=0;
			playClickSE();
			send(mButtonName[mClickID]);
		}
	}
	public void ClickID_1()
	{
		if(mCount<=0){
			mClickID=1;
			playClickSE();
			send(mButtonName[mClickID]);
		}
	}
	public void ClickID_2()
	{
		if(mCount<=0){
			mClickID=2;
			playClickSE();
			send(mButtonName[mClickID]);
		}
	}
	public void ClickID_3()
	{
		if(mCount<=0){
			mClickID=3;
			playClickSE();
			send(mButtonName[mClickID]);
		}
	}

#region MODE_WAIT
	public void MODE_WAIT_Init()
	{
	}
	public void MODE_WAIT_Proc()
	{
	}
	public void MODE_WAIT_Term()
	{
	}
#endregion

#region MODE_COMMENT_READ
	public void MODE_COMMENT_READ_Init()
	{
		// Clearing these keeps a click or branch ID from the previous question from reaching
		// ANIMATION_SET.
		mClickID=-1;
		isReviewIDset=false;
		mRaceReviewID = string.Empty;
	}

	public void MODE_COMMENT_READ_Proc()
	{
		// Until the flag is true, this returns each frame without changing anything.
		if(RaceReviewScript.isRelianceWrite()){
			mRaceReviewScript.setRaceReviewComment(m_fsm.ActiveStateName);
			setComment(m_fsm.ActiveStateName);

			topAddReliance = -999;
			// Transition i feeds button i; with fewer transitions than buttons, the remaining
			// entries keep their old names and labels.
			FsmTransition[] trans = m_fsm.Fsm.ActiveState.Transitions;
			for(int index=trans.Length,i=0;index>i; i++){
				mButtonName[i] = trans[i].EventName;
				string text = RaceReviewScript.commentConv(mButtonName[i]);
				mText[i].GetComponent<SpriteText>().Text = text;

				// 吹き出しの表示
				string txt = RaceReviewScript.commentConv(m_fsm.ActiveStateName+"a"+(i+1));
				mRaceReviewScript.setRaceReviewAnswer(i,txt);

				// 信頼度UPボタン
				int addReliance = RaceReviewScript.getReliance(i);
				// With >=, ties go to the later button: gains 2, 5, 5 pick button 2.
				if(addReliance >= topAddReliance){
					topAddReliance = addReliance;
					topRelianceButtonID=i;
					topRelianceText = text;
				}

			}

			m_st_mode.Set(MODE.MODE_ANIMATION_SET);
		}
	}
	public void MODE_COMMENT_READ_Term()
	{
	}
#endregion
	private string[] mButtonName = {"","","",""};

	/// <summary>
	/// A call made before COMMENT_READ starts is lost, because its Init clears the flag; a later
	/// one is picked up by ANIMATION_SET_Proc.
	/// </summary>
	public void setAnimationBranchID(string str)
	{
		mRaceReviewID=str;
		isReviewIDset=true;
	}

#region MODE_ANIMATION_SET
	public void MODE_ANIMATION_SET_Init()
	{
	}

	public void MODE_ANIMATION_SET_Proc()
	{
		if(isReviewIDset){
			RaceReviewScript.mClickID = mClickID;
			mRaceReviewScript.setRaceReviewBranch(mRaceReviewID);
			m_st_mode.Set(MODE.MODE_WAIT);
		}
	}
	public void MODE_ANIMATION_SET_Term()
	{
	}
#endregion

	public void Init_Enter()
	{
		// Twenty swaps of two random slots, which may be the same slot, mix mRnd; Range(0, 4)
		// yields 0 to 3.
		for(int loop=0;loop!=20;++loop){
			int rnd1 = UnityEngine.Random.Range(0, 4);
			int rnd2 = UnityEngine.Random.Range(0, 4);
			int tmp = mRnd[rnd1];
			mRnd[rnd1]=mRnd[rnd2];
			mRnd[rnd2]=tmp; 
		}

		// The buttons are parked at x -1000 with their animations stopped, and stay hidden until
		// sendOK places them.
		for(int loop=0;loop!=4;++loop){
			Vector3 vec = mButtonObj[loop].transform.position;
			vec.x=-1000;
			mButtonObj[loop].transform.position=vec;
			mButtonObj[loop].GetComponent<Animation>().Stop();
		}

		// A last race with category 11, or a horse that grew after it, ends the review with
		// "FINISHED".
		if( GameContext.instance.mUserData.mLastRaceResult.mCategory==11 ){
			send("FINISHED");
		}else if(GameContext.instance.lastRaceHorseGrow){
			send("FINISHED");
		}else{
			send("no");
		}
	}

	public void IsLastRace_Update()
	{
		int raceCount = mHorseData.mRaceCount;

		// With a limit of 40, for example, "yes" comes from the 39th race on.
		if( raceCount >= RaceReviewScript.RetireLimitRaceCount-1 ){
			send("yes");
		}else{
			send("no");
		}
	}

	public void setRaceResult( _NetTask.HorseData horseData, _NetTask.RaceReviewParam raceReviewParam )
	{
		mHorseData = horseData;
		mRaceReviewParam = raceReviewParam;
	}

	/// <summary>
	/// IDs 1 through 99 count as G1; 0 and 100 do not.
	/// </summary>
	private bool isG1Race(int raceID)
	{
		bool result=false;
		if(raceID >= 1){
			if(100 > raceID){
				result=true;
			}
		}
		return result;
	}

	public void Is1stRace_Update()
	{
		int raceCount = mHorseData.mRaceCount;
		bool isOk = (raceCount==1)?true:false;
		sendOK(isOk);
	}

	public void Is1st_win_check_Update()
	{
		// mRank is zero-based, so +1 gives the place: 1st is Branch_0, 2nd-3rd Branch_1, 4th-7th
		// Branch_2, anything else Branch_3.
		int raceRank = mRaceReviewParam.mRank+1;
		switch(raceRank){
		case 1:
			send("Branch_0");
			break;
		case 2:
		case 3:
			send("Branch_1");
			break;
		case 4:
		case 5:
		case 6:
		case 7:
			send("Branch_2");
			break;
		default:
			send("Branch_3");
			break;
		}
	}

	public void Is1stWin_Update()
	{
		bool isOk = false;
		int winCount = mHorseData.mWinCount;
		int raceRank = mRaceReviewParam.mRank+1;
		if( winCount==1 && raceRank==1){
			isOk=true;
		}
		sendOK(isOk);
	}
	
	public void Is1st_race_Update()
	{
		int raceCount = mHorseData.mRaceCount;
		// 1-5 races give Branch_0, 6-10 Branch_1, 11-19 Branch_2, 20 or more Branch_3.
		if(5>= raceCount){
			send("Branch_0");
		}else
		if(10>= raceCount){
			send("Branch_1");
		}else
		if(19>= raceCount){
			send("Branch_2");
		}else{
			send("Branch_3");
		}
	}

	public void Is1stRankIn_Update()
	{
		bool isOk=false;
		int upperRankCount = mRaceReviewParam.mUpperRankCount;
		int raceRank = mRaceReviewParam.mRank+1;
		// Passes when placing 2nd or 3rd with an upper-rank count of exactly 1.
		if(raceRank!=1 && upperRankCount==1 && raceRank<=3){
			isOk=true;
		}

		sendOK(isOk);
	}

	public void IsNoWinning_Update()
	{
		bool isOk=false;
		int raceRank = mRaceReviewParam.mRank+1;
		int raceCount = mHorseData.mRaceCount;
		int winCount = mHorseData.mWinCount;
		int upperRankCount = mRaceReviewParam.mUpperRankCount;

		// Passes for 2nd or 3rd within the first 10 races, with no wins and an upper-rank count of
		// 3.
		if( (raceRank==2 || raceRank==3) && (raceCount<=10 && winCount==0 && upperRankCount==3)){
			isOk=true;
		}

		sendOK(isOk);
	}

	public void Is10RaceCount_Update()
	{
		int raceCount = mHorseData.mRaceCount;
		bool isOk = (raceCount==10)?true:false;
		sendOK(isOk);
	}

	public void RankCheck10Race_Update()
	{
		int raceRank = mRaceReviewParam.mRank+1;
		// 1st is Branch_0, 2nd-5th Branch_1, anything else Branch_2.
		switch(raceRank){
		case 1:
			send("Branch_0");
			break;
		case 2:
		case 3:
		case 4:
		case 5:
			send("Branch_1");
			break;
		default:
			send("Branch_2");
			break;
		}
	}

	public void IsG11stWin_Update()
	{
		bool isOk = false;
		int raceRank = mRaceReviewParam.mRank+1;
		int g1WinCount = mRaceReviewParam.mG1WinCount;
		bool isG1 = isG1Race(mRaceReviewParam.mRaceID);
		// Passes for a won G1 race while the G1 win count is exactly 1.
		if( isG1 && (raceRank==1 && g1WinCount==1) ){
			isOk=true;
		}
		sendOK(isOk);
	}
	public void IsG11st2_3_Update()
	{
		bool isOk = false;
		int raceRank = mRaceReviewParam.mRank+1;
		int g1WinCount = mRaceReviewParam.mG1WinCount;
		int g1UpperCount = mRaceReviewParam.mG1UpperRankCount;
		bool isG1 = isG1Race(mRaceReviewParam.mRaceID);
		// Passes for 2nd or 3rd in a G1 race with no G1 wins and a G1 upper-rank count of 1.
		if(isG1 && (g1WinCount==0 && (raceRank==2 || raceRank==3)) ){
			if(g1UpperCount==1){
				isOk=true;
			}
		}
		sendOK(isOk);
	}
	public void IsRaceCount20_Update()
	{
		int raceCount = mHorseData.mRaceCount;
		bool isOk = (raceCount==20)?true:false;
		sendOK(isOk);
	}
	public void IsRaceCount30_Update()
	{
		int raceCount = mHorseData.mRaceCount;
		bool isOk = (raceCount==30)?true:false;
		sendOK(isOk);
	}
	public void IsRaceCount35_Update()
	{
		int raceCount = mHorseData.mRaceCount;
		bool isOk = (raceCount==35)?true:false;
		sendOK(isOk);
	}

	public void End_Enter()
	{
		mRaceReviewScript.setAdviceMode(true);
	}

	public void setComment(string comment)
	{
		string text = RaceReviewScript.commentConv(comment);
		reviewMenu_.writeLine(text);
	}

	/// <summary>
	/// On true, button cnt goes to x posX[mRnd[cnt]] and plays that slot's animation; mRnd
	/// {2,0,3,1}, for example, puts button 0 at x 100 with ReviewButton02Animation. The mode is set
	/// to COMMENT_READ before "yes" is sent. On false only "no" is sent, and the buttons stay
	/// parked.
	/// </summary>
	private void sendOK(bool isOk)
	{
		if(isOk){
			string []reviewAnimeName = {"ReviewButton00Animation","ReviewButton01Animation","ReviewButton02Animation","ReviewButton03Animation"};
			float []posX = {-300.0f,-100.0f,100.0f,300.0f};
			for(int cnt=0;4>cnt;cnt++){
				int rnd=mRnd[cnt];
				Vector3 vec = mButtonObj[cnt].transform.position;
				vec.x=posX[rnd];
				mButtonObj[cnt].transform.position=vec;
				mButtonObj[cnt].GetComponent<Animation>().Play(reviewAnimeName[rnd]);
			}
			m_st_mode.Set(MODE.MODE_COMMENT_READ);
			send("yes");
		}else{
			send("no");
		}
	}
}
