/*
 * A Unity component that fills a club league screen. It shows and colours promotion bars, builds a
 * one-triangle mesh marker, moves league and rank arrows, writes reward labels from server reward
 * data and writes rank-range labels. setRank passes its cut-offs through calcRankRange to both
 * setRankArrow and the range texts, so the arrow and the labels always agree. ChangeBar and
 * CreateTri take a plain 1-based int league, while setRewards and setRank take the CLUB_LEAGUE
 * enum.
 */
using UnityEngine;

/**
 * リーグ情報
 */
public class LeagueInformation : MonoBehaviour
{
	/** 三角マーク */
	public GameObject[] m_tris;
	
	/** 三角マーク用メッシュ */
	private Mesh mesh_;
	
	/** リーグ */
	public int league_;
	
	/** 昇格バー */
	public GameObject[] bar_;
	
	/** チームのリーグと順位 */
	public ClubMain.LeagueRankInfo[] leagueRanks_;

	/** リーグ矢印 */
	public GameObject leagueArrow_;

	/** ランク矢印 */
	public GameObject rankArrow_;
	
	/** リーグ賞品名テキスト */
	public SpriteText[] rewardNames_;
	
	/** リーグ賞品詳細テキスト */
	public LeagueRewardSet[] leagueRewards_;

	/** 詳細ボタン */
	public UIButton buttonRewardDetail_;
	
	/** リーグ位置用トランスフォーム */
	public Transform[] position_;
	
	/** 昇格・留保・降格リーグの順位範囲テキスト */
	public SpriteText[] rankRange_;
	
