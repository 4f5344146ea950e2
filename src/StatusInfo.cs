/*
 * Shows the player's points, rank experience, name, icon, club and club-match countdown on a
 * status bar. Start instantiates a base prefab, fills every text once and seeds the prev* caches.
 * Update then polls about twice a second, and updatePoint rewrites only the texts whose cached
 * value differs from GameContext's user data. AP changes also re-check the shop prompt in a child
 * MainMenuATProgress, and updateClubMatch rebuilds the countdown on every poll.
 */
using System;
using System.Text;

using UnityEngine;

public class StatusInfo : MonoBehaviour {
	/// 定数
	private delegate void TaskHandler();

	public SpriteText textCP_;
	public SpriteText textDP_;
	public SpriteText textAP_;
	public SpriteText textAPDenom_;
	public SpriteText textAPPlus_;
	public SpriteText textEXP_;
	public SpriteText textClubName_;
	public SimpleSprite icon_;
	public SpriteText name_;
	public SpriteText level_;
	public SpriteText textClubMatchDate_;
	public UIAutoSprite expGauge_;
	public GameObject  baseMainPrefab_;
	public GameObject  baseStablePrefab_;

	private const string ClubMatchDateEmpty = "クラブ対戦 --:--:--";
	/// <summary>
	/// Seconds between polls in Update; the accumulator keeps the remainder, so the poll rate stays
	/// close to this interval whatever the frame rate.
	/// </summary>
	private const float UpdateTime = 0.5f;

	private static readonly Vector3 OwnerButtonPos = new Vector3(-245f, -50f, -0.1f);

#region local
	private _NetTask.TaskBase mTask;
	private bool			  enableButton_;
	private GameObject		  base_;
	private float			  count_;
#endregion
	
	/// <summary>
	/// Enables the shop prompt only when regular plus extra AP totals zero; it does nothing if no
	/// MainMenuATProgress sits under this object.
	/// </summary>
	private void	updateToShop(_NetTask.GamePoint point)
	{
		MainMenuATProgress progress = base.gameObject.GetComponentInChildren<MainMenuATProgress>();
		if (null != progress) {
			UInt64 apsum = point.mAP + point.mExAP;
			progress.enableToShop(apsum == 0);
		}
	}

	/// <summary>
	/// Last values written to the texts; Start seeds them so that updatePoint redraws a text only
	/// after its value changes.
	/// </summary>
	private uint prevDP_ = 0;
	private uint prevCP_ = 0;
	private uint prevEXP_ = 0;
	private uint prevAP_ = 0;
	private uint prevExAP_ = 0;

	private FlashingSprite flash_;

	private void	updatePoint()
	{
		_NetTask.UserData	userData = GameContext.instance.mUserData;
		_NetTask.GamePoint	point = userData.mGamePoint;

		// いろいろ面倒なので、変化があった場合は更新する方式
		if (prevCP_ != point.mCP) {
			textCP_.Text = point.mCP.ToString();
			prevCP_ = point.mCP;
		}
		if (prevDP_ != point.mDP) {
			textDP_.Text = point.mDP.ToString();
			prevDP_ = point.mDP;
		}
		// An AP change redraws both the count and the max; a max above 20 turns the denominator
		// red, otherwise cyan, e.g. /25 is red and /20 cyan.
		if (prevAP_ != point.mAP) {
			textAP_.Text = point.mAP.ToString();
			DOCMStringUtil.raceNameAutoScaleEx(textAP_.text, textAP_.gameObject, 2, 1.0f);
			textAPDenom_.Text = "/" + point.mAPMax.ToString();
			textAPDenom_.SetColor(point.mAPMax > 20u ? Color.red : Color.cyan);
			DOCMStringUtil.raceNameAutoScaleEx(textAPDenom_.text, textAPDenom_.gameObject, 3, 1.0f );
			prevAP_ = point.mAP;
			// 注釈ボタン(下部から出現するやつ)の制御を行う
			updateToShop(point);
		}
		// The prompt depends on the AP total, so an ExAP change re-checks it as well.
		if (prevExAP_ != point.mExAP) {
			textAPPlus_.Text = "＋" + point.mExAP.ToString();
			prevExAP_ = point.mExAP;
			// 注釈ボタン(下部から出現するやつ)の制御を行う
			updateToShop(point);
		}
		// The rank helper returns the EXP text and, through out parameters, the rank number and a
		// fraction used to trim the EXP gauge.
		if (prevEXP_ != point.mEXP) {
			UInt32	rankValue;
			float	progress;
			textEXP_.Text = DOCMStringUtil.getOwnerRankExpString(point.mEXP, out rankValue, out progress);
			level_.Text = rankValue.ToString();
			expGauge_.TruncateRight(progress);
			prevEXP_ = point.mEXP;
		}
		// Runs on every poll rather than on change, because the countdown depends on the clock.
		updateClubMatch(userData);
	}

