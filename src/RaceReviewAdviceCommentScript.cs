/*
 * Chooses branch events for the advice part of a race review and sends them through the inherited
 * send, with names such as Branch_0 to Branch_4, Retire or LastChance. It decides from the
 * finishing position, the favourite position, flag bits of the review comment ID, whether the
 * ground type matches, and the horse's race count and reliance. setRaceResult must run before any
 * branch method, because they all read mHorseData and mRaceReviewParam without a null check. The
 * comment strings and the icon are static and shared with RaceReviewScript, which reads them
 * through the getters for its text and dialogs. End_Enter raises mIsEnd, which
 * RaceReviewScript.AdviceRead_Update polls to leave the advice reading.
 */
using UnityEngine;
using _NetTask;
using static DOCMParam;

public class RaceReviewAdviceCommentScript : PlayMakerCustom.ActionBase
{
    // グラフィック.
    public static Texture2D mIcon02 = null;
	// ラニング.
	private HorseData mHorseData = null;

	private RaceReviewParam mRaceReviewParam = null;


	// 終了用.	
	private	bool	mIsEnd = false;

	/// <summary>
	/// Per-instance limit used by the favourite-branch methods, separate from the static
	/// RaceReviewScript.RetireLimitRaceCount (40) used by checkRetire and checkLastChance; with the
	/// defaults a race count of 28 already takes the retire branches here.
	/// </summary>
	public int RetireRaceCount = 28;		//	競走馬引退レース回数.
	/// <summary>
	/// Compared strictly: a reliance of 8 counts as low with the default 9, a reliance of 9 does
	/// not.
	/// </summary>
	public int LowReliance = 9;			//	信頼度低い閾値.

	/// <summary>
	/// Each comment holds text already passed through RaceReviewScript.commentConv by its setter,
	/// not a table key, and keeps its value until set again because it is static.
	/// </summary>
	public static string mAdviceConditionComment = string.Empty;
	public static string mAdviceAnalyzeComment = string.Empty;
	public static string mAdviceAdviceComment = string.Empty;
	public static string mAdviceTitleComment = string.Empty;

		// Use this for initialization
	void Awake()
	{
	}

		// Use this for initialization
		void Start()
		{
		// Cleared on start so isEnd only turns true after this instance reaches End_Enter.
		mIsEnd = false;
		}
		

	// レース結果の設定.
	public void		setRaceResult( HorseData horseData, RaceReviewParam raceReviewParam )
	{
		// そのレースのレース結果を取得.
		mHorseData = horseData;
		// Stored by reference; every branch method below reads these two objects, so this has to
		// be called first, as RaceReviewScript.AdviceRead_Enter does.
		mRaceReviewParam = raceReviewParam;

	}



	// Update is called once per frame
	void Update()
	{

	}

	public static void setAdviceConditionComment( string comment )
	{
		// The key is looked up and converted now, so the getter returns display text.
		mAdviceConditionComment = RaceReviewScript.commentConv( comment );
	}

	public static string getAdviceConditionComment()
	{
		return mAdviceConditionComment;
	}

	
	public static void setAdviceAnalyzeComment( string comment, Texture2D icon )
	{
		mAdviceAnalyzeComment = RaceReviewScript.commentConv( comment );
		mIcon02 = icon;
	}

	public static string getAdviceAnalyzeComment()
	{
		return mAdviceAnalyzeComment;
	}

	public static Texture2D getAdviceAnalyzeIcon()
	{
		return mIcon02;
	}

	public static  string getAdviceTitleComment()
	{
		return mAdviceTitleComment;
	}

