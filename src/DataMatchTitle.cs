/*
 * Fills a results-screen title panel with the player's and a rival's names, icons and horse
 * details, plus the EP and prize for each outcome. It then starts an intro animation chosen by
 * type_. Start reads the race init packet, the native race result and the current race info from
 * GameContext, and matches rows by index to find the rival (mTargetUserID) and the player's icon.
 * Depending on type_, it spawns owner class badges through createOwnerRank or outcome effects
 * through setUserEffect, then plays the matching clip.
 */
using UnityEngine;
using System;
using System.Linq;
using _NetTask;

/// <summary>
/// Results画面：タイトル/EP,賞金表示部分
/// </summary>
public class DataMatchTitle : MonoBehaviour {

    /// <summary>
    /// Start and OwnerClassPromote show the title with class badges, while PerfectWin, Win and Lose
    /// show the result effects instead.
    /// </summary>
    public enum Type : int {
        Start = 0,
        PerfectWin = 1,
        Win = 2,
        Lose = 3,
        OwnerClassPromote = 4,
    }

    public SpriteText ownerName_;
    public SpriteText ownerNickName_;
    public SimpleSprite ownerIcon_;
    public SpriteText ownerHorseName_;
    public SpriteText ownerHorseSexType_;
    public SpriteText ownerHorseLegType_;
    public SpriteText ownerHorsePower_;

    public SpriteText rivalName_;
    public SpriteText rivalNickName_;
    public SimpleSprite rivalIcon_;
    public SpriteText rivalHorseName_;
    public SpriteText rivalHorseSexType_;
    public SpriteText rivalHorseLegType_;
    public SpriteText rivalHorsePower_;

    public SpriteText perfectWinEP_;
    public SpriteText perfectWinPrize_;
    public SpriteText winEP_;
    public SpriteText winPrize_;
    public SpriteText loseEP_;
    public SpriteText losePrize_;

    /// <summary>
    /// Read in Start and in setUserEffect, which Start calls, to pick the badge or effect path and
    /// the animation clip, so it must be set before Start runs.
    /// </summary>
    public DataMatchTitle.Type type_ = Type.Start;
    /// <summary>
    /// Read only by setRivalEffect, which places the rival's outcome effect under resultRight_.
    /// </summary>
    public DataMatchTitle.Type rivalType_ = Type.Start;

	/// <summary>
	/// Clip names passed to the Animation component on this object, so each must exist there for
	/// Play to start it.
	/// </summary>
	private const string ownerRankMatchTitleInAnimName = "OwnerRankMatchTitleIn";
	private const string datamatchTitleInAnimName = "DatamatchTitleIn";
	private const string datamatchTitleResultInAnimName = "DatamatchTitleResultIn";

    public GameObject resultLeft_;
    public GameObject resultRight_;
    public GameObject perfectWinEffectPrefab_;
    public GameObject winEffectPrefab_;
    public GameObject loseEffectPrefab_;
	public GameObject fireworksPrefab_;
    
    /// <summary>
    /// Indexed directly by the class value from DOCMParam.getOwnerClass, so it needs one prefab per
    /// possible class, in class order.
    /// </summary>
    public GameObject[] ownerRankPrefabs_;
    /// <summary>
    /// The two badge positions mirror each other on x, left for the player and right for the rival,
    /// and both are shrunk to 70% by OwnerClassScale.
    /// </summary>
    public static readonly Vector3 OwnerClassLeftPos = new Vector3(-388.5042f, 69, -0.6f);
    public static readonly Vector3 OwnerClassRightPos = new Vector3(388.5042f, 69, -0.6f);
    public static readonly Vector3 OwnerClassScale = new Vector3(0.7f, 0.7f, 1.0f);

    /// <summary>
    /// setUserEffect plays these to animate panels out, and which ones play depends on the outcome.
    /// </summary>
    public Animation outPerfectWin_;
    public Animation outWin_;
    public Animation outLose_;

