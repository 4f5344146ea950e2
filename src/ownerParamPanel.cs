/*
 * Fills the owner half of the warm-up panel: nickname, name, level, comment, icon, rank badge and
 * a win-record block switchable between four modes. initRecordInfo runs once to hook the switch
 * button and choose the starting mode from the current race difficulty. setUp stores the user data
 * and renders the current mode, so a later button press re-renders from that stored data.
 * playerColorType_ must be assigned before setUp, and Update drives the nickname animation each
 * frame. setUpRivalHorse overwrites the texts with fixed placeholders and puts in a fixed rank
 * badge.
 */
using UnityEngine;
using System;


[Serializable()]
public class ownerParamPanel
{
	public Texture2D ownerIconNoPhoto_ = null;	// 顔画像が無かった時に表示するデフォルト画像

	public nicknamePanel nickName;
	public SpriteText nameScrpt;
	public SpriteText levelScrpt;
	public SpriteText commentScrpt;
	
	//-----
	// 実績表示切り替えボタン類
	//-----
	public UIButton changeRecordInfo_;	// 実績情報切り替えボタン
	public SpriteText titleRecordInfo_;	// 実績情報のタイトル
	public SpriteText winScript;			// 操作する馬を記録する馬を兼ねてるオーナーの戦績
	public SpriteText winG1Script;		// G1成績
	public SpriteText winG2Script;		// G2成績
	public SpriteText winG3Script;		// G3成績
	public SpriteText openRank_;			// オープン入りした回数(通算)
	public SpriteText openGrow_;			// オープン入りした回数(今期)

	//-----
	// アイコン・ランク章
	//-----
	public SimpleSprite ownerIcon_;		// アイコン
	public GameObject ownerRankPos;		// ランク章の表示位置情報
	private GameObject ownerRank_;		// ランク章
	public GameObject[] ownerRankPrefabs_; // ランク章プレハブ

	/// <summary>
	/// Current record mode, 0..3 matching the RecordInfo constants; the switch button cycles it.
	/// </summary>
	public int recordInfo_;	// 実績情報切り替え系のカウンタ

	/// <summary>
	/// Kept from setUp so a mode switch can re-render without new data.
	/// </summary>
	private _NetTask.RaceUserData userData_; // RaceUserData
	
	//-----
	// オーナー・絶対カラー
	//-----
	public DOCMStringUtil.PLAYER_USER_TYPE_COLOR playerColorType_;

	// RecordInfo定数
	private const int RecordInfo_Easy		= 0;
	private const int RecordInfo_Normal	= 1;
	private const int RecordInfo_Hard		= 2;
	private const int RecordInfo_Online	= 3;
		
