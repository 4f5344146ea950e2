/*
 * Populates one row of a race list, either a pre-race program row through set or a result row
 * through setResult, from a race entry and its owner's data. Both methods first derive a color
 * category from the player type in GameContext's race init data, the horse's user type, the user
 * ID and two club IDs. That category drives the text colors, which row background survives, and
 * whether the owner rank and point changes are shown. Unused backgrounds and arrows are destroyed
 * while filling, so each row is meant to be filled once.
 */
using UnityEngine;


using _NetTask;


public class RaceProgramListEntry : MonoBehaviour
{
    public SpriteText horseName_;
    public SpriteText legType_;
    public SpriteText sex_;
    public SpriteText horsePower_;
    public UIAutoSprite horseLevel_;
    public SpriteText favorite_;

    // 馬番ウィンドウ改修
    public SpriteText favoriteLabel_;

    public SpriteText forecast_;
    public SpriteText ownerName_;
    public SpriteText club_;
    /// <summary>
    /// Indexed by leg type 0 to 4; set destroys every arrow except the one for the horse's own leg
    /// type, so the array needs at least five elements.
    /// </summary>
    public GameObject[] arrows_;
    public SimpleSprite friendIcon_;
    public SimpleSprite rivalIcon_;
    public SimpleSprite twitterIcon_;
    public SimpleSprite userRivalIcon_;
    public SpriteText ownerRank_;
    public SpriteText chaku_;
    public SpriteText winText_;

    public GameObject root_;
    /// <summary>
    /// Three alternative row backgrounds of which set and setResult keep one: base_white_ tinted
    /// for own, friend and user-type categories, otherwise base_Dblue_ on even rows or base_Lblue_
    /// on odd rows.
    /// </summary>
    public GameObject base_Dblue_;
    public GameObject base_Lblue_;
    public GameObject base_white_;

    public SimpleSprite horseNumber_;
    public SpriteText rank_;
    public SpriteText prize_;
    public SpriteText time_;

    /// <summary>
    /// In setResult this label shows a rank-point or club-point change; it is hidden outside
    /// world-rank and club matches.
    /// </summary>
    public SpriteText compHorseLevel_;

    /// <summary>
    /// setResult stores the row's text color here.
    /// </summary>
    public Color PrizeColor;


    public int ID
    {
        get;
        set;
    }

    public GameObject getRivalIcon()
    {
        return rivalIcon_.gameObject;
    }
    /// <summary>
    /// The field is nulled after the destroy, so getRivalIcon must not be called on this row
    /// afterwards; the user-rival pair below follows the same rule.
    /// </summary>
    public void destroyRivalIcon()
    {
        Destroy(rivalIcon_.gameObject);
        rivalIcon_ = null;
    }

    public GameObject getUserRivalIcon()
    {
        return userRivalIcon_.gameObject;
    }
    public void destroyUserRivalIcon()
    {
        Destroy(userRivalIcon_.gameObject);
        userRivalIcon_ = null;
    }