    /// <summary>
    /// Main
    /// </summary>
    void Start() {
        GameContext gc = GameContext.instance;
        DOCMINIT_CS_RESULT result = PluginImport.instance.GetRaceInitOut();
        FetchRaceInitDataRepPacket raceInitData = gc.m_raceInitData;
        RaceInformation raceInfoData = gc.mCurrRaceInfomation;

        RaceUserData rivalUserdata = null;
        DOCMINIT_CS_RESULT.Entry.Horse rivalHorse = null;
        Texture2D ownerTexture = null;
        Texture2D rivalTexture = null;

        //オーナー情報の取得
        for ( int i = 0; i < raceInitData.mRaceUserData.Length; ++i ) {
            RaceUserData ownerBase = raceInitData.mRaceUserData [ i ];
            DOCMINIT_CS_RESULT.Entry resultEntry = result.entries [ i ];

            if ( ownerBase.mUserID == raceInitData.mTargetUserID ) {
                rivalUserdata = ownerBase;
                rivalTexture = RaceBeforeSetting.instance.m_icons [ i ];
            }
            if ( resultEntry.owner.ownerID == raceInitData.mTargetUserID ) {
                rivalHorse = resultEntry.horse;
            }
            if ( ownerBase.mUserID == gc.mUserData.mUserID ) {
                ownerTexture = RaceBeforeSetting.instance.m_icons [ i ];
            }
        }

        //オーナー/馬情報の設定
        ownerName_.Text = gc.mUserData.mUserName;
        ownerNickName_.text = DOCMStringUtil.getOwnerNickName(gc.mUserData.mPlayData.mNickName);
        HorseData ownerHorse = gc.mCurrHorseData;
        ownerHorseName_.Text = ownerHorse.mName;
        ownerHorseSexType_.Text = DOCMStringUtil.getSexTypeStr((DOCMParam.SEX_TYPE)ownerHorse.mSexType);
        ownerHorseSexType_.Color = DOCMStringUtil.getSexTypeStrColor((DOCMParam.SEX_TYPE)ownerHorse.mSexType);
        ownerHorseLegType_.Text = DOCMStringUtil.getLegTypeShortStr((DOCMParam.LEG_TYPE)ownerHorse.mLegType);
        ownerHorseLegType_.Color = DOCMStringUtil.getLegTypeStrColor((DOCMParam.LEG_TYPE)ownerHorse.mLegType);
        
        //馬価値
        string powerType = DOCMParam.getHorseLevelGlyph(ownerHorse);
        GameObject eff = null;
        if (powerType.Contains("pow")) {
            string path = "Rarity/"+powerType;
            eff = Instantiate(Resources.Load(path)) as GameObject;
            eff.transform.parent = ownerHorsePower_.transform.parent;
            eff.transform.localPosition = new Vector3(34, -35, -2); //-2は最背面
            eff.transform.localScale = new Vector3(1.4f, 1.25f, 1);
            ownerHorsePower_.Text = string.Empty;
        } else {
            ownerHorsePower_.Text = DOCMParam.getHorseLevelGlyph(ownerHorse);
        }

        ObjectUtil.setTextureToSprite(ownerIcon_, ownerTexture);

        //ライバル情報の設定
        if ( rivalUserdata != null ) {
            rivalName_.Text = rivalUserdata.mUserName;
            rivalNickName_.text = DOCMStringUtil.getOwnerNickName(rivalUserdata.mNickName);
            ObjectUtil.setTextureToSprite(rivalIcon_, rivalTexture);
        }
        if ( rivalHorse != null ) {
            rivalHorseName_.Text = rivalHorse.name_s;
            rivalHorseSexType_.Text = DOCMStringUtil.getSexTypeStr((DOCMParam.SEX_TYPE)rivalHorse.sexType);
            rivalHorseSexType_.Color = DOCMStringUtil.getSexTypeStrColor((DOCMParam.SEX_TYPE)rivalHorse.sexType);
            rivalHorseLegType_.Text = DOCMStringUtil.getLegTypeShortStr((DOCMParam.LEG_TYPE)rivalHorse.legType);
            rivalHorseLegType_.Color = DOCMStringUtil.getLegTypeStrColor((DOCMParam.LEG_TYPE)rivalHorse.legType);
            powerType = string.Empty;
            // The third argument is 1 when bit value 4 of padding[0] is set and 0 otherwise; e.g.
            // padding[0] = 6 gives 6 & 4 = 4, so 1. The glyph then follows the same prefab-or-text
            // rule as the owner's, with the prefab at z -0.1.
            powerType = DOCMParam.getHorseLevelGlyph(DOCMParam.GetHorsePower(rivalHorse), (int)rivalHorse.impSum, (4 & rivalHorse.padding[0]) == 4 ? Convert.ToByte(1) : Convert.ToByte(0));
            eff =null;
            if (powerType.Contains("pow")) {
                string path = "Rarity/"+powerType;
                eff = Instantiate(Resources.Load(path)) as GameObject;
                eff.transform.parent = rivalHorsePower_.transform.parent;
                eff.transform.localPosition = new Vector3(34, -35, -0.1f);
                eff.transform.localScale = new Vector3(1.4f, 1.25f, 1);
                rivalHorsePower_.Text = string.Empty;
            } else {
                rivalHorsePower_.Text = DOCMParam.getHorseLevelGlyph(DOCMParam.GetHorsePower(rivalHorse), (int)rivalHorse.impSum, (4 & rivalHorse.padding[0]) == 4 ? Convert.ToByte(1) : Convert.ToByte(0));
            }
        }
        
        //EP情報の設定
        perfectWinEP_.Text = DOCMStringUtil.getEPString(raceInfoData.mEP1st);
        perfectWinPrize_.Text = DOCMStringUtil.getEarningStr(raceInfoData.mPrize1st, true,  DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_LEFT);
        winEP_.Text = DOCMStringUtil.getEPString(raceInfoData.mRivalWinEP);
        winPrize_.Text = DOCMStringUtil.getEarningStr(raceInfoData.mRivalWinPrize, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_LEFT);
        loseEP_.Text = DOCMStringUtil.getEPString(raceInfoData.mRivalLoseEP);
        losePrize_.Text = DOCMStringUtil.getEarningStr(raceInfoData.mRivalLosePrize, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_LEFT);

		// OwnerClassPromote and Start both spawn badges but play different intros, while
		// PerfectWin, Win and Lose skip the badges and spawn outcome effects instead.
		if ( type_== Type.OwnerClassPromote ) {

			this.createOwnerRank (gc.mUserData, rivalUserdata);
			GetComponent<Animation>().Play(ownerRankMatchTitleInAnimName);
		} else {

			if (type_ == Type.Start) {
				this.createOwnerRank (gc.mUserData, rivalUserdata);
				GetComponent<Animation> ().Play (datamatchTitleInAnimName);
			} else {
				setUserEffect ();
				GetComponent<Animation> ().Play (datamatchTitleResultInAnimName);
			}
		}
    }