	/// <summary>
	/// Compares finishing place with favourite place, both stored 0-based; the +1 and -1 cancel, so
	/// checkval is mFavorite minus mRank. Example: sixth favourite (mFavorite 5) finishing second
	/// (mRank 1) gives 4, so FAV_HIGH; favourite (0) finishing third (2) gives -2, so FAV_LOW; a
	/// difference of -1, 0 or 1 stays FAV_EQ.
	/// </summary>
	public static RaceReviewCheckScript.FavoriteRank getFavRank( RaceReviewParam raceReviewParam )
	{
		// 期待度.
		RaceReviewCheckScript.FavoriteRank	favRank = RaceReviewCheckScript.FavoriteRank.FAV_EQ;
		int rank = raceReviewParam.mRank + 1;
		int fav = raceReviewParam.mFavorite + 1;

		int checkval = (fav- 1) - (rank-1); 
		if( checkval >= 2 )  favRank = RaceReviewCheckScript.FavoriteRank.FAV_HIGH; 
		else if( (-2) >= checkval ) favRank = RaceReviewCheckScript.FavoriteRank.FAV_LOW; 
		else favRank = RaceReviewCheckScript.FavoriteRank.FAV_EQ; 
		
		return favRank;
	}

	public static void setAdviceAdviceComment( string comment )
	{
		mAdviceAdviceComment = RaceReviewScript.commentConv( comment );
	}
	public static string getAdviceAdviceComment()
	{
		return mAdviceAdviceComment;
	}

	// ラストチャンスチェック.
	private bool	checkLastChance()
	{
		// With RetireLimitRaceCount at 40 this is true from 39 races on; callers test checkRetire
		// first, so in practice it marks exactly the 39th race.
		bool	isLastChance = false;

		// 引退タイミングチェック.
		if( mHorseData.mRaceCount >= ( RaceReviewScript.RetireLimitRaceCount - 1 ) ){
			isLastChance = true;
		}

		return isLastChance;
	}

	// 無条件引退チェック.
	private bool	checkRetire()
	{
		// True from RetireLimitRaceCount races on (40 by default).
		bool	isRetire = false;

		// 引退タイミングチェック.
		if( mHorseData.mRaceCount >= RaceReviewScript.RetireLimitRaceCount ){
			isRetire = true;
		}

		return isRetire;
	}
	// all_8.2.状態表示_順位_判定.
	public void StateDispRankCheck_Update()
	{

		// 引退タイミングチェック.
		if( checkRetire() ){
			// Retirement is tested before last chance, so a horse at 40 or more races never gets
			// LastChance.
			send ("Retire"); return;
		}
		
		// ラストチャンス.
		if( checkLastChance() ){
			send ("LastChance"); return;
		}

		// mRank is 0-based, so +1 gives the placing: 1st sends Branch_0, 2nd to 7th Branch_1, and
		// any other value Branch_2.
		switch( (mRaceReviewParam.mRank+1) ){
		case 1:				// 1着.
			send( "Branch_0" );			
			break;
		case 2: case 3:		// 2～3着.
		case 4: case 5: case 6: case 7: 	// 4～7着.
			send( "Branch_1" );			
			break;
		default:				// 8着以降.	
			send( "Branch_2" );			
			break;
		}
	}


	// 助言用、順位判定.
	public void	AdviceRankCheck_Update()
	{
		// 引退タイミングチェック.
		if( checkRetire() ){
			// The title is set before sending so RaceReviewScript.Comment_Analyze_Enter finds the
			// matching title; each of the three paths writes one.
			mAdviceTitleComment = RaceReviewScript.commentConv("hs003_title003");
			send ("Retire"); return;
		}

		// ラストチャンス.
		if( checkLastChance() ){
			mAdviceTitleComment = RaceReviewScript.commentConv("hs003_title002");
			send ("LastChance"); return;
		}
		
		mAdviceTitleComment = RaceReviewScript.commentConv("hs003_title001");

		switch( ( mRaceReviewParam.mRank+1 ) ){
		case 1:				// 1着.
			send( "Branch_0" );			
			break;
		case 2: case 3:		// 2～3着.
		case 4: case 5: case 6: case 7: 	// 4～7着.
			send( "Branch_1" );			
			break;
		default:				// 8着以降.	
			send( "Branch_2" );			
			break;
		}
	}

