/*
 * Serialized data holder that fills one horse's name, leg type, career text, ability bars,
 * popularity, level glyph and memento title. Its Update must be called each frame by the owning
 * MonoBehaviour, since this class isn't one. setUp places the name panel 1000 units right of its
 * resting position and the ability panel 1000 units left of its resting position. Update then
 * moves each panel a fifth of the remaining gap per frame, so both slide in. The "you" marker
 * blinks only for the player's own horse, matched by unique ID.
 */
using UnityEngine;
using System;

[Serializable()]
public class horseParamPanel
{
	public UnityEngine.GameObject namePanelObj;
	public UnityEngine.GameObject abilityPanelObj;
	public UnityEngine.GameObject youPanelObj;
	public SpriteText horsePower_;
	public UIProgressBar totalPowerBar;
	public UIProgressBar startBar;
	public UIProgressBar cornerBar;
	public UIProgressBar toppaBar;
	public UIProgressBar seriBar;
	public UIProgressBar nebariBar;
	public UIProgressBar speedBar;
	public SpriteText nameScrpt;
	public SpriteText ashiScrpt;
	public SpriteText seisekiScrpt;
	public UIStateToggleBtn mNumberButton;
	public SpriteText ninkiScrpt;
	
	/// <summary>
	/// True when the shown horse's uniqueID matches the current horse data; only then does the
	/// "you" marker blink.
	/// </summary>
	private bool isMine;
	private float youFlashCount;

	/// <summary>
	/// Current and resting positions for the slide-in; the resting ones are read from the scene
	/// once, on the first setUp.
	/// </summary>
	Vector3	mAbilityPos = Vector3.zero;
	Vector3	mAbilityTgtPos = Vector3.zero;
	Vector3	mPanelPos = Vector3.zero;
	Vector3	mPanelTgtPos = Vector3.zero;
	private bool mInit = true;
	
	public maskPanel mMaskPanel;
	/// <summary>
	/// Name of the last rarity glyph prefab spawned, used to find and destroy its clone on the next
	/// setUp.
	/// </summary>
	private string levelGlyph_clone;
	
	public const string mStrBattle = "戦";
	public const string mStrWin = "勝";
	