    /// <summary>
    /// オーナーランクの作成
    /// </summary>
    private void createOwnerRank(UserData userData, RaceUserData rivalData){
        // An owner class outside the bounds of ownerRankPrefabs_ throws IndexOutOfRangeException
        // here. The rival badge is skipped when no rival row matched.
        int left = DOCMParam.getOwnerClass(userData.mPlayData);
        GameObject lefteff =  UnityEngine.Object.Instantiate( ownerRankPrefabs_[left] ) as GameObject;
        lefteff.transform.parent = this.transform;
        lefteff.transform.localPosition = OwnerClassLeftPos;
        lefteff.transform.localScale    = OwnerClassScale;

        if(rivalData != null){
            int right = DOCMParam.getOwnerClass(rivalData);
            GameObject righteff =  UnityEngine.Object.Instantiate( ownerRankPrefabs_[right] ) as GameObject;
            righteff.transform.parent = this.transform;
            righteff.transform.localPosition = OwnerClassRightPos;
            righteff.transform.localScale    = OwnerClassScale;
        }
    }

    /// <summary>
    /// ユーザーエフェクトを設定
    /// </summary>
    private void setUserEffect() {
        // PerfectWin spawns its effect plus fireworks and plays all three out animations, using a
        // named clip on outPerfectWin_. Win and Lose each spawn one effect and play the default
        // clips of the other two outcomes' animations.
        GameObject eff = null;
        GameObject horseEff = null;
        switch (type_) {
            case Type.PerfectWin :
                eff = UnityEngine.Object.Instantiate(perfectWinEffectPrefab_) as GameObject;
				horseEff = UnityEngine.Object.Instantiate (fireworksPrefab_) as GameObject;
                outWin_.Play();
                outLose_.Play();
                outPerfectWin_.Play("DataMatchResultOutPerfectWin");
                break;

            case Type.Win :
                eff = Instantiate(winEffectPrefab_) as GameObject;
                outPerfectWin_.Play();
                outLose_.Play();
                break;

            case Type.Lose :
                eff = Instantiate(loseEffectPrefab_) as GameObject;
                outWin_.Play();
                outPerfectWin_.Play();
                break;

            default:
                return;
        }

		// The default case returns before this point, so eff is always set here. Only PerfectWin
		// sets horseEff.
		eff.transform.parent = this.transform;
		if (horseEff != null) {
			horseEff.transform.parent = this.transform;
		}
    }

    /// <summary>
    /// ライバルのエフェクトを設定
    /// </summary>
    private void setRivalEffect() {
		// Like setUserEffect but driven by rivalType_: it spawns one effect, plays no animations,
		// and places the effect at the origin of resultRight_.
		GameObject eff = null;
		switch ( rivalType_ )
		{
		case Type.PerfectWin:
			eff = Instantiate(perfectWinEffectPrefab_) as GameObject;
			break;
		case Type.Win:
			eff = Instantiate(winEffectPrefab_) as GameObject;
			break;
		case Type.Lose:
			eff = Instantiate(loseEffectPrefab_) as GameObject;
			break;
		default:
			return;
		}
		
		eff.transform.parent = resultRight_.transform;
		eff.transform.localPosition = Vector3.zero;
    }
}
