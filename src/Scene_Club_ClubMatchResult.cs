/*
 * Builds the club-versus-club race result screen and the pre-race title panel for the two clubs.
 * ClubMatchResult.set adds up each club's reward points from every horse's finishing result. It
 * then picks the winning club, adds the win bonus to that side, and fills the labels and the win
 * or lose effect. Start keeps the OK button hidden for a fixed delay, and a click on it runs the
 * stored finish callback. ClubMatchTitle.set fills the league, names, ranks, points and icons, and
 * blanks ranks and points for replays. Both classes use RaceClubInfo.getClubIndex on the matching
 * packet to tell which of its club entries is the player's own and which is the opponent.
 */
using UnityEngine;
using System.Collections;
using System.Text;

using _NetTask;

    
    public class ClubMatchResult : MonoBehaviour
    {
        /// <summary>
        /// Seconds the OK button stays hidden after Start begins, so the result cannot be dismissed
        /// at once.
        /// </summary>
        const float WaitTime = 5.0f;
        public UIButton buttonOK_;

        public SpriteText textLeague_;
        public SpriteText textClubName0_;
        public SpriteText textClubName1_;
        public SpriteText textClubWinPoint0_;
        public SpriteText textClubWinPoint1_;
        public SpriteText textClubRankPoint0_;
        public SpriteText textClubRankPoint1_;
        public SpriteText textClubTotal0_;
        public SpriteText textClubTotal1_;

        public GameObject effectWin_;
        public GameObject effectLose_;

        private ObjectUtil.OnFinishDelegate onFinish_;

        /// <summary>
        /// rewardClubPoint is indexed by each horse's finishing result, so it needs an entry for
        /// every result value the plugin returns. A winClubID of zero makes the loop below work out
        /// the winner from the race instead.
        /// </summary>
        public void set(PluginImport plugin, ObjectUtil.OnFinishDelegate onFinish, uint[] rewardClubPoint, uint winRewardClubPoint, uint winClubID)
        {
            onFinish_ = onFinish;
            var gameContext = GameContext.instance;
            var ownClubID = gameContext.getOwnClubIDForNetRace();
            int ownPoint = 0;
            // Despite its name, winPoint holds a club ID. It keeps the given winner unless
            // winClubID is zero.
            var winPoint = winClubID;
            int maxRank = 16;
            int opponentPoint = 0;
            // Scans all 16 race slots and skips those whose club ID is 0.
            for (int i = 0; i < 16; ++i)
            {
                var data = gameContext.m_netRaceInitData.mRaceUserData[i];
                if (data.mClubID == 0) continue;
                var result = plugin.GetRaceHorseResult(i);
                // With no given winner, the club of the horse with the lowest result below 16
                // wins. For example, results 3 and 1 pick the club of the horse that got 1. The
                // strict comparison keeps the earlier slot on a tie.
                if(winClubID <= 0 && result.result < maxRank)
                {
                    maxRank = result.result;
                    winPoint = data.mClubID;
                }
                // Points from every slot whose club is not the player's own are pooled into the
                // opponent's total.
                if (ownClubID == data.mClubID)
                {
                    ownPoint += (int)rewardClubPoint[result.result];
                }
                else
                {
                    opponentPoint += (int)rewardClubPoint[result.result];
                }
            }

            var result1 = RaceBeforeSetting.instance.cvcMatcingResult_;
            int index;
            int opponentIndex;
            // Labels ending in 0 show the mClubInfo entry at index (own club), and labels ending
            // in 1 show the entry at opponentIndex.
            RaceClubInfo.getClubIndex(out index, out opponentIndex, ownClubID, result1);

            textLeague_.Text = ((int)result1.mClubInfo[index].mLeagueInfo.mLeague).ToString();

            textClubName0_.Text = result1.mClubInfo[index].mClubName;
            textClubName1_.Text = result1.mClubInfo[opponentIndex].mClubName;

            var builder = GameStatic.getTempStrBuilder();
            // Zero shows as "0" and any other value as "+n", so 12 becomes "+12". A temp builder
            // is fetched again before each format.
            textClubRankPoint0_.Text = ownPoint == 0 ? "0" : builder.AppendFormat("+{0}", ownPoint).ToString();
            builder = GameStatic.getTempStrBuilder();
            textClubRankPoint1_.Text = opponentPoint == 0 ? "0" : builder.AppendFormat("+{0}", opponentPoint).ToString();

            int ownTotalPoint = ownPoint;
            int opponentTotalPoint = opponentPoint;

            // Any winner other than the player's own club gives the win bonus to the opponent side
            // and shows the lose effect.
            if (winPoint == ownClubID)
            {
                ownTotalPoint += (int)winRewardClubPoint;
                builder = GameStatic.getTempStrBuilder();
                textClubWinPoint0_.Text = builder.AppendFormat("+{0}", winRewardClubPoint).ToString();
                textClubWinPoint1_.Text = "0";
                effectWin_.SetActive(true); ;
            }
            else
            {
                opponentTotalPoint += (int)winRewardClubPoint;
                textClubWinPoint0_.Text = "0";
                builder = GameStatic.getTempStrBuilder();
                textClubWinPoint1_.Text = builder.AppendFormat("+{0}", winRewardClubPoint).ToString();
                effectLose_.SetActive(true); ;
            }

            textClubTotal0_.Text = ownTotalPoint.ToString();
            textClubTotal1_.Text = opponentTotalPoint.ToString();
        }

        // Use this for initialization
        IEnumerator Start ()
        {
            // Runs as a coroutine. It wires the OK sound and click handler, hides the button,
            // waits WaitTime seconds, then shows it.
            var gameContext   = GameContext.instance;
            var audioDB       = gameContext.mAudioDB;
            AudioSource ok    = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.ok);
            buttonOK_.soundOnClick = ok;
            buttonOK_.SetValueChangedDelegate (onClickOK);
            buttonOK_.gameObject.SetActive(false);
            yield return new WaitForSeconds(WaitTime);
            buttonOK_.gameObject.SetActive(true);
        }
        
        private void onClickOK( IUIObject obj )
        {
            // onFinish_ is assigned only in set, so a click before set does nothing.
            if (onFinish_ != null)
            { onFinish_(); }
        }
    }