    /// <summary>
    /// Fills a pre-race program row. index is the row position, used for even or odd background and
    /// for the horse number icon; id indexes mPlayerType in the race init data; ownClubID is
    /// compared with the owner's mClubID when choosing the color category.
    /// </summary>
    public void set(int index, int id, DOCMINIT_CS_RESULT.Entry entry, RaceUserData raceUserData, uint ownClubID)
    {
        GameContext gc = GameContext.instance;

        // 馬の背景色を決定する
        RACEPLAYER_TYPE playerType = (RACEPLAYER_TYPE)gc.m_raceInitData.mPlayerType[id];

        uint ownerClubId = raceUserData.mClubID;
        DOCMStringUtil.PLAYER_USER_TYPE_COLOR colorType = DOCMStringUtil.getPlayerUserTypeColorEnum(playerType, (DOCMParam.USER_TYPE)entry.horse.userType, raceUserData.mUserID, ownerClubId, ownClubID);
        Color typeColor = DOCMStringUtil.getPlayerUserTypeFontColor(colorType);

        // 馬名
        horseName_.Text = entry.horse.name_s;
        horseName_.Color = typeColor;

        // 馬名がでかいと見切れるので小さくします
        if (horseName_.Text.Length > 11)
        {
            float value = (horseName_.Text.Length - 11) * 0.035f;
            horseName_.transform.localScale = new Vector3(0.95f - value, 1f, 1f);
        }

        // 脚質
        legType_.Text = DOCMStringUtil.getLegTypeShortStr((DOCMParam.LEG_TYPE)entry.horse.legType);
        legType_.Color = DOCMStringUtil.getLegTypeStrColor((DOCMParam.LEG_TYPE)entry.horse.legType);

        // 性別
        sex_.Text = DOCMStringUtil.getSexTypeStr((DOCMParam.SEX_TYPE)entry.horse.sexType);
        sex_.Color = typeColor;

        float powRate;
        string powText;
        // GetHorsePower01 returns a rate for the level gauge and a text; a text containing "pow"
        // is treated as a prefab name under Rarity/ instead of being displayed.
        DOCMParam.GetHorsePower01(out powRate, out powText, entry.horse);

		// 星とか
		Transform PressPoint = base.transform.FindChild("position").FindChild("text");
		Transform PressPoint2 = base.transform.FindChild("position").FindChild("pow_text");

		// The rarity prefab is loaded from Resources, parented beside the power label, offset by
		// (1, 4) and scaled down, and the label is blanked; the gauge keeps its prefab width in
		// this branch.
		if (powText.Contains("pow")){
			string string_name = "Rarity/"+powText;
			GameObject g = Instantiate(Resources.Load(string_name)) as GameObject;
			g.transform.parent = horsePower_.transform.parent;
			g.transform.localPosition = horsePower_.transform.localPosition;
			g.transform.localPosition += new Vector3(1f,4f,0f);
			g.transform.localScale = new Vector3(0.85f,0.75f,1);
			horsePower_.Text = "";
		}else{
	        // 馬力
	        float lw = horseLevel_.width * powRate;
	        float lh = horseLevel_.height;
	        horseLevel_.SetSize(lw, lh);
	        horsePower_.Text = powText;
		}

        // 人気順
        favorite_.Text = (entry.horse.favorite + 1).ToString();
        favorite_.Color = typeColor;

        // 馬番ウィンドウ改修
        favoriteLabel_.Color = typeColor;

        // 見通し
        forecast_.Text = "";
        forecast_.Color = typeColor;

        // Appends five expectation marks from entry.expMark, so that array must hold at least five
        // entries.
        for (int i = 0; i < 5; ++i)
        {
            forecast_.Text += DOCMStringUtil.getExpMarkStr((DOCMParam.EXPMARK_TYPE)entry.expMark[i]);
        }

        // 馬主名
        ownerName_.Text = raceUserData.mUserName;
        ownerName_.Color = typeColor;

        // クラブ名
        club_.Text = "";
        club_.Color = typeColor;

        // 矢印消す
        for (int ilegType = 0; ilegType < 5; ++ilegType)
        {
            if (ilegType != entry.horse.legType)
            {
                ObjectUtil.destroyGameObject(ref arrows_[ilegType]);
            }
        }

        // Parity comes from the lowest bit of index: rows 0, 2 and 4 are even.
        bool isEven = ((index & 0x01) == 0);
        // Own and friend rows tint base_white_ with a color that alternates by parity; the five
        // user-type categories always pass true, so their tint is the same on every row; the
        // remaining categories keep the dark or light blue sprite by parity and drop the white
        // one.
        switch (colorType)
        {
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_MINE:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_FRIEND:
                {
                    /* *** 自分は白いやつ *** */

                    // 行の色
                    Color baseColor = DOCMStringUtil.getPlayerUserTypeFontColorBase(colorType, isEven);
                    base_white_.GetComponent<SimpleSprite>().Color = baseColor;

                    // 不要なのを消す
                    ObjectUtil.destroyGameObject(ref base_Dblue_);
                    ObjectUtil.destroyGameObject(ref base_Lblue_);
                }
                break;

            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER:
                {
                    /* *** ライバル(水色) *** */

                    // 行の色(水色系の色が固定で交互に出るのは不自然)
                    Color baseColor = DOCMStringUtil.getPlayerUserTypeFontColorBase(colorType, true);
                    base_white_.GetComponent<SimpleSprite>().Color = baseColor;

                    // 不要なのを消す
                    ObjectUtil.destroyGameObject(ref base_Dblue_);
                    ObjectUtil.destroyGameObject(ref base_Lblue_);
                }
                break;

            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_OTHER:
                {
                    /* *** その他単色 *** */

                    // その他のプレイヤーなので固定
                    // 行の色を選択して、選ばれなかった方のやつを消す
                    if (isEven)
                    {
                        ObjectUtil.destroyGameObject(ref base_Lblue_);
                    }
                    else
                    {
                        ObjectUtil.destroyGameObject(ref base_Dblue_);
                    }
                    ObjectUtil.destroyGameObject(ref base_white_);
                }
                break;
        }

        // Player-owned categories show a short rank name; SRA, ghost CPU, SRA rival and other hide
        // the rank label entirely.
        switch (colorType)
        { 
       	case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_MINE:
           	case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL:
           	case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_FRIEND:
       	case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST:
       	case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL:
       	case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER:
       	case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE:
       	case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER:
            // 馬主ランク
            if (raceUserData.mUserID < 10000)
            {
                ownerRank_.Text = "";
            }
            else
            {
                int ownClass = DOCMParam.getOwnerClass(raceUserData);
                ownerRank_.Text = GameStatic.RankNameSmall[ownClass];
                ownerRank_.Color = Color.white;
            }
            break;

        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_OTHER:
            ownerRank_.gameObject.SetActive(false);
            break;
        }

        // 馬番号
        Texture2D HorseNumberTexture = HorseMove.getHorseNumberIcon(index);
        ObjectUtil.setTextureToSprite(horseNumber_, HorseNumberTexture);
    }

