/*
 * Builds a club league result screen from a reward packet passed in through set. On Start,
 * initialize fills in the period, rank, stay/promotion/demotion text and the owner-rank reward
 * title. It picks the reward entry from the league or master tables, shows an item card, and
 * spawns and fills a LeagueInformation panel. The OK button destroys the whole screen object.
 */
using System.Text;
using UnityEngine;

public class ClubLeagueResult : CategoryIconHolderSimple
{
  public GameObject clubLeagueInformationPrefab_;
  public GameObject itemCardPrefab_;
  public GameObject scrollable_;
  public UIButton buttonOK_;
  public SpriteText textUpdateDate_;
  public SpriteText textRank_;
  public SpriteText textResult_;
  public SpriteText textRewardTitle_;
  public SpriteText textReward_;
  public GameObject fireworks_;
  public GameObject prizeFrame_;
  public GameObject[] chara_;
  /// <summary>
  /// Filled in only by set; initialize reads it without a null check, so set must run before Start.
  /// </summary>
  private _NetTask.FetchLeagueRewardReceivedInfoRepPacket leagueReward_;

  public void set(_NetTask.FetchLeagueRewardReceivedInfoRepPacket leagueReward)
  {
    this.leagueReward_ = leagueReward;
  }

  /// <summary>
  /// Indexes chara_ directly, so the array must hold at least index+1 entries. A null slot just
  /// skips the character, and the copy is parented under scrollable_.
  /// </summary>
  private void showChara(int index)
  {
    if (!(this.chara_[index] != null))
      return;
    GameObject charaObject = Object.Instantiate<GameObject>(this.chara_[index]);
    charaObject.transform.parent = this.scrollable_.transform;
    charaObject.transform.localPosition = new Vector3(-326.3682f, 75.73511f, -0.4f);
  }