	/// <summary>
	/// Delegates to createBase, which instantiates the main base prefab only when no base exists
	/// yet.
	/// </summary>
	public void setVisibleMainMenu(bool visible)
	{
		createBase(visible);
	}

	/// <summary>
	/// Members see the club name and the league name looked up by the league enum value; scale is
	/// reset to 1 before auto-scaling. Everyone else sees dashes.
	/// </summary>
	public void resetClubName()
	{
		_NetTask.UserData	userData = GameContext.instance.mUserData;
		if (DOCMParam.isClubMember(userData.mClubRoll)) {
			StringBuilder sb = GameStatic.getTempStrBuilder();
			sb.AppendFormat("{0} / {1}", userData.mClubInfo.mClubName,
					  GameStatic.ClubLeagueName[(int)userData.mClubInfo.mLeagueInfo.mLeague]);
			textClubName_.Text = sb.ToString();
			textClubName_.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			DOCMStringUtil.raceNameAutoScale(textClubName_.Text, textClubName_.gameObject, 17);
		} else {
			textClubName_.Text = "------";
		}
	}

	private void Awake()
	{
		base_ = null;
	}

	private void createBase(bool large)
	{
		if (null == base_) {
			GameObject prefab = baseMainPrefab_;
			base_ = (GameObject)GameObject.Instantiate(prefab);
			base_.transform.parent = this.transform;
			base_.transform.localPosition = Vector3.zero;
		}
	}