/// <summary>
/// Fills the title panel for a club match from the matching packet, with side 0 for the own club
/// and side 1 for the opponent.
/// </summary>
public class ClubMatchTitle : MonoBehaviour
{
    public SpriteText clubLeague_;
    public SpriteText clubLabel0_;
    public SpriteText clubLabel1_;
    public SpriteText clubName0_;
    public SpriteText clubName1_;
    public SpriteText clubRank0_;
    public SpriteText clubRank1_;
    public SpriteText clubPoint0_;
    public SpriteText clubPoint1_;
    public SimpleSprite clubIcon0_;
    public SimpleSprite clubIcon1_;

    public void set(uint ownClubID, CvCMatchingRepPacket cvcMatchingResult, bool isReplay)
    {
        int          index;
        int          opponentIndex;

        RaceClubInfo.getClubIndex(out index, out opponentIndex, ownClubID, cvcMatchingResult);

        clubLeague_.Text = ((int)cvcMatchingResult.mClubInfo[index].mLeagueInfo.mLeague).ToString();

        // Replays replace the side labels with numbered club labels, and the block below blanks
        // ranks and points.
        if ( isReplay )
        {
            clubLabel0_.Text = "ＣＬＵＢ１";
            clubLabel1_.Text = "ＣＬＵＢ２";
        }

        clubName0_.Text   = cvcMatchingResult.mClubInfo[index].mClubName;
        clubName1_.Text   = cvcMatchingResult.mClubInfo[opponentIndex].mClubName;

        DOCMStringUtil.raceNameAutoScale( clubName0_.Text, clubName0_.gameObject, 10 );
        DOCMStringUtil.raceNameAutoScale( clubName1_.Text, clubName1_.gameObject, 10 );

        if ( isReplay )
        {
            clubRank0_.Text = clubRank1_.Text = string.Empty;
            clubPoint0_.Text = clubPoint1_.Text = string.Empty;
        }
        else
        {
            setClubRank(clubRank0_, cvcMatchingResult.mClubInfo[index]);
            setClubPoint(clubPoint0_, cvcMatchingResult.mClubInfo[index]);

            // Opponent rank and points are shown only when its club ID is above 10000 and are left
            // blank otherwise.
            if ( cvcMatchingResult.mClubInfo[opponentIndex].mClubID > 10000 )
            {
                setClubRank(clubRank1_, cvcMatchingResult.mClubInfo[opponentIndex]);
                setClubPoint(clubPoint1_, cvcMatchingResult.mClubInfo[opponentIndex]);
            }
            else
            {
                clubRank1_.Text = string.Empty;
                clubPoint1_.Text = string.Empty;
            }
        }

        // Icons are set only when RaceBeforeSetting exists. m_club_icons is indexed with the same
        // two indices as mClubInfo.
        if( RaceBeforeSetting.exists() )
        {
            RaceBeforeSetting raceSetting = RaceBeforeSetting.instance;
            ObjectUtil.setTextureToSprite(clubIcon0_, raceSetting.m_club_icons[index]);
            ObjectUtil.setTextureToSprite(clubIcon1_, raceSetting.m_club_icons[opponentIndex]);
        }
    }

    /// <summary>
    /// Writes the club's league rank into its label, so rank 3 gives "リーグ内順位 3位".
    /// </summary>
    private void setClubRank(SpriteText text, ClubInfo clubInfo )
    {
        StringBuilder builder = GameStatic.getTempStrBuilder ();
        builder.AppendFormat("リーグ内順位 {0}位", clubInfo.mLeagueInfo.mRank);
        text.Text = builder.ToString();
    }

    /// <summary>
    /// Writes the club's league points into its label, so 120 gives "120pt".
    /// </summary>
    private void setClubPoint(SpriteText text, ClubInfo clubInfo )
    {
        StringBuilder builder = GameStatic.getTempStrBuilder ();
        builder.AppendFormat("{0}pt", clubInfo.mLeagueInfo.mPoint);
        text.Text = builder.ToString();
    }
}