    /// <summary>
    /// Fills a result row. order is this horse's zero-based finishing position and is compared with
    /// myRank to choose plus or minus points; index is the row position and also decides between
    /// time and margin; prevOwnerGrade supplies the point table; isPromote suppresses rank points;
    /// rewardClubPoint is shown in club matches.
    /// </summary>
    public void setResult(int index, int id, byte order, DOCMINIT_CS_RESULT.Entry entry, uint rewardMoney, DOCMCALC_CS_RESULT.Horse result, RaceUserData raceUserData, OwnerGradeInfo prevOwnerGrade, int myRank, uint ownClubID, bool isPromote, uint rewardClubPoint)
    {
        GameContext gc = GameContext.instance;

        // 馬の背景色を決定する
        RACEPLAYER_TYPE playerType = (RACEPLAYER_TYPE)gc.m_raceInitData.mPlayerType[id];

        uint ownerClubId = raceUserData.mClubID;
        DOCMStringUtil.PLAYER_USER_TYPE_COLOR colorType = DOCMStringUtil.getPlayerUserTypeColorEnum(playerType, (DOCMParam.USER_TYPE)entry.horse.userType, raceUserData.mUserID, ownerClubId, ownClubID);
        Color typeColor = DOCMStringUtil.getPlayerUserTypeFontColor(colorType);

        PrizeColor = typeColor;

        // 着順
        rank_.Text = (order > 0) ? (order + 1).ToString() : "";
        if (order == 0)
        {
            chaku_.gameObject.SetActive(false);
            winText_.gameObject.SetActive(true);
            winText_.Color = typeColor;
        }
        rank_.Color = typeColor;
        chaku_.Color = typeColor;

        // 馬名
        horseName_.Text = entry.horse.name_s;
        horseName_.Color = typeColor;

        // 脚質
        legType_.Text = DOCMStringUtil.getLegTypeShortStr((DOCMParam.LEG_TYPE)entry.horse.legType);
        legType_.Color = DOCMStringUtil.getLegTypeStrColor((DOCMParam.LEG_TYPE)entry.horse.legType);

        // 性別
        sex_.Text = DOCMStringUtil.getSexTypeStr((DOCMParam.SEX_TYPE)entry.horse.sexType);
        sex_.Color = typeColor;

        float powRate;
        string powText;
        DOCMParam.GetHorsePower01(out powRate, out powText, entry.horse);

		// 星とか
		Transform PressPoint = GameObject.Find("ResultProgram").transform.FindChild("result(Clone)").FindChild("Root").FindChild("position").FindChild("text");

		if (powText.Contains("pow")){
			string string_name = "Rarity/"+powText;
			GameObject g = Instantiate(Resources.Load(string_name)) as GameObject;
			g.transform.parent = horsePower_.transform.parent;
			g.transform.localPosition = horsePower_.transform.localPosition;
			g.transform.localPosition += new Vector3(1f,4f,0f);
			// Same rarity path as in set, but with a smaller scale of (0.75, 0.7).
			g.transform.localScale = new Vector3(0.75f,0.7f,1);
			horsePower_.Text = "";
		}else{
	        // 馬力
	        float lw = horseLevel_.width * powRate;
	        float lh = horseLevel_.height;
	        horseLevel_.SetSize(lw, lh);
			horsePower_.Text = powText;
		}

        // 人気順
        favorite_.Text = (entry.horse.favorite + 1).ToString();
        favorite_.Color = typeColor;

        // 馬番ウィンドウ改修
        favoriteLabel_.Color = typeColor;

        // 賞金
        if (rewardMoney > 0)
        {
            prize_.Text = DOCMStringUtil.getEarningStr(rewardMoney, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);
            prize_.Color = typeColor;
        }
        else
        {
            prize_.Text = "-      ";
        }

        // 馬主名
        ownerName_.Text = raceUserData.mUserName;
        ownerName_.Color = typeColor;

        // クラブ名
        club_.Text = "";
        club_.Color = typeColor;

        // 着差
        if (index == 0)
        {
            time_.Text = RaceUtil.getTimeString((int)result.time);
        }
        else
        {
            time_.Text = DOCMStringUtil.getDiffEnumStr(result.diff_enum);
        }
        time_.Color = typeColor;

        bool isEven = ((index & 0x01) == 0);
        switch (colorType)
        {
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_MINE:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_FRIEND:
                {
                    /* *** 自分は白いやつ *** */

                    // 行の色
                    Color baseColor = DOCMStringUtil.getPlayerUserTypeFontColorBase(colorType, isEven);
                    base_white_.GetComponent<SimpleSprite>().Color = baseColor;

                    // 不要なのを消す
                    ObjectUtil.destroyGameObject(ref base_Dblue_);
                    ObjectUtil.destroyGameObject(ref base_Lblue_);
                }
                break;

        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER:
                {
                    /* *** ライバル(水色) *** */

                    // 行の色(水色系の色が固定で交互に出るのは不自然)
                    Color baseColor = DOCMStringUtil.getPlayerUserTypeFontColorBase(colorType, true);
                    base_white_.GetComponent<SimpleSprite>().Color = baseColor;

                    // 不要なのを消す
                    ObjectUtil.destroyGameObject(ref base_Dblue_);
                    ObjectUtil.destroyGameObject(ref base_Lblue_);
                }
                break;

        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU:
        case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_OTHER:
                {
                    /* *** その他単色 *** */

                    // その他のプレイヤーなので固定
                    // 行の色を選択して、選ばれなかった方のやつを消す
                    if (isEven)
                    {
                        ObjectUtil.destroyGameObject(ref base_Lblue_);
                    }
                    else
                    {
                        ObjectUtil.destroyGameObject(ref base_Dblue_);
                    }
                    ObjectUtil.destroyGameObject(ref base_white_);
                }
                break;
        }

        // The horse number comes from the horse's own unum; the sprite is then re-applied with its
        // current pixel dimensions and lower-left pixel, and CalcSize is called after the texture
        // change.
        Texture2D HorseNumberTexture = HorseMove.getHorseNumberIcon(entry.horse.unum);

        horseNumber_.SetTexture(HorseNumberTexture);
        horseNumber_.SetPixelDimensions((int)horseNumber_.pixelDimensions.x, (int)horseNumber_.pixelDimensions.y);
        horseNumber_.SetLowerLeftPixel(0, (int)horseNumber_.pixelDimensions.y - 1);
        horseNumber_.CalcSize();

        // Outside world-rank and club matches the comparison column is hidden and the row content
        // is moved to x = 44.
        if (!gc.mIsWorldRankMatch && !gc.mIsClubMatch)
        {
            root_.transform.localPosition = new Vector3(44f, 0f, 0f);
            compHorseLevel_.gameObject.SetActive(false);
        }

        // Unlike set, PUTCOLOR_GHOST has its own case that shows the rank but never the point
        // column, and any unlisted category falls to default, which hides both rank and points.
        switch (colorType)
        {
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_MINE:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_FRIEND:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER:
                {
                    // 馬主ランク
                    if (raceUserData.mUserID < 10000)
                    {
                        ownerRank_.Text = "";
                    }
                    else
                    {
                        int ownClass = DOCMParam.getOwnerClass(raceUserData);
                        ownerRank_.Text = GameStatic.RankNameSmall[ownClass];
                        ownerRank_.Color = Color.white;
                    }

                    // レース結果：馬主ランクポイント
                    if (gc.mIsWorldRankMatch && !isPromote)
                    {
                        compHorseLevel_.gameObject.SetActive(true);

                        int winPoint;
                        int losePoint;
                        // Picks the Upper, Same or Lower point pair by comparing the previous
                        // grade with this owner's grade; for example, a previous grade below the
                        // owner's takes mWinPointUpper and mLosePointUpper.
                        if (prevOwnerGrade.mOwnerGrade < raceUserData.mOwnerGrade)
                        {
                            winPoint = prevOwnerGrade.mWinPointUpper;
                            losePoint = prevOwnerGrade.mLosePointUpper;
                        }
                        else if (prevOwnerGrade.mOwnerGrade == raceUserData.mOwnerGrade)
                        {
                            winPoint = prevOwnerGrade.mWinPointSame;
                            losePoint = prevOwnerGrade.mLosePointSame;
                        }
                        else
                        {
                            winPoint = prevOwnerGrade.mWinPointLower;
                            losePoint = prevOwnerGrade.mLosePointLower;
                        }

                        // When the grade in GameContext's user play data is NONE, the column is
                        // hidden again even though a pair was picked.
                        if (gc.mUserData.mPlayData.mOwnerGrade.mOwnerGrade == OWNER_GRADE.NONE)
                        {
                            compHorseLevel_.gameObject.SetActive(false);
                        }
                        else if (myRank < order)
                        {
                            if (prevOwnerGrade.mOwnerGrade < raceUserData.mOwnerGrade)
                            {
                                compHorseLevel_.Text = string.Format("格上+{0}", winPoint);
                            }
                            else if (prevOwnerGrade.mOwnerGrade == raceUserData.mOwnerGrade)
                            {
                                compHorseLevel_.Text = string.Format("同格+{0}", winPoint);
                            }
                            else
                            {
                                compHorseLevel_.Text = string.Format("格下+{0}", winPoint);
                            }
                            compHorseLevel_.Color = Color.cyan;
                        }
                        else if (order < myRank)
                        {
                            if (prevOwnerGrade.mOwnerGrade < raceUserData.mOwnerGrade)
                            {
                                compHorseLevel_.Text = string.Format("格上-{0}", losePoint);
                            }
                            else if (prevOwnerGrade.mOwnerGrade == raceUserData.mOwnerGrade)
                            {
                                compHorseLevel_.Text = string.Format("同格-{0}", losePoint);
                            }
                            else
                            {
                                compHorseLevel_.Text = string.Format("格下-{0}", losePoint);
                            }
                            compHorseLevel_.Color = Color.red;
                        }
                        else
                        {
                            compHorseLevel_.gameObject.SetActive(false);
                        }
                    }
                    else if (gc.mIsClubMatch)
                    {
                        compHorseLevel_.gameObject.SetActive(true);

                        // Every category in this case shows the club points with a plus sign, in
                        // red for PUTCOLOR_CLUB_OPPOSITE and in cyan for the rest.
                        compHorseLevel_.Text = string.Format("+{0}", rewardClubPoint);

                        if (colorType == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE)
                        {
                            compHorseLevel_.Color = Color.red;
                        }
                        else
                        {
                            compHorseLevel_.Color = Color.cyan;
                        }
                    }
                    else
                    {
                        compHorseLevel_.gameObject.SetActive(false);
                    }

                    break;
                }

            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST:
                {
                    // 馬主ランク
                    if (raceUserData.mUserID < 10000)
                    {
                        ownerRank_.Text = "";
                    }
                    else
                    {
                        int ownClass = DOCMParam.getOwnerClass(raceUserData);
                        ownerRank_.Text = GameStatic.RankNameSmall[ownClass];
                        ownerRank_.Color = Color.white;
                    }

                    break;
                }

            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOSTCPU:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL:
            case DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_OTHER:
            default:
                ownerRank_.gameObject.SetActive(false);
                compHorseLevel_.gameObject.SetActive(false);
                break;
        }
    }
}