	private void Start()
	{
		_NetTask.UserData	userData = GameContext.instance.mUserData;

		textAPPlus_.Text = string.Empty;

		// Looked up before base_ is instantiated below, so it finds only components already under
		// this object.
		MainMenuATProgress progress = base.gameObject.GetComponentInChildren<MainMenuATProgress>();

		Texture2D iconTexture = IconCaches.instance.find(userData.mUserID);
		ObjectUtil.setTextureToSprite(icon_, iconTexture);

		enableButton_ = (null != Scene_CommonMenu.findInstance());

		// The prompt is wired only when a Scene_CommonMenu instance exists; otherwise it is
		// switched off and the stable prefab is used.
		if (enableButton_) {
			UInt64 apsum = userData.mGamePoint.mAP + userData.mGamePoint.mExAP;
			if(progress != null) {
				// Zero total AP, e.g. AP 0 with ExAP 0, both shows the prompt and enables the shop
				// link.
				if (apsum == 0) {
					progress.showWhenAPZero();
					progress.enableToShop(true);
				}
				else {
					progress.enableToShop(false);
				}
			}
		}
		else {
			if (progress != null) {
				progress.enableToShop_ = false;
				progress.enableToShop(false);
			}
		}

		GameObject prefab = enableButton_ ? baseMainPrefab_ : baseStablePrefab_;
		base_ = (GameObject)GameObject.Instantiate(prefab);
		base_.transform.parent = this.transform;
		base_.transform.localPosition = Vector3.zero;

		_NetTask.GamePoint	point = userData.mGamePoint;
		textCP_.Text = point.mCP.ToString();
		textDP_.Text = point.mDP.ToString();
		textAP_.Text = point.mAP.ToString();
		DOCMStringUtil.raceNameAutoScaleEx(textAP_.text, textAP_.gameObject, 2, 1.0f);

		textAPDenom_.Text = "/" + point.mAPMax.ToString();
		textAPDenom_.SetColor(point.mAPMax > 20u ? Color.red : Color.cyan);
		DOCMStringUtil.raceNameAutoScaleEx(textAPDenom_.text, textAPDenom_.gameObject, 3, 1.0f);

		textAPPlus_.Text = "＋" + point.mExAP.ToString();

		// Seeding the caches with the values just shown keeps the first poll from redrawing
		// unchanged texts.
		prevCP_ = point.mCP;
		prevDP_ = point.mDP;
		prevAP_ = point.mAP;
		prevEXP_ = point.mEXP;
		prevExAP_ = point.mExAP;

		UInt32	rankValue;
		float progress_;
		textEXP_.Text = DOCMStringUtil.getOwnerRankExpString(point.mEXP, out rankValue, out progress_);
		level_.Text = rankValue.ToString();
		expGauge_.TruncateRight(progress_);

		name_.Text = userData.mUserName;
		resetClubName();

		count_ = 0;

		// flash_ is looked up only when a match-date text is assigned.
		if (null != textClubMatchDate_) {
			flash_ = textClubMatchDate_.gameObject.GetComponent<FlashingSprite>();
		}

		updateClubMatch(userData);
	}

	/// <summary>
	/// Non-members get the placeholder. For leaders and members, CvC entries are scanned in order,
	/// skipping those with no race ID, and the first whose entry end is still ahead is shown as a
	/// countdown. If none qualifies, the placeholder is shown.
	/// </summary>
	private void updateClubMatch(_NetTask.UserData	userData)
	{
		if (null == textClubMatchDate_) {
			return;
		}

		if ((_NetTask.CLUB_ROLL.CLUB_ROLL_LEADER != userData.mClubRoll) &&
			(_NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER != userData.mClubRoll)) {
			textClubMatchDate_.Text = ClubMatchDateEmpty;
			return;
		}
		// Flashing is cleared first and re-enabled only while an entry window is already open.
		flash_.setAcitve(false);

		StringBuilder sb = GameStatic.getTempStrBuilder();
		var minCvC = null as _NetTask.CvCInfo;

		var now = DOCMTimeUtil.getLocalNow();
		foreach (var shelf in userData.mCvCInfo) {
			if (shelf.mRaceID == 0) {	// レースIDが登録されていない場合は、CvCが行われていない
				continue;
			}

			var entryStart = DOCMTimeUtil.fromUTC(shelf.mEntryStart);
			var entryEnd   = DOCMTimeUtil.fromUTC(shelf.mEntryEnd);
			minCvC = shelf;
			// マッチング開始前のCvCがあるなら表示を行う
			if (now < entryEnd) {
				// TotalHours is truncated, not wrapped at 24, so a span of 26h 5m 3s shows as
				// 26:05:03.
				var span = entryEnd - now;
				if( now > entryStart ) {
					flash_.setAcitve(true);
				}
				textClubMatchDate_.Text = GameStatic.getTempStrBuilder()
					.AppendFormat("クラブ対戦 {0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds).ToString();
				return;		// さっさと帰ろう
			}
		}
		textClubMatchDate_.Text = ClubMatchDateEmpty;
	}

	private void Update () {
		// Subtracting the interval instead of zeroing keeps leftover time, e.g. 0.52 becomes 0.02
		// after a poll.
		count_ += Time.deltaTime;
		if (count_ > UpdateTime) {
			count_ -= UpdateTime;
			updatePoint();
		}
	}
}
