/*
 * Fills a warm-up panel for one race entrant and animates it each frame. setPluginImport must run
 * before setPanel, because setPanel reads the race init output through the stored plugin import.
 * setPanel takes an entrant index and reads that index from both the plugin entries and the
 * network race init data. It works out the owner's colour type and hands the horse and owner data
 * to the sub-panels. It then spawns crown, medal and rival effects as children, destroying earlier
 * ones first so repeated calls don't stack them. Update forwards each frame to the owner and horse
 * panels so their slide, blink and nickname animations run, while the close/next/prev flags are
 * only stored here for other code to poll.
 */
using UnityEngine;


public class WarmUpPanelScript : MonoBehaviour
{
	public horseParamPanel mHorseParamPanel;
	public ownerParamPanel mOwnerParamPanel;
	public raceTitlePanel mRaceTitlePanel;
	
	public UnityEngine.GameObject rivalEffectPrefab_;

	/// <summary>
	/// Set by setClose/setNext/setPrev and cleared by resetClose/setNextClear/setPrevClear; nothing
	/// in this class acts on them, callers read them through isClose/isNext/isPrev.
	/// </summary>
	public bool mIsClose;
	public bool mIsNext;
	public bool mIsPrev;

	/// <summary>
	/// Assigned only by setPluginImport; setPanel dereferences it, so that call must come first.
	/// </summary>
	private PluginImport m_plugin_import;
	
	//本日の記録
	public SpriteText mMyRecordScript;
	
	//操作パネル群
	public GameObject panelOperation_;
	
	//メダル
	public GameObject[] mMedalsObj;
	private GameObject mFlashMedalObj;
	
	//王冠
	public GameObject mKingEffectObj;
	private GameObject mKingEffect;

	// ライバル
	private GameObject rivalEffect_; // ライバル用の流れるエフェクト

	/// <summary>
	/// Besides storing the import, this makes the owner panel hook its record-switch button and
	/// pick its starting record mode from the current race difficulty.
	/// </summary>
	public void setPluginImport( PluginImport import )
	{
		m_plugin_import = import;
		mOwnerParamPanel.initRecordInfo( );
	}

	/// <summary>
	/// Releases the rival and medal effects that setPanel spawned.
	/// </summary>
	private void OnDestroy()
	{
		ObjectUtil.destroyGameObject( ref rivalEffect_ );
		ObjectUtil.destroyGameObject( ref mFlashMedalObj );
	}
	
	void Update()
	{
		mOwnerParamPanel.Update();
		mHorseParamPanel.Update();
	}
	