	// 助言用，期待度分岐1.
	public void	AdviceFavoriteCheck1_Update()
	{
		// 期待度.
		RaceReviewCheckScript.FavoriteRank	favRank = getFavRank( mRaceReviewParam );
		
		if( favRank == RaceReviewCheckScript.FavoriteRank.FAV_HIGH )  {
			send( "Branch_0" );			// 期待超え.
		} else {
			send( "Branch_1" );			
		}
	}

	// 助言用，期待度分岐2.
	public void		AdviceFavoriteCheck2_Update()
	{
		int	raceCount = mHorseData.mRaceCount;

		// 期待度.
		RaceReviewCheckScript.FavoriteRank favRank = getFavRank( mRaceReviewParam );
		
		if( favRank == RaceReviewCheckScript.FavoriteRank.FAV_HIGH )  {
			send( "Branch_0" );		// 期待超えのために無条件.
		} else if( favRank == RaceReviewCheckScript.FavoriteRank.FAV_EQ  ) {
			send( "Branch_1" );		// ゲートイン以下のチェック.	
		} else if( raceCount >= RetireRaceCount )  {	// 引退チェック.
			send( "Branch_2" );		// 引退用.				
		} else {
			send( "Branch_3" );		// 期待値以下.			
		}
	}

	// 助言用，条件分岐1.
	public void	AdviceCheck1_Update()
	{
		// 回顧情報を.
		uint	reviewParam = mRaceReviewParam.mReviewCommentID;
		
		RaceProgram race;
		// If the race ID has no program the method returns without sending, so no branch is taken
		// on this call.
		if (!GameContext.instance.mRaceParam.TryGetRaceProgram( (uint)mRaceReviewParam.mRaceID, out race ))
			return;

		bool isOptGround = ( (int)race.mGroundType == mHorseData.mGroundType ) ? true : false;
		
		// Tests run in this order, so the first match wins: a ground mismatch or bit 16 or bit
		// 4096 gives Branch_0 even when bits 4 or 2 are also set, and a value with both 4 and 2
		// gives Branch_1.
		if( !isOptGround || ( reviewParam & 16u ) != 0 || ( reviewParam & 4096u ) != 0 )	 {
			send( "Branch_0" );
		} else if( ( reviewParam & 4u ) != 0 ) {
			send( "Branch_1" );
		} else if( ( reviewParam & 2u ) != 0 ) {
			send( "Branch_2" );
		} else {	// そのほかの展開.
			send( "Branch_3" );
		}
	}

	// 助言用，期待値分岐3.
	public void		AdviceFavoriteCheck3_Update()
	{
		int	raceCount = mHorseData.mRaceCount;

		// 期待度.
		RaceReviewCheckScript.FavoriteRank favRank = getFavRank( mRaceReviewParam );
		
		if( favRank == RaceReviewCheckScript.FavoriteRank.FAV_HIGH )  {
			send( "Branch_0" );		// 期待超えのために無条件.
		} else if( raceCount >= RetireRaceCount )  {	// 引退チェック.
			send( "Branch_1" );		// 無視する.			
		} else {
			send( "Branch_2" );		// ゲートイン以下のチェック.			
		}
	}

	// 助言用，条件分岐2.
	public void	AdviceCheck2_Update()
	{
		// 回顧情報を.
		uint reviewParam = mRaceReviewParam.mReviewCommentID;

		RaceReviewCheckScript.FavoriteRank favRank = getFavRank( mRaceReviewParam );

		// FAV_EQ is decided without looking up the race; the other ratings repeat
		// AdviceCheck1_Update's flag tests with every branch number shifted up by one.
		if( favRank == RaceReviewCheckScript.FavoriteRank.FAV_EQ )  	// 期待度合わせた.
			send( "Branch_0" );
		else  {
			RaceProgram race;
			if (!GameContext.instance.mRaceParam.TryGetRaceProgram( (uint)mRaceReviewParam.mRaceID, out race ))
				return;

			bool isOptGround = ( (int)race.mGroundType == mHorseData.mGroundType ) ? true : false;

			if( !isOptGround || ( reviewParam & 16u ) != 0 || ( reviewParam & 4096u ) != 0 )	 {
				send( "Branch_1" );
			} else if( ( reviewParam & 4u ) != 0 ) {
				send( "Branch_2" );
			} else if( ( reviewParam & 2u ) != 0 ) {
				send( "Branch_3" );
			} else {	// そのほかの展開.
				send( "Branch_4" );
			}
		}	// otherwise.
	}
	