	public void setUp( DOCMINIT_CS_RESULT.Entry.Horse _horse, int index )
	{
		GameContext _instance = GameContext.instance;
		_NetTask.RaceUserData	_info = _instance.m_raceInitData.mRaceUserData[index];

		nameScrpt.Text = _horse.name_s;
		ashiScrpt.Text = DOCMStringUtil.getLegTypeShortStr( (DOCMParam.LEG_TYPE)_horse.legType );
		ashiScrpt.Color = DOCMStringUtil.getLegTypeStrColor( (DOCMParam.LEG_TYPE)_horse.legType );
		seisekiScrpt.Text = 
			DOCMStringUtil.getSexTypeStr( (DOCMParam.SEX_TYPE)_horse.sexType ) + "  "
			+ DOCMStringUtil.getFurColorTypeStr( (DOCMParam.FURCOLOR_TYPE)_horse.furColor ) + "  "
			+ _horse.raceCount + mStrBattle + _horse.winCount + mStrWin + DOCMStringUtil.getEarningStr( _horse.earnings, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE );
				
		// InvMaxAbility scales each raw ability into the 0..1 range the bars take.
		startBar.Value = DOCMParam.InvMaxAbility * _horse.start; //スタートダッシュ ( value = 0.0f ~ 1.0f )
		cornerBar.Value = DOCMParam.InvMaxAbility * _horse.corner; //コーナー巧者
		toppaBar.Value = DOCMParam.InvMaxAbility * _horse.box; //ヨーイドン抜け足
		seriBar.Value = DOCMParam.InvMaxAbility * _horse.compe; //セリ合い勝負強さ
		nebariBar.Value = DOCMParam.InvMaxAbility * _horse.tenac; //最後の粘り
		speedBar.Value = DOCMParam.InvMaxAbility * _horse.agility; //機動力
		ulong uid = _instance.mCurrHorseData.mUniqueID;
		if( _horse.uniqueID == uid ) {
			isMine = true;
		} else {
			isMine = false;
		}
		mNumberButton.SetToggleState( _horse.unum );
		// favorite is zero-based, so 0 is shown as "    1人気", the number padded left to width
		// five.
		int ninki = _horse.favorite + 1;
		ninkiScrpt.Text = ( ninki.ToString().PadLeft(5) ) + "人気";
		
		float horsePower = DOCMParam.GetHorsePower( _horse );
		totalPowerBar.Value = DOCMParam.calcHorsePower01( horsePower ); //総合力 (float型, 0 ~ 1.0f)
		
		
		//レベルレアリティ
		//デストロイ
		string	_hierarchy = "/WarmUpPrefab(Clone)/FeedAbilityBarPrefab/" + levelGlyph_clone + "(Clone)";
		// The previous glyph clone is looked up by a scene path built from the stored prefab name;
		// before any glyph was spawned levelGlyph_clone is null and concatenates as empty.
		GameObject _levelGlyph = GameObject.Find( _hierarchy ); 
		if ( _levelGlyph )
		{
			GameObject.Destroy( _levelGlyph );
			_levelGlyph = null;
		}
		//インスタンス
		string _LevelGlyph = DOCMParam.getHorseLevelGlyph( horsePower, (int)_horse.impSum, (_horse.padding[0] & 0x04) == 0x04 ? System.Convert.ToByte(1) : System.Convert.ToByte(0) );
		if (_LevelGlyph.Contains("pow"))
		{
			levelGlyph_clone = _LevelGlyph;
			string _path = "Rarity/" + _LevelGlyph;
			UnityEngine.Object _soundSEObj;
			_soundSEObj = Resources.Load( _path );
			_levelGlyph = UnityEngine.Object.Instantiate(_soundSEObj) as GameObject;
			_levelGlyph.transform.parent = horsePower_.transform.parent;
			_levelGlyph.transform.localPosition = new Vector3( 286, -84, 0.0f);
			_levelGlyph.transform.localScale = new Vector3( 1.5f, 1.4f, 1.0f);
			horsePower_.Text = string.Empty;
		}
		else
		{
			horsePower_.Text = _LevelGlyph;
		}
		
		//記念称号
		int _id = _horse.menkoID;
		string	_strRarity = string.Empty;
		// A nonzero menkoID is offset by 4000 to form the object type looked up in mObjectParam,
		// and one star is appended per rarity point, e.g. rarity 3 gives ★★★.
		if ( _horse.menkoID != 0 )
		{
			_id += 4000;
			ObjectParam.ObjectInfo _menko;
			if( _instance.mObjectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)_id, out _menko ) )
			{ 
				mMaskPanel.maskScript.Text = _menko.mName;
			} 
			for ( int i = _menko.mRarity; i > 0; i-- )
			{
				_strRarity += "★";
			}
			mMaskPanel.setUp(true);
		}
		else
		{
			// Without a title the mask panel is hidden and both of its texts are set to a
			// full-width space.
			mMaskPanel.maskScript.Text = "　";
			_strRarity = "　";
			mMaskPanel.setUp(false);
		}
		mMaskPanel.maskRareScript.Text = _strRarity;

		if (mInit)
		{
			mPanelTgtPos = namePanelObj.transform.position;
			mAbilityTgtPos = abilityPanelObj.transform.position;
			mInit = false;
		}
		// Restarts the slide on every setUp: e.g. a resting x of 0 puts the ability panel at -1000
		// and the name panel at +1000.
		mAbilityPos = mAbilityTgtPos;
		mAbilityPos.x -= 1000.0f;
		
		mPanelPos = mPanelTgtPos;
		mPanelPos.x += 1000.0f;
	}

	public void Update()
	{
		// Closes 20% of the remaining gap per frame, so after n frames 0.8^n of it is left, e.g.
		// 1000 shrinks to about 107 after ten frames.
		mPanelPos += ((mPanelTgtPos - mPanelPos) * 0.2f);
		mAbilityPos += ((mAbilityTgtPos - mAbilityPos) * 0.2f);
		
		namePanelObj.transform.position = mPanelPos;
		abilityPanelObj.transform.position = mAbilityPos;
		
		// youFlashCount cycles through 0..1 s; the marker is off for the first 0.3 s of each cycle
		// and on for the rest, and stays off for other horses.
		youFlashCount += Time.deltaTime;
		if (youFlashCount > 1.0f)
		{
			youFlashCount = 0.0f;
		}
		if (youFlashCount > 0.3f && isMine)
		{
			youPanelObj.SetActive(true);
		}
		else
		{
			youPanelObj.SetActive(false);
		}
		
		mMaskPanel.update();
	}

	//ライバル
	public void setUpRivalHorse( DOCMINIT_CS_RESULT.Entry.Horse _horse )
	{
		// Only the career figures become question-mark placeholders; sex and coat colour are still
		// shown.
		seisekiScrpt.Text = 
			DOCMStringUtil.getSexTypeStr( (DOCMParam.SEX_TYPE)_horse.sexType ) + "  "
			+ DOCMStringUtil.getFurColorTypeStr( (DOCMParam.FURCOLOR_TYPE)_horse.furColor ) + "  "
			+ "？戦？勝　？億？？？万";
	}
}