	public void setUp( DOCMINIT_CS_RESULT.Entry.Owner _owner, _NetTask.RaceUserData _RaceUserData, Texture2D iconTexture )
	{
		GameContext _instance = GameContext.instance;
		userData_ = _RaceUserData; // とりあえず保存しとく
		
		//-----
		// オーナー名の表示
		//-----
		nickName.text = DOCMStringUtil.getOwnerNickName( _RaceUserData.mNickName );

		//GA計測用
        int nickIndex = ObjectUtil.getNickNameType( _RaceUserData.mNickName[0], true );
        ObjectParam.ObjectInfo nickObj;
        nickName.mRarityprefix = _instance.mObjectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)nickIndex, out nickObj ) ? nickObj.mRarity : 0;
        
        // 渾名と接頭語あったらレア度算出してあげる必要がある(GA計測用)
        int afixIndex = ObjectUtil.getNickNameType( _RaceUserData.mNickName[1], false );
        ObjectParam.ObjectInfo afixObj;
        nickName.mRaritysafix = _instance.mObjectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)afixIndex, out afixObj ) ? afixObj.mRarity : 0;
        
		// Runs after the text and both rarities are set, since restart measures the text and picks
		// the animation level from them.
		nickName.restart();
		
		nameScrpt.Text = _RaceUserData.mUserName;
		
		uint ownerLevel;
		float RateNext;
		// Only the level derived from the owner EXP is displayed.
		DOCMStringUtil.getOwnerRankExpString( _RaceUserData.mOwnerEXP, out ownerLevel, out RateNext );
		levelScrpt.Text = ownerLevel.ToString( );
				
		commentScrpt.Text = _RaceUserData.mUserComment;
		
		//-----
		// 実績情報
		//-----
		setRecordInfo( recordInfo_ );
		
		// アイコン画像
		if( iconTexture ) { // 顔画像が取得できた
			// Unity's bool test treats a missing texture as false, so the default no-photo image
			// is used then.
			ObjectUtil.setTextureToSprite( ownerIcon_, iconTexture );
		}else { // 顔画像が取得できなかったのでデフォルト表示
			ObjectUtil.setTextureToSprite( ownerIcon_, ownerIconNoPhoto_ );
		}
		
		// ランク章
		ObjectUtil.destroyGameObject( ref ownerRank_ );
		// Ghost CPU owners get no badge; others get the prefab indexed by getOwnerClass, which
		// must fall within ownerRankPrefabs_.
		if( playerColorType_ != DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU ) {
			int rankClass = DOCMParam.getOwnerClass( _RaceUserData );
			ownerRank_ = UnityEngine.Object.Instantiate( ownerRankPrefabs_[rankClass] ) as UnityEngine.GameObject;
			ownerRank_.transform.parent = ownerRankPos.transform;
			ownerRank_.transform.localPosition = UnityEngine.Vector3.zero;
			ownerRank_.transform.localScale = UnityEngine.Vector3.one;
		}
	}
	
	private void onClickChangeRecordInfo( IUIObject obj ) // 実績情報切り替えボタン押下時のコールバック処理
	{
		// Cycles 0→1→2→3→0.
		recordInfo_++;
		if( RecordInfo_Online < recordInfo_ ) { recordInfo_ = RecordInfo_Easy; }
		setRecordInfo( recordInfo_ );
	}
		
	/// <summary>
	/// Modes 0 to 2 show a title, the overall run/win total and three per-grade win counts for that
	/// difficulty; mode 3 hides the title and total and shows the open-class ranked and growth
	/// records instead.
	/// </summary>
	protected void setRecordInfo( int mode ) // 実績情報を設定
	{
		// デフォルトの表示
		titleRecordInfo_.gameObject.SetActive( true );
		openRank_.transform.parent.gameObject.SetActive( false );
		winScript.gameObject.SetActive( true );
		
		switch( mode ) {
		case RecordInfo_Easy: // simple
			titleRecordInfo_.Text = "シングル戦";
			break;

		case RecordInfo_Normal: // classic
			titleRecordInfo_.Text = "全国交流戦";
			break;

		case RecordInfo_Hard: // premium
			titleRecordInfo_.Text = "全国統一戦";
			break;
		
		default: // other
			titleRecordInfo_.gameObject.SetActive( false );
			openRank_.transform.parent.gameObject.SetActive( true );
			winScript.gameObject.SetActive( false );
			break;
		}

		// ライバルか
		if( playerColorType_ == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL 
		||  playerColorType_ == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL ) 
		{
			// For rivals only visibility changes here; the placeholder texts from setUpRivalHorse
			// stay.
			return;
		}
		
		// 実績を適用
		winScript.Text = getWinRunString( userData_.mRaceRunTotal, userData_.mRaceWinTotal );
		uint winG1 = 0;
		uint winG2 = 0;
		uint winG3 = 0;
		switch( mode ) {
		case RecordInfo_Easy:
			winG1 = userData_.mRaceWinCountEasy[0];
			winG2 = userData_.mRaceWinCountEasy[1];
			winG3 = userData_.mRaceWinCountEasy[2];
			break;
		case RecordInfo_Normal:
			winG1 = userData_.mRaceWinCount[0];
			winG2 = userData_.mRaceWinCount[1];
			winG3 = userData_.mRaceWinCount[2];
			break;
		case RecordInfo_Hard:
			winG1 = userData_.mRaceWinCountHard[0];
			winG2 = userData_.mRaceWinCountHard[1];
			winG3 = userData_.mRaceWinCountHard[2];
			break;
		default:
			// Mode 3, or any other value, sets the open-class records and returns before the grade
			// lines, which keep their earlier text.
			openRank_.Text = getWinRunString( userData_.mRaceRunCountNetRank, userData_.mRaceWinCountNetRank );
			openGrow_.Text = getWinRunString( userData_.mRaceRunCountNetGrow, userData_.mRaceWinCountNetGrow );
			return;
		}
		winG1Script.Text = getWinString( winG1 );
		winG2Script.Text = getWinString( winG2 );
		winG3Script.Text = getWinString( winG3 );
	}
	
	private string getWinRunString( uint run, uint win )
	{
		// Each number is right-aligned in five characters, e.g. run 12 and win 3 give "   12戦
		// 3勝".
		return run.ToString().PadLeft(5) + "戦" + win.ToString().PadLeft(5) + "勝";
	}

	private string getWinString( uint win )
	{
		return win.ToString().PadLeft(5) + "勝";
	}
	
	public void initRecordInfo( ) // 目的：実績情報切り替え系を初期化する
	{
		GameContext _instance = GameContext.instance;
		changeRecordInfo_.soundOnClick = _instance.mAudioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );
		changeRecordInfo_.SetValueChangedDelegate( onClickChangeRecordInfo );
		// The starting mode comes from the current race's difficulty through
		// toLocalRaceDifficulty.
		recordInfo_ = DOCMParam.toLocalRaceDifficulty( (_NetTask.RACE_DIFFICULTY_TYPE)_instance.mCurrRaceInfomation.mHardMode );
	}
	
	public void Update()
	{
		nickName.proc();
	}
	
	/// <summary>
	/// With both rarities zero, restart chooses level 0, so the nickname is shown whole without the
	/// typing effect.
	/// </summary>
	public void setUpRivalHorse()
	{
		//GA計測用
		nickName.text = "ＳＥＧＡからの刺客";
		nickName.mRarityprefix =	0;
		nickName.mRaritysafix =	0;
		nickName.restart();
		
		nameScrpt.Text = "ＳＲＡ";
		
		commentScrpt.Text = "SEGAから送り込まれた刺客の1人。\u3000華麗な騎乗テクニックを武器にプレイヤーの壁となって立ちはだかる。";
		levelScrpt.Text = "？";
		winScript.Text = "\u3000\u3000\u3000\u3000？戦\u3000\u3000\u3000\u3000？勝";
		winG1Script.Text = "\u3000\u3000\u3000\u3000？勝";
		winG2Script.Text = "\u3000\u3000\u3000\u3000？勝";
		winG3Script.Text = "\u3000\u3000\u3000\u3000？勝";
		openRank_.Text = "\u3000\u3000\u3000\u3000？勝";
		openGrow_.Text = "\u3000\u3000\u3000\u3000？勝";
		
		// ランク章
		int ownerClass = 26;//*接待とする
		
		// Prefab index 26 is used for rivals regardless of user data, so ownerRankPrefabs_ needs
		// at least 27 entries.
		if( ownerRank_ != null ) { UnityEngine.Object.Destroy( ownerRank_ );  ownerRank_ = null; }
		ownerRank_ = UnityEngine.Object.Instantiate( ownerRankPrefabs_[ownerClass] ) as UnityEngine.GameObject;
		ownerRank_.transform.parent = ownerRankPos.transform;
		ownerRank_.transform.localPosition = UnityEngine.Vector3.zero;
		ownerRank_.transform.localScale = UnityEngine.Vector3.one;
	}
}