	/** 説明テキスト */
	public GameObject explainText_;

	
	/// <summary>
	/// Serializable so each league's reward count labels can be assigned in the inspector.
	/// </summary>
	[System.Serializable]
	public class LeagueRewardSet
	{
		/// <summary>
		/// setReward writes indices 0 to 4, so each set needs at least five labels.
		/// </summary>
		public SpriteText[] rewards_;
	}

	
	/** ランク矢印の y オフセット 0 */
	private const float ArrowYOffset0 = 172.6881f;
	/** ランク矢印の y オフセット 1 */
	private const float ArrowYOffset1 = 57.70142f;
	/** ランク矢印の y オフセット 2 */
	private const float ArrowYOffset2 = -59.203f;
	/** ランク矢印の高さ 0 */
	private const float ArrowHeight0 = 206.6139f;
	/** ランク矢印の高さ 1 */
	private const float ArrowHeight1 = 310.5265f;
	/** ランク矢印の高さ 2 */
	private const float ArrowHeight2 = 103.5406f;
	
	
	// Use this for initialization
	void Start () 
	{
		GameContext gameContext = GameContext.instance;
		AudioDB audioDB = gameContext.mAudioDB;
		// The detail button reuses the system "ok" sound from the shared audio DB as its click
		// sound.
		AudioSource soundOnClick = audioDB.get(AudioDB.Category.System,(int)AudioDB.System.ok);
		
		buttonRewardDetail_.soundOnClick = soundOnClick;
		buttonRewardDetail_.SetValueChangedDelegate( onClickRewardDetail );
	}
	/**
	 * 昇格バー色変更
	 */
	public void ChangeBar(int league)
	{
		//バーを一度すべて表示
		bar_[0].SetActive(true);
		// All four bars are shown first so each case only hides what it does not use; without
		// this, bars hidden by an earlier call would stay hidden.
		bar_[1].SetActive(true);
		bar_[2].SetActive(true);
		bar_[3].SetActive(true);
		
		// League 1 keeps bars 1 and 2, leagues 2 to 5 keep bars 0 to 2, and league 6 keeps only
		// bar 0. Any other value leaves all four bars visible with their colours unchanged. Each
		// colour moves down one bar as the league rises; for example, the purple on bar_[2] in
		// league 2 is on bar_[1] in league 3.
		switch(league)
		{
			case 1:
				bar_[0].SetActive(false);
				bar_[3].SetActive(false);
				bar_[2].GetComponent<SimpleSprite>().Color = new Color(0.0f,0.75686276f,0.95686275f);
				bar_[1].GetComponent<SimpleSprite>().Color = new Color(0.72156864f, 0.9411765f, 0.043137256f); 
				//順位表記変更
				leagueRanks_[1].leagueMark_.Text = "1";
				leagueRanks_[2].leagueMark_.Text = "2"; 
				break;
				
			case 2:
				bar_[3].SetActive(false);
				bar_[2].GetComponent<SimpleSprite>().Color = new Color(0.64705884f, 0.0f, 0.9372549f);
				bar_[1].GetComponent<SimpleSprite>().Color = new Color(0.0f,0.75686276f,0.95686275f);
				bar_[0].GetComponent<SimpleSprite>().Color = new Color(0.72156864f, 0.9411765f, 0.043137256f); 
				//順位表記変更
				leagueRanks_[0].leagueMark_.Text = "1";
				leagueRanks_[1].leagueMark_.Text = "2";
				leagueRanks_[2].leagueMark_.Text = "3"; 
				break;
			case 3:
				bar_[3].SetActive(false);
				bar_[2].GetComponent<SimpleSprite>().Color = new Color(0.9490196f, 0.23529412f, 0.70980394f);
				bar_[1].GetComponent<SimpleSprite>().Color = new Color(0.64705884f, 0.0f, 0.9372549f);
				bar_[0].GetComponent<SimpleSprite>().Color = new Color(0.0f,0.75686276f,0.95686275f);
				//順位表記変更
				leagueRanks_[0].leagueMark_.Text = "2";
				leagueRanks_[1].leagueMark_.Text = "3";
				leagueRanks_[2].leagueMark_.Text = "4"; 
				break;
				
			case 4:
				bar_[3].SetActive(false);
				bar_[2].GetComponent<SimpleSprite>().Color = new Color(0.9372549f, 0.043137256f, 0.26666668f);
				bar_[1].GetComponent<SimpleSprite>().Color = new Color(0.9490196f, 0.23529412f, 0.70980394f);
				bar_[0].GetComponent<SimpleSprite>().Color = new Color(0.64705884f, 0.0f, 0.9372549f); 
				//順位表記変更
				leagueRanks_[0].leagueMark_.Text = "3";
				leagueRanks_[1].leagueMark_.Text = "4";
				leagueRanks_[2].leagueMark_.Text = "5"; 
				break;
				
			case 5:
				bar_[3].SetActive(false);
				bar_[2].GetComponent<SimpleSprite>().Color = new Color(1.0f,0.8901961f,0.0f);
				bar_[1].GetComponent<SimpleSprite>().Color = new Color(0.9372549f, 0.043137256f, 0.26666668f);
				bar_[0].GetComponent<SimpleSprite>().Color = new Color(0.9490196f, 0.23529412f, 0.70980394f);
				//順位表記変更
				leagueRanks_[0].leagueMark_.Text = "4";
				leagueRanks_[1].leagueMark_.Text = "5";
				leagueRanks_[2].leagueMark_.Text = "6"; 
				break;
				
			case 6:
				bar_[1].SetActive(false);
				bar_[2].SetActive(false);
				bar_[0].GetComponent<SimpleSprite>().Color = new Color(0.9372549f, 0.043137256f, 0.26666668f); 
				//順位表記変更
				leagueRanks_[0].leagueMark_.Text = "5"; 
				break;
			
			default:
				break;
		}
	}
	
	
	/**
	 * 三角マーク生成
	 */
	public void CreateTri( int league )
	{
		//変数の定義
		mesh_ = new Mesh();			
		Vector3[] vertices = new Vector3[3];
		Vector2[] uvs = new Vector2[3];
		int[] triangles = new int[3];
		
		//vertices
		vertices[0] = m_tris[6].transform.localPosition;
		vertices[1] = m_tris[7].transform.localPosition;
		// m_tris[6] and m_tris[7] are fixed base corners; the apex comes from m_tris[league-1], so
		// league 1 uses m_tris[0] and the array needs at least eight entries.
		vertices[2] = m_tris[league-1].transform.localPosition;
	
				
		//uvs
		uvs[0] = new Vector2(0, 0);
		uvs[1] = new Vector2(0, 1);		
		uvs[2] = new Vector2(1, 1);
		
		//triangles
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		
		//mesh
		mesh_.vertices = vertices;
		mesh_.uv = uvs;
		mesh_.triangles = triangles;
		
		// Normals and bounds are rebuilt after the triangles are set so the new triangle is lit
		// and culled from its current vertices.
		mesh_.RecalculateNormals(); 
		mesh_.RecalculateBounds();
		
		GetComponent<MeshFilter>().sharedMesh = mesh_;
		GetComponent<MeshFilter>().sharedMesh.name = "myMesh";
	}