	/// <summary>
	/// id indexes the plugin's entries and the network arrays mRaceUserData and mPlayerType alike,
	/// so all must list entrants in the same order; a null iconTexture makes the owner panel show
	/// its default image.
	/// </summary>
	public void setPanel( int id, Texture2D iconTexture )
	{
		GameContext _instance = GameContext.instance;
		
		DOCMINIT_CS_RESULT.Entry entry = m_plugin_import.GetRaceInitOut().entries[id];
		_NetTask.FetchRaceInitDataRepPacket initData = _instance.m_raceInitData;

		_NetTask.RaceUserData _raceUserData = initData.mRaceUserData[id];
		_NetTask.RACEPLAYER_TYPE _raceplayerType = (_NetTask.RACEPLAYER_TYPE)initData.mPlayerType[id];
		
		//-----
		// オーナー絶対カラーを求める
		//-----
		DOCMParam.USER_TYPE _userType = (DOCMParam.USER_TYPE)entry.horse.userType;
		uint _clubID = _raceUserData.mClubID;
		DOCMStringUtil.PLAYER_USER_TYPE_COLOR _playerColorType = DOCMStringUtil.getPlayerUserTypeColorEnum( _raceplayerType, _userType, _raceUserData.mUserID, _clubID, _instance.getOwnClubIDForNetRace() );	
		// Stored on the owner panel before its setUp, because setUp reads it to skip the rank
		// badge for ghost CPU owners and setRecordInfo reads it to leave rival records untouched.
		mOwnerParamPanel.playerColorType_ = _playerColorType;
		
		//扱いやすいように変形して渡す
		mHorseParamPanel.setUp( entry.horse, id );
		mOwnerParamPanel.setUp( entry.owner, _raceUserData, iconTexture );

		//-----
		// 本日の記録
		//-----
		uint recordTime = _raceUserData.mRecordTime;
		// A record time of zero is shown as dashes; any other value is formatted by
		// RaceUtil.getTimeString.
		if( recordTime == 0 ) {
			mMyRecordScript.Text = "------";
		}else {
			mMyRecordScript.Text = RaceUtil.getTimeString( (int)recordTime );
		}
		
		//NO1オーナー王冠チェック
		uint ownerID = entry.owner.ownerID;
		uint kingownerID = initData.mNationalRecord.mUserID;
			
		// Destroyed before the check so a panel reused for another entrant loses the previous
		// entrant's crown.
		ObjectUtil.destroyGameObject( ref mKingEffect );
		// The crown appears only when this owner's ID equals the user ID held in the national
		// record.
		if (ownerID == kingownerID)
		{
			//インスタンス
			mKingEffect = GameObject.Instantiate( mKingEffectObj ) as GameObject;
			mKingEffect.transform.parent = transform;
		}
		
		//-----
		// メダル
		//-----
		ObjectUtil.destroyGameObject( ref mFlashMedalObj );
		// mMedals holds four counts in this order; only the first nonzero one gets a medal, e.g.
		// counts {0, 2, 5, 0} spawn the second prefab showing "02".
		byte[] _Medals = _raceUserData.mMedals;
		int MedalsInst = _Medals[0];
		int MedalsG1	= _Medals[1];
		int MedalsG2	= _Medals[2];
		int MedalsFever = _Medals[3];
		string _medalAchrive = string.Empty;
		
		if (MedalsInst > 0)
		{
			_medalAchrive = MedalsInst.ToString("00");
			//インスタンス
			mFlashMedalObj = GameObject.Instantiate( mMedalsObj[0] ) as GameObject;
		}
		else if (MedalsG1 > 0)
		{
			_medalAchrive = MedalsG1.ToString("00");
			//インスタンス
			mFlashMedalObj = GameObject.Instantiate( mMedalsObj[1] ) as GameObject;
		}
		else if (MedalsG2 > 0)
		{
			_medalAchrive = MedalsG2.ToString("00");
			//インスタンス
			mFlashMedalObj = GameObject.Instantiate( mMedalsObj[2] ) as GameObject;
		}
		else if (MedalsFever > 0)
		{
			// For user IDs in this fixed list, a fever count below 20 is raised by 256 before
			// display, so a count of 3 shows as "259".
			if (_raceUserData.mUserID == 141423
			 || _raceUserData.mUserID == 167545
			 || _raceUserData.mUserID == 226686
			 || _raceUserData.mUserID == 234035
			 || _raceUserData.mUserID == 335323
			 || _raceUserData.mUserID == 421112
			 || _raceUserData.mUserID == 426592
			 || _raceUserData.mUserID == 438031	)
			{
				if (MedalsFever < 20)
				{
					MedalsFever += 256;
				}
			}
			
			_medalAchrive = MedalsFever.ToString("00");
			//インスタンス
			mFlashMedalObj = GameObject.Instantiate( mMedalsObj[3] ) as GameObject;
		}
		else if (MedalsFever == 0)
		{
			// Reached only when all four counts are zero; the same listed IDs still get the fever
			// medal, showing 256.
			if (_raceUserData.mUserID == 141423
			 || _raceUserData.mUserID == 167545
			 || _raceUserData.mUserID == 226686
			 || _raceUserData.mUserID == 234035
			 || _raceUserData.mUserID == 335323
			 || _raceUserData.mUserID == 421112
			 || _raceUserData.mUserID == 426592
			 || _raceUserData.mUserID == 438031	)
			{
				MedalsFever =	256;
				_medalAchrive = MedalsFever.ToString("00");
				//インスタンス
				mFlashMedalObj = GameObject.Instantiate( mMedalsObj[3] ) as GameObject;
			}
		}
		
		// Unity's bool test on the object is false when no medal was spawned; the count gets the 回
		// suffix only if the medal prefab has a SpriteText child.
		if ( mFlashMedalObj )
		{ 
			mFlashMedalObj.transform.parent = transform;
			SpriteText MedalArchive = mFlashMedalObj.GetComponentInChildren<SpriteText>();
			if ( MedalArchive )
			{
				_medalAchrive = _medalAchrive + "回";
				MedalArchive.Text = _medalAchrive;
			}
		}
			
		// ライバル
		if( _playerColorType == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL 
		||  _playerColorType == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL ) 
		{
			// Rival entrants get their career figures masked on the horse panel and fixed
			// placeholder texts on the owner panel, overwriting what the setUp calls above wrote.
			mHorseParamPanel.setUpRivalHorse( m_plugin_import.GetRaceInitOut().entries[id].horse );
			mOwnerParamPanel.setUpRivalHorse( );
		}
		
		// エフェクト
		ObjectUtil.destroyGameObject( ref rivalEffect_ );
		// The two rival types of the first group play one animation and the user-rival type
		// another; any other colour type leaves rivalEffect_ null after the destroy above.
		switch( _playerColorType ) {
		case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL:
		case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL:
			rivalEffect_ = GameObject.Instantiate( rivalEffectPrefab_ ) as GameObject;
			rivalEffect_.transform.parent = transform;
			rivalEffect_.GetComponent<Animation>().Play("warmUpSRARival");
			break;
		case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL:
			rivalEffect_ = GameObject.Instantiate( rivalEffectPrefab_ ) as GameObject;
			rivalEffect_.transform.parent = transform;
			rivalEffect_.GetComponent<Animation>().Play( "warmUpUserRival" );
			break;
		}
		
		//-----
		// レース情報（レース名・グレードなど）
		//-----
		mRaceTitlePanel.setUp();

		//操作パネル群
		if( _instance.m_is_p2p ) {
			// The operation panels are hidden when m_is_p2p is set and shown otherwise.
			panelOperation_.SetActive( false );
		}else {
			panelOperation_.SetActive( true );
		}
	}

	public void setClose()
	{
		mIsClose = true;
	}
	
	public void resetClose()
	{
		mIsClose = false;
	}

	public bool isClose()
	{
		return mIsClose;
	}
	
	public void setNext()
	{
		mIsNext = true;
	}

	public void setNextClear()
	{
		mIsNext = false;
	}
	
	public bool isNext()
	{
		return mIsNext;
	}

	public void setPrev()
	{
		mIsPrev = true;
	}

	public void setPrevClear()
	{
		mIsPrev = false;
	}
	
	public bool isPrev()
	{
		return mIsPrev;
	}
}