	// 助言用，順位判定２.
	public void	AdviceRankCheck2_Update()
	{
		// 引退タイミングチェック.
		if( checkRetire() ){
			send ("Retire"); return;
		}
		
		// ラストチャンス.
		if( checkLastChance() ){
			send ("LastChance"); return;
		}

		switch( (mRaceReviewParam.mRank+1) ){
		case 1:				// 1着.
			send( "Branch_0" );			
			break;
		case 2: case 3:		// 2～3着.
		case 4: case 5: case 6: case 7: 	// 4～7着.
			send( "Branch_1" );			
			break;
		default:				// 8着以降.	
			send( "Branch_2" );			
			break;
		}
	}

	// 助言用，期待度分岐4.
	public void	AdviceFavoriteCheck4_Update()
	{
		// 期待度.
		RaceReviewCheckScript.FavoriteRank favRank = getFavRank( mRaceReviewParam );
		
		if( favRank == RaceReviewCheckScript.FavoriteRank.FAV_HIGH )  {
			send( "Branch_0" );		// 期待値超えの時。
		} else if( favRank == RaceReviewCheckScript.FavoriteRank.FAV_EQ ) {
			send( "Branch_1" );		// ゲートイン値以下の時.			
		} else {
			int	raceCount = mHorseData.mRaceCount;
			// In this method FAV_EQ is decided before the race count, unlike
			// AdviceFavoriteCheck5_Update.
			if( raceCount >= RetireRaceCount )  {	// 引退レース条件判定.
				send( "Branch_2" );		// 引退用.
			} else if( LowReliance > mHorseData.mReliance ) {
				send( "Branch_3" );		// 信頼度低い場合.
			} else {
				send( "Branch_4" );		// 他
			}
		}
	}

	// 助言用，条件分岐3.
	public void AdviceCheck3_Update()
	{
		// Shares AdviceCheck1_Update's rules and branch names Branch_0 to Branch_3, so the states
		// using it need the same four transitions.
		AdviceCheck1_Update();
	}



	// 助言用，期待度分岐5.
	public void	AdviceFavoriteCheck5_Update()
	{
		int	raceCount = mHorseData.mRaceCount;

		// 期待度.
		RaceReviewCheckScript.FavoriteRank favRank = getFavRank( mRaceReviewParam );
		
		if( favRank == RaceReviewCheckScript.FavoriteRank.FAV_HIGH )  {
			send( "Branch_0" );		// 期待値超えの時。
		} else if( raceCount >= RetireRaceCount )  {	// 引退レース条件判定.
			send( "Branch_1" );		// 無視する.			
		} else if( favRank == RaceReviewCheckScript.FavoriteRank.FAV_EQ ) {
			send( "Branch_2" );		// ゲートイン値以下の時.			
		} else if( LowReliance > mHorseData.mReliance )  {
			send( "Branch_3" );		// 信頼度低い場合.
		} else {
			send( "Branch_4" );		// 他
		}
	}

	// 助言用，条件分岐4.
	public void AdviceCheck4_Update()
	{
		// Same rules and Branch_0 to Branch_3 events as AdviceCheck1_Update.
		AdviceCheck1_Update();
	}


	// 終了処理.	
	public	void	End_Enter()
	{
		// Polled through isEnd by RaceReviewScript.AdviceRead_Update, which sends ok once this is
		// true.
		mIsEnd = true;
	}
	
	public	bool	isEnd()
	{
		return( mIsEnd );	
	}
}