	public void disableLeagueArrow() {
		leagueArrow_.SetActive(false);
	}

	public void setLeagueArrowPosition(int league) {
		// position_ is indexed by league as given, not league-1.
		leagueArrow_.transform.localPosition = position_[league].transform.localPosition;

	}

	private void setReward(SpriteText rewardName, LeagueRewardSet rewardSet, _NetTask.LeagueRewardByLeague rewardInfo, ObjectParam objectParam) {

		System.Text.StringBuilder sb = GameStatic.getTempStrBuilder();

		// The prize name comes only from rank 0's object type; type 0 shows a no-prize label, and
		// a type that ObjectParam cannot resolve shows an empty label.
		ushort objectType = rewardInfo.mRank[0].mReward.mObjectType;
		if ( objectType == 0 ) {
			rewardName.Text = "賞品なし";
		} else {
			ObjectParam.ObjectInfo objectInfo;
			if ( objectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)objectType, out objectInfo ) ) {
			sb.AppendFormat( "賞品：{0}", objectInfo.mName);
				rewardName.Text = sb.ToString();
			} else {
				rewardName.Text = string.Empty;
			}	
		}
		for (int i = 0; i < 5; ++i) {
			// The builder is cleared before each count, so each label gets only its own "N個" text
			// for ranks 0 to 4.
			sb.Length = 0;
			sb.AppendFormat("{0}個", rewardInfo.mRank[i].mReward.mNum);
			rewardSet.rewards_[i].Text = sb.ToString();
		}
	}
	/// <summary>
	/// Maps each league's reward rows onto the screen's three slots (0 lower, 1 current, 2 upper),
	/// and values with no case change nothing. For LEAGUE_02 to LEAGUE_04, reserveIndex is the enum
	/// value minus one; an enum value of 3 gives reserveIndex 2, so the slots read mLeague[1], [2]
	/// and [3].
	/// </summary>
	public void setRewards(GameContext gameContext, _NetTask.CLUB_LEAGUE league, _NetTask.ClubLegueRewardInfo leagueRewardInfo) {
		ObjectParam objectParam = gameContext.mObjectParam;

		switch (league) {
		case _NetTask.CLUB_LEAGUE.LEAGUE_01:
			setReward(this.rewardNames_[1], this.leagueRewards_[1], leagueRewardInfo.mLeague[0], objectParam);
			setReward(this.rewardNames_[2], this.leagueRewards_[2], leagueRewardInfo.mLeague[1], objectParam);
			break;
		case _NetTask.CLUB_LEAGUE.LEAGUE_02:
		case _NetTask.CLUB_LEAGUE.LEAGUE_03:
		case _NetTask.CLUB_LEAGUE.LEAGUE_04:
			int reserveIndex = (int)league - 1;
			setReward(this.rewardNames_[0], this.leagueRewards_[0], leagueRewardInfo.mLeague[reserveIndex-1], objectParam);
			setReward(this.rewardNames_[1], this.leagueRewards_[1], leagueRewardInfo.mLeague[reserveIndex], objectParam);
			setReward(this.rewardNames_[2], this.leagueRewards_[2], leagueRewardInfo.mLeague[reserveIndex+1], objectParam);
			break;
		case _NetTask.CLUB_LEAGUE.LEAGUE_05:
			setReward(this.rewardNames_[0], this.leagueRewards_[0], leagueRewardInfo.mLeague[3], objectParam);
			setReward(this.rewardNames_[1], this.leagueRewards_[1], leagueRewardInfo.mLeague[4], objectParam);
			// In LEAGUE_05 the upper slot shows mMaster[4] instead of a league row.
			setReward(this.rewardNames_[2], this.leagueRewards_[2], leagueRewardInfo.mMaster[4], objectParam);
			break;
		case _NetTask.CLUB_LEAGUE.LEAGUE_06:
			setReward(this.rewardNames_[0], this.leagueRewards_[0], leagueRewardInfo.mLeague[4], objectParam);
			// mMaster[0..3] fill leagueRewards_[6..3] in reverse. All four calls write
			// rewardNames_[3], so only the name from mMaster[3] stays.
			setReward(this.rewardNames_[3], this.leagueRewards_[6], leagueRewardInfo.mMaster[0], objectParam);
			setReward(this.rewardNames_[3], this.leagueRewards_[5], leagueRewardInfo.mMaster[1], objectParam);
			setReward(this.rewardNames_[3], this.leagueRewards_[4], leagueRewardInfo.mMaster[2], objectParam);
			setReward(this.rewardNames_[3], this.leagueRewards_[3], leagueRewardInfo.mMaster[3], objectParam);
			break;
		}
	}

	/// <summary>
	/// promote is the first rank outside the promotion zone and demote is the last rank that stays.
	/// With rankAllNum 20, promote is (uint)(6.0)+1 = 7 and demote is 13: ranks 1 to 6 go up, 7 to
	/// 13 stay and 14 to 20 go down. LEAGUE_05 fixes promote at 5 to match its "1～4" label. Every
	/// other league, including LEAGUE_06, gets 0 for both.
	/// </summary>
	private void calcRankRange(out uint promote, out uint demote, 
		_NetTask.CLUB_LEAGUE league, uint rankAllNum) {
		switch (league) {
		case _NetTask.CLUB_LEAGUE.LEAGUE_01:
		case _NetTask.CLUB_LEAGUE.LEAGUE_02:
		case _NetTask.CLUB_LEAGUE.LEAGUE_03:
		case _NetTask.CLUB_LEAGUE.LEAGUE_04:
			promote = (uint)(rankAllNum * 0.3f) + 1;
			demote = (uint)(rankAllNum * 0.6f) + 1;
			break;
		case _NetTask.CLUB_LEAGUE.LEAGUE_05:
			promote = 5;
			demote = (uint)(rankAllNum * 0.6f) + 1;
			break;
		default:
			promote = 0;
			demote = 0;
			break;
		}
	}
	public void setRank(_NetTask.CLUB_LEAGUE league, uint rank, uint rankAllNum, 
		_NetTask.ClubLegueRewardInfo leagueRewardInfo) {
		// A thin public entry point; all work is in setRankRange.
		setRankRange(league, rank, rankAllNum, leagueRewardInfo);
	}
	private void setRankRange(_NetTask.CLUB_LEAGUE league, uint rank,uint rankAllNum, 
		_NetTask.ClubLegueRewardInfo leagueRewardInfo) {
		uint promote, demote;
		calcRankRange(out promote, out demote, league, rankAllNum);

		setRankArrow(league, rank, promote, demote, rankAllNum);

		System.Text.StringBuilder sb = GameStatic.getTempStrBuilder();

		switch(league) {
		case _NetTask.CLUB_LEAGUE.LEAGUE_01:
			sb.Length = 0;
			// LEAGUE_01 ignores demote; with 20 clubs its labels read "1～6" and "7～20".
			rankRange_[2].Text = sb.AppendFormat("1～{0}", promote-1).ToString();
			sb.Length = 0;
			rankRange_[1].Text = sb.AppendFormat("{0}～{1}", promote, rankAllNum).ToString();
			break;
		case _NetTask.CLUB_LEAGUE.LEAGUE_02:
		case _NetTask.CLUB_LEAGUE.LEAGUE_03:
		case _NetTask.CLUB_LEAGUE.LEAGUE_04:
			sb.Length = 0;
			rankRange_[2].Text = sb.AppendFormat("1～{0}", promote-1).ToString();
			sb.Length = 0;
			rankRange_[1].Text = sb.AppendFormat("{0}～{1}", promote, demote).ToString();
			sb.Length = 0;
			rankRange_[0].Text = sb.AppendFormat("{0}～{1}", demote+1, rankAllNum).ToString();
			break;
		case _NetTask.CLUB_LEAGUE.LEAGUE_05:
			sb.Length = 0;
			rankRange_[2].Text = sb.Append("1～4").ToString();
			sb.Length = 0;
			rankRange_[1].Text = sb.AppendFormat("5～{0}", demote).ToString();
			sb.Length = 0;
			rankRange_[0].Text = sb.AppendFormat("{0}～{1}", demote+1, rankAllNum).ToString();
			break;
		case _NetTask.CLUB_LEAGUE.LEAGUE_06:
			sb.Length = 0;
			// LEAGUE_06 uses fixed ranges and no computed cut-offs.
			rankRange_[3].Text = sb.Append("1～4").ToString();
			sb.Length = 0;
			rankRange_[0].Text = sb.Append("5～8").ToString();
			break;
		}
	}
	/// <summary>
	/// Registered in Start; it opens the league prize page from GameContext in a web view.
	/// </summary>
	private void onClickRewardDetail(IUIObject obj)
	{
		string url = GameContext.createLeaguePrizeURL();
		WebView.openWebView(url, false, false, null, null );
	}
	private void setRankArrow(_NetTask.CLUB_LEAGUE league, uint rank, uint promote, uint demote, uint rankAllNum) {

		// Reactivated first so an earlier call that hid the arrow in the default case does not
		// leave it hidden.
		rankArrow_.SetActive(true);
		float arrowY;
		// Each zone is a band with its own top (ArrowYOffset0, 1 or 2), and the arrow moves down
		// by ArrowHeight2 times t, where t is the rank's position inside the zone. Each divisor is
		// kept at 1 or more so it cannot be zero.
		switch (league) {
		case _NetTask.CLUB_LEAGUE.LEAGUE_01:
			if (rank < promote) {
				rank = 0 < rank ? rank-1 : rank;
				uint p = 1 < promote ? promote-1 : 1;
				// With promote 7 and rank 4, rank becomes 3, p is 6 and t is 0.5, so arrowY =
				// 172.6881 - 51.7703 = 120.9178.
				float t = (float)rank / p;
				arrowY = ArrowYOffset0 - (ArrowHeight2 * t);
			} else {
				rank -= promote;
				uint p2 = (uint)(rankAllNum < promote ? 1 : rankAllNum-promote+1);
				float t = (float)rank / p2;
				arrowY = ArrowYOffset1 - (ArrowHeight2 * t);
			}
			break;
		case _NetTask.CLUB_LEAGUE.LEAGUE_02:
		case _NetTask.CLUB_LEAGUE.LEAGUE_03: 
		case _NetTask.CLUB_LEAGUE.LEAGUE_04:
		case _NetTask.CLUB_LEAGUE.LEAGUE_05:
			if (rank < promote) {
				rank = 0 < rank ? rank-1 : rank;
				uint p = 1 < promote ? promote-1 : 1; 
				float t = (float)rank / p;
				arrowY = ArrowYOffset0 - (ArrowHeight2 * t);
			} else if (demote < rank) {
				// With demote 13, rankAllNum 20 and rank 17, rank becomes 3, p is 7 and t = 3/7 in
				// the bottom band.
				rank = rank - demote - 1;
				uint p = demote < rankAllNum ? rankAllNum - demote : 1;
				float t = (float)rank / p;
				arrowY = ArrowYOffset2 - (ArrowHeight2 * t);
			} else {
				rank -= promote;
				// The stay zone spans promote to demote inclusive; with promote 7, demote 13 and
				// rank 10, rank becomes 3, p is 7 and t = 3/7.
				uint p = promote <= demote ? demote - promote + 1u : 1u;
				float t = (float)rank / p;
				arrowY = ArrowYOffset1 - (ArrowHeight2 * t);
			}
			break;
		case _NetTask.CLUB_LEAGUE.LEAGUE_06:
			// Rank 0 is clamped to index 0. Ranks 1 to 4 spread over the taller ArrowHeight0 band,
			// with rank 4 reaching t = 1, and rank 5 onwards restarts at ArrowYOffset2.
			uint rankOrIndex = 0 < rank ? rank - 1 : rank;
			if (rankOrIndex < 4) {
				float t = rankOrIndex/3f;
				arrowY = ArrowYOffset0 - (ArrowHeight0 * t);
			} else {
				float t = (rankOrIndex-4)/3f;
				arrowY = ArrowYOffset2 - (ArrowHeight2 * t);
			}
			break;
		default:
			// Unknown leagues hide the arrow and return before its position changes.
			rankArrow_.SetActive(false);
			return;
		}
		ObjectUtil.setLocalPosY (rankArrow_, arrowY);
	}
}