  private void initialize()
  {
    _NetTask.ClubLeagueRewardReceivedInfo rewardReceivedInfo = this.leagueReward_.mClubLeagueRewardReceivedInfo;
    _NetTask.ClubLegueRewardInfo leagueRewardInfo = this.leagueReward_.mLastClubLeagueRewardInfo;
    // One shared builder is reused for every text below; each section clears it by setting Length
    // to 0 before appending.
    StringBuilder strBuilder = GameStatic.getTempStrBuilder();
    System.DateTime startDate = DOCMTimeUtil.fromUTC(rewardReceivedInfo.mDateStart);
    System.DateTime endDate = DOCMTimeUtil.fromUTC(rewardReceivedInfo.mDateEnd);
    strBuilder.AppendFormat("集計期間：{0}～{1}", startDate.ToString("MM/dd"), endDate.ToString("MM/dd"));
    this.textUpdateDate_.Text = strBuilder.ToString();
    strBuilder.Length = 0;
    strBuilder.AppendFormat("リーグ内順位：{0}位", rewardReceivedInfo.mLeagueRank);
    this.textRank_.Text = strBuilder.ToString();
    strBuilder.Length = 0;
    strBuilder.AppendFormat("{0}リーグに", GameStatic.ClubLeagueName[(int) rewardReceivedInfo.mLeagueNew]);
    // Equal values mean the league did not change. A higher new value goes to the second branch, a
    // lower one to the third.
    if (rewardReceivedInfo.mLeague == rewardReceivedInfo.mLeagueNew)
    {
      strBuilder.Append("残留");
      this.textRank_.Color = this.textResult_.Color = new Color(0.0f, 0.8549019f, 0.180392161f);
      // Staying at value 6 gets fireworks and character 3, while any other stay gets character 1.
      if ((int) rewardReceivedInfo.mLeague == 6)
      {
        Object.Instantiate<GameObject>(this.fireworks_, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
        this.showChara(3);
      }
      else
        this.showChara(1);
    }
    else if ((int) rewardReceivedInfo.mLeague < (int) rewardReceivedInfo.mLeagueNew)
    {
      strBuilder.Append("昇格");
      Object.Instantiate<GameObject>(this.fireworks_, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
      this.textRank_.Color = this.textResult_.Color = new Color(255f, 0.9058824f, 0.14901961f);
      this.showChara(0);
    }
    else
    {
      strBuilder.Append("降格");
      this.textRank_.Color = this.textResult_.Color = new Color(0.5882353f, 0.5882353f, 0.5882353f);
      this.showChara(2);
    }
    this.textResult_.Text = strBuilder.ToString();
    // Stays 0 for grades of 0 or below, which also selects the first rank column in the reward
    // tables.
    int rankIndex = 0;
    strBuilder.Length = 0;
    if ((int) rewardReceivedInfo.mOwnerGrade <= 0)
    {
      strBuilder.Append("オーナーランクＣ＋以下での賞品を獲得しました！");
    }
    else
    {
      // The grade is shifted by 6 to index RankName.
      int index = (int) rewardReceivedInfo.mOwnerGrade + 6;
      strBuilder.AppendFormat("オーナーランク{0}での賞品を獲得しました！", GameStatic.RankName[index]);
      // Buckets grades in groups of five, capped at 4. Grade 1 to 5 gives 1, grade 6 gives 2, and
      // grade 16 or higher gives 4.
      rankIndex = Mathf.Min((int) (rewardReceivedInfo.mOwnerGrade - 1) / 5 + 1, 4);
    }
    this.textRewardTitle_.Text = strBuilder.ToString();
    _NetTask.ObjectData reward;
    // New values below 6 read the mLeague table and all others read mMaster.
    if ((int) rewardReceivedInfo.mLeagueNew < 6)
    {
      // Values are 1-based, so new league 3 reads entry 2; the clamp keeps the index in 0 to 5.
      int leagueIndex = Mathf.Clamp((int) rewardReceivedInfo.mLeagueNew - 1, 0, 5);
      reward = leagueRewardInfo.mLeague[leagueIndex].mRank[rankIndex].mReward;
    }
    else
    {
      // Rank 1 reads entry 0, and ranks past the table clamp to its last entry. A rank of 0 wraps
      // around as an unsigned value and also clamps to the last entry.
      int masterIndex = (int) Mathf.Clamp((float) (rewardReceivedInfo.mLeagueRank - 1U), 0.0f, (float) (leagueRewardInfo.mMaster.Length - 1));
      // Coming from a league below 6 overrides the rank-based entry with entry 4.
      if ((int) rewardReceivedInfo.mLeague < 6)
        masterIndex = 4;
      reward = leagueRewardInfo.mMaster[masterIndex].mRank[rankIndex].mReward;
    }
    GameContext instance = GameContext.instance;
    // Object type 0, or a type the object parameters don't know, leaves the reward text empty and
    // makes no item card.
    if ((int) reward.mObjectType != 0)
    {
      ObjectParam.ObjectInfo info;
      if (instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE) (int) reward.mObjectType, out info))
      {
        this.setItemCard(info, reward.mNum);
        strBuilder.Length = 0;
        strBuilder.AppendFormat("「{0}」×{1}", info.mName, reward.mNum);
        this.textReward_.Text = strBuilder.ToString();
      }
      else
        this.textReward_.Text = string.Empty;
    }
    else
      this.textReward_.Text = string.Empty;
    // Runs regardless of the branch above. A zero count hides the prize frame and moves the OK
    // button down to -440.
    if ((int) reward.mNum == 0)
    {
      this.prizeFrame_.SetActive(false);
      this.buttonOK_.transform.localPosition = new Vector3(0.0f, -440f, -1f);
    }
    GameObject informationObject = Object.Instantiate<GameObject>(this.clubLeagueInformationPrefab_);
    informationObject.transform.parent = this.scrollable_.transform;
    informationObject.transform.localPosition = new Vector3(-317f, 24f, -0.6f);
    LeagueInformation component = informationObject.GetComponent<LeagueInformation>();
    // Both league values are clamped to 1 to 6 before reaching the panel. The bar, rewards and
    // rank use the previous league, and only the arrow uses the new one.
    _NetTask.CLUB_LEAGUE newLeague = (_NetTask.CLUB_LEAGUE) Mathf.Clamp((int) rewardReceivedInfo.mLeagueNew, 1, 6);
    _NetTask.CLUB_LEAGUE league = (_NetTask.CLUB_LEAGUE) Mathf.Clamp((int) rewardReceivedInfo.mLeague, 1, 6);
    component.ChangeBar((int) league);
    component.setRewards(instance, league, leagueRewardInfo);
    component.setRank(league, rewardReceivedInfo.mLeagueRank, rewardReceivedInfo.mLeagueAllNum, leagueRewardInfo);
    component.setLeagueArrowPosition((int) newLeague);
    component.explainText_.SetActive(false);
    component.buttonRewardDetail_.gameObject.SetActive(false);
  }

  private void Start()
  {
    // Runs before the button is wired, so initialize does not depend on the click handler.
    this.initialize();
    GameContext instance = GameContext.instance;
    AudioDB mAudioDb = instance.mAudioDB;
    this.buttonOK_.soundOnClick = mAudioDb.get(AudioDB.Category.System, (int)AudioDB.System.ok);
    this.buttonOK_.SetValueChangedDelegate(new EZValueChangedDelegate(this.onClickOK));
  }

  private void onClickOK(IUIObject obj)
  {
    Object.Destroy(this.gameObject);
  }

  private void setItemCard(ObjectParam.ObjectInfo info, uint num)
  {
    GameObject itemObject = Object.Instantiate<GameObject>(this.itemCardPrefab_);
    itemObject.GetComponent<DepotItem>().set(info, this);
    // A count of 0 shows no number on the card.
    itemObject.GetComponent<DepotItem>().number_.Text = num <= 0U ? string.Empty : DOCMStringUtil.getItemNumString(num, true);
    itemObject.transform.parent = this.scrollable_.transform;
    // The card is scaled to 0.8 and positioned after parenting, so these values are relative to
    // scrollable_.
    itemObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
    itemObject.transform.localPosition = new Vector3(-200f, -715.5f, -0.6f);
  }
}
