/*
 * Shows the pre-race roster for one club at a time: it arranges that club's horse models in a grid
 * in front of the camera, fills one info row per horse and hides the other club's horses. Start
 * hides the course, wires the buttons, sorts the 16 entries into two groups in members_ and draws
 * the current club. The click handlers flip current_ between mine_ and opposite_ and redraw
 * through changeClub. setVisible switches between this screen and the course view. initialize must
 * run before Start, because Start and Update use raceCamera_ and parent_.
 */
using System.Text;

using UnityEngine;

public class RaceClubInfo : MonoBehaviour
{
	private const int MaxHorse = 8;

	public const float UnitX = 22.5f;

	public const float UnitY = 38.7f;

	public const float CenterX = 47.7f;

	public const float CenterY = 105.37f;

	public const float OffsetAngle = 7.4f;

	public const float Z = 259.8f;

	/// <summary>
	/// One race entry: its slot index in the 16-entry arrays, together with the entry data and user
	/// data read from that same slot.
	/// </summary>
	private struct Member
	{
		private int id_;
		private DOCMINIT_CS_RESULT.Entry entry_;
		private _NetTask.RaceUserData raceUserData_;

		public void set(int id, DOCMINIT_CS_RESULT.Entry entry, _NetTask.RaceUserData raceUserData)
		{
			id_ = id;
			entry_ = entry;
			raceUserData_ = raceUserData;
		}

		public int getID()
		{
			return id_;
		}

		public DOCMINIT_CS_RESULT.Entry getEntry()
		{
			return entry_;
		}

		public _NetTask.RaceUserData getRaceUserData()
		{
			return raceUserData_;
		}
	}

	private int mine_;
	private int opposite_;

	public Camera mainCamera_;

	public UIButton buttonNext_;

	public UIButton buttonChangeClub00_;

	public UIButton buttonChangeClub01_;

	public UIButton buttonGateIn0_;

	public UIButton buttonChangeClub10_;

	public UIButton buttonChangeClub11_;

	public UIButton buttonGateIn1_;

	public GameObject background_;

	public GameObject content_;

	public SpriteText textClubLabel_;

	public SpriteText textClubName_;

	public SpriteText textLeagueRank_;

	public SpriteText textLeagueRankName_;

	public SpriteText textTime_;

	public GameObject bgRivalClub_;

	RaceBeforeSetting raceBeforeSetting_;
	Camera raceCamera_;
	Camera guiCamera_;

	Vector3 horsePosition_;

	int current_;

	PluginImport pluginImport_;
	/// <summary>
	/// Slots 0 to 7 hold the first group of members (own club when there is a matching result) and
	/// slots 8 to 15 hold the second group; changeClub reads them with an offset of 0 or MaxHorse.
	/// </summary>
	Member[] members_ = new Member[16];
	int numClub0Members_;
	int numClub1Members_;

	public RaceClubMemberInfo[] memberInfoes_;

	uint ownClubID_;
	uint otherClubID_;

	RaceModeCtrl parent_;

	/// <summary>
	/// The course and sky are shown or hidden together, and either one may be missing.
	/// </summary>
	void setCourseVisible(bool visible)
	{
		GameObject course = RaceBeforeSetting.instance.getCourse();
		if (null != course)
		{
			course.SetActive(visible);
		}

		GameObject sky = RaceBeforeSetting.instance.getSky();
		if (null != sky)
		{
			sky.SetActive(visible);
		}
	}

	/// <summary>
	/// The ordering matters here: horsePosition_ is captured before anything moves, and resetUsers
	/// fills the counts and current_ that changeClub then reads.
	/// </summary>
	void Start()
	{
		setCourseVisible(false);

		pluginImport_ = PluginImport.instance;

		GameContext ctx = GameContext.instance;

		raceBeforeSetting_ = RaceBeforeSetting.instance;

		AudioDB audioDB = ctx.mAudioDB;
		AudioSource asDecide = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		buttonNext_.soundOnClick = asDecide;
		buttonNext_.SetValueChangedDelegate(onClickNext);

		// In a replay the second button panel is used and its gate-in button is wired. Otherwise
		// the first panel is used and its gate-in button is hidden.
		if (ctx.mIsReplay)
		{
			buttonChangeClub00_.transform.parent.gameObject.SetActive(false);

			buttonChangeClub10_.transform.parent.gameObject.SetActive(true);
			buttonChangeClub10_.soundOnClick = asDecide;
			buttonChangeClub11_.soundOnClick = asDecide;
			buttonGateIn1_.SetValueChangedDelegate(onClickGateIn);
		}
		else
		{
			buttonChangeClub00_.transform.parent.gameObject.SetActive(true);

			buttonChangeClub10_.transform.parent.gameObject.SetActive(false);

			buttonChangeClub00_.soundOnClick = asDecide;
			buttonChangeClub01_.soundOnClick = asDecide;
			buttonGateIn0_.gameObject.SetActive(false);
		}

		horsePosition_ = raceBeforeSetting_.getHorseMove(0).transform.localPosition;

		resetUsers();

		changeClub();

		if (!ctx.mIsVsDataReplay) raceCamera_.gameObject.SetActive(false);

		if (ctx.mIsReplay) textTime_.transform.parent.gameObject.SetActive(false);

		bgRivalClub_.GetComponent<ClubChangeTexture>().Load(ctx.mCurrRaceProgram.mCourseID);
	}

	/// <summary>
	/// Picks the replay or normal button pair. Enabling shows the first button's parent object and
	/// wires both delegates. Disabling clears both delegates before hiding that parent.
	/// </summary>
	public void setOnClickChangeClub(bool enable, EZValueChangedDelegate onClick0, EZValueChangedDelegate onClick1)
	{
		UIButton buttonChangeClub0;
		UIButton buttonChangeClub1;

		if (GameContext.instance.mIsReplay)
		{
			buttonChangeClub0 = buttonChangeClub10_;
			buttonChangeClub1 = buttonChangeClub11_;
		}
		else
		{
			buttonChangeClub0 = buttonChangeClub00_;
			buttonChangeClub1 = buttonChangeClub01_;
		}

		if (enable)
		{
			buttonChangeClub0.transform.parent.gameObject.SetActive(true);
			buttonChangeClub0.SetValueChangedDelegate(onClick0);
			buttonChangeClub1.SetValueChangedDelegate(onClick1);
		}
		else
		{
			buttonChangeClub0.SetValueChangedDelegate(null);
			buttonChangeClub1.SetValueChangedDelegate(null);
			buttonChangeClub0.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <param name="mine"></param>
	/// <param name="opposite"></param>
	/// <param name="ownClubID"></param>
	/// <param name="matchingResult"></param>
	public static void getClubIndex(out int mine, out int opposite, uint ownClubID, _NetTask.CvCMatchingRepPacket matchingResult)
	{
		// Any own club ID that does not equal the first club's ID gives mine = 1, for example IDs
		// {5, 9} with own ID 9 give mine 1 and opposite 0.
		if (ownClubID == matchingResult.mClubInfo[0].mClubID)
		{
			mine = 0;
			opposite = 1;
		}
		else
		{
			mine = 1;
			opposite = 0;
		}
	}

	private void resetUsers()
	{
		GameContext ctx = GameContext.instance;

		// With a matching result, own-club entries fill slots from 0 and other non-zero club IDs
		// fill slots from 8. Entries with club ID 0 are left out.
		if (null != raceBeforeSetting_.cvcMatcingResult_)
		{
			int member0 = 0;
			int member1 = MaxHorse;

			uint ownClubID = ctx.getOwnClubIDForNetRace();

			for (int i = 0; i < 16; i++)
			{
				int idx = i;

				DOCMINIT_CS_RESULT.Entry entry = pluginImport_.GetRaceInitOut().entries[idx];
				_NetTask.RaceUserData raceUserData = ctx.m_netRaceInitData.mRaceUserData[idx];

				if (raceUserData.mClubID == ownClubID)
				{
					members_[member0].set(idx, entry, raceUserData);
					member0++;
				}
				else if (raceUserData.mClubID != 0)
				{
					members_[member1].set(idx, entry, raceUserData);
					member1++;
				}
			}

			getClubIndex(out mine_, out opposite_, ownClubID, raceBeforeSetting_.cvcMatcingResult_);
			current_ = mine_;

			numClub0Members_ = member0;
			// member1 started at MaxHorse, so subtracting it gives the number of entries placed in
			// the second group.
			numClub1Members_ = member1 - MaxHorse;

			setOnClickChangeClub(true, onClickChangeClub, onClickChangeClub);
		}
		else
		{
			mine_ = 0;
			opposite_ = 1;
			current_ = mine_;

			int member = 0;
			numClub0Members_ = numClub1Members_ = 0;
			for (int i = 0; i < 16; i++)
			{
				int idx = i;

				DOCMParam.USER_TYPE ut = (DOCMParam.USER_TYPE)(byte)pluginImport_.GetRaceInitOut().entries[idx].horse.userType;

				if (ut == DOCMParam.USER_TYPE.USER_TYPE_RACE_USERSIMULATED)
				{
					DOCMINIT_CS_RESULT.Entry entry = pluginImport_.GetRaceInitOut().entries[idx];
					_NetTask.RaceUserData raceUserData = ctx.m_netRaceInitData.mRaceUserData[idx];

					if (MaxHorse <= numClub0Members_)
					{
						numClub1Members_++;
					}
					else
					{
						numClub0Members_++;
					}

					members_[member++].set(idx, entry, raceUserData);
				}
			}

			setOnClickChangeClub(0 < numClub1Members_, onClickChangeClub, onClickChangeClub);
		}
	}

	public void terminate()
	{
		Destroy(background_);

		setVisible(false);
	}

	/// <summary>
	/// Rewrites the countdown every frame from the parent's match timer, floored to whole seconds.
	/// </summary>
	void Update()
	{
		StringBuilder sb = GameStatic.getTempStrBuilder();

		sb.AppendFormat("{0}秒", Mathf.FloorToInt(parent_.getMatchTimer()));
		textTime_.Text = sb.ToString();
	}

	/// <param name="raceCamera"></param>
	/// <param name="input"></param>
	public void initialize(Camera raceCamera, CustomInput input, RaceModeCtrl parent)
	{
		raceCamera_ = raceCamera;
		parent_ = parent;

		guiCamera_ = UIManager.instance.uiCameras[0].camera;
	}

	/// <param name="visible"></param>
	public void setVisible(bool visible)
	{
		// Every horse is first made active and put back at the position saved in Start. When the
		// screen is shown, changeClub then places the current club's horses and hides the other
		// club's.
		HorseMove[] horseMoves = raceBeforeSetting_.getHorseMoves();

		for (int i = 0; i < horseMoves.Length; i++)
		{
			horseMoves[i].gameObject.SetActive(true);
			horseMoves[i].resetTrans();
			horseMoves[i].transform.localPosition = horsePosition_;
			horseMoves[i].transform.localRotation = Quaternion.identity;
			horseMoves[i].transform.localScale = Vector3.one;
		}

		if (visible)
		{
			content_.SetActive(true);

			raceCamera_.gameObject.SetActive(false);

			setCourseVisible(false);

			bool active;
			if (null != raceBeforeSetting_.cvcMatcingResult_)
			{
				active = true;
			}
			else
			{
				// Without a matching result, switching is offered only when some entry has spilled
				// into the second group.
				active = 0 < numClub1Members_;
			}
			setOnClickChangeClub(active, onClickChangeClub, onClickChangeClub);

			changeClub();
		}
		else
		{
			content_.SetActive(false);

			setCourseVisible(true);

			raceCamera_.gameObject.SetActive(true);
		}
	}

	private void onClickNext(IUIObject obj)
	{
		parent_.onNextRaceMatchInfo(1);
	}

	private void onClickGateIn(IUIObject obj)
	{
		parent_.onNextRaceMatchInfo(2);
	}

	private void onClickChangeClub(IUIObject obj)
	{
		_NetTask.CvCMatchingRepPacket matchingResult = raceBeforeSetting_.cvcMatcingResult_;
		// The side changes only when there is a second club to show. The redraw runs in either
		// case.
		if (null != matchingResult || 0 < numClub1Members_) current_ = (current_ == mine_) ? opposite_ : mine_;

		changeClub();
	}

	private void changeClub()
	{
		_NetTask.CvCMatchingRepPacket matchingResult = raceBeforeSetting_.cvcMatcingResult_;

		if (current_ == mine_)
		{
			bgRivalClub_.GetComponent<Renderer>().material.color = new Color(81f / 255f, 151f / 255f, 255f / 255f);	// 0x5197ff
		}
		else
		{
			bgRivalClub_.GetComponent<Renderer>().material.color = new Color(255f / 255f, 106f / 255f, 81f / 255f);		// 0xff6a51
		}

		GameContext ctx = GameContext.instance;
		// This match-type colour overrides the per-side colour chosen above.
		if (ctx.mIsWorldGrowMatch || ctx.mIsWorldRankMatch || ctx.mIsPrivateMatch)
		{
			bgRivalClub_.GetComponent<Renderer>().material.color = new Color(255f / 255f, 144f / 255f, 25f / 255f);	// 0xff9019
		}

		if (null != matchingResult)
		{
			_NetTask.ClubInfo clubInfo = matchingResult.mClubInfo[current_];

			textClubName_.Text = clubInfo.mClubName;
			// The scale is reset to one before auto-scaling, so each club name is fitted from the
			// same starting size.
			textClubName_.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			DOCMStringUtil.raceNameAutoScale(textClubName_.Text, textClubName_.gameObject, 7);
			// The league enum is shown as its integer value.
			textLeagueRank_.Text = ((int)clubInfo.mLeagueInfo.mLeague).ToString();
			if (current_ == mine_)
			{
				textLeagueRankName_.Text = ctx.mIsReplay ? "CLUB1" : "YOUR CLUB";
				textLeagueRankName_.Color = new Color(39f / 255f, 69f / 255f, 165f / 255f);		// 0x2745a5
			}
			else
			{
				textLeagueRankName_.Text = ctx.mIsReplay ? "CLUB2" : "RIVAL CLUB";
				textLeagueRankName_.Color = Color.red;
			}
		}
		else
		{
			textClubName_.gameObject.SetActive(false);
			textLeagueRank_.gameObject.SetActive(false);
			textLeagueRankName_.gameObject.SetActive(false);
		}

		HorseMove[] horseMoves = raceBeforeSetting_.getHorseMoves();

		float angle = 180.0f;

		int x = 0;
		int y = 0;

		// The current club's slots start at 0 when it is mine_ and at MaxHorse otherwise; the
		// second loop below uses the opposite offset.
		int offset = (current_ == mine_) ? 0 : MaxHorse;
		int count = (current_ == mine_) ? numClub0Members_ : numClub1Members_;
		for (int i = 0; i < count; i++)
		{
			// interval unit
			Vector3 pos = Vector3.zero;
			// Horses sit four to a row and turn a further OffsetAngle for each column. For
			// example, i = 5 gives x = 1, y = 1: pos = (22.5 − 47.7, 105.37 − 38.7) = (−25.2,
			// 66.67), with a yaw of 187.4°.
			pos.x = (UnitX * x) - CenterX;
			pos.y = CenterY - (UnitY * y);
			pos.z = Z;

			int idx = offset + i;
			int horseID = members_[idx].getID();
			horseMoves[horseID].gameObject.SetActive(true);
			horseMoves[horseID].transform.localPosition = pos;
			horseMoves[horseID].transform.localRotation = Quaternion.Euler(0.0f, (angle + (x * OffsetAngle)), 0.0f);

			horseMoves[horseID].setMatchInfo();

			x++;

			if (4 <= x)
			{
				x = 0;
				y++;
			}

			// Row i of the info panel always matches the i-th horse of the current club.
			// show(true) must come before set, because show writes a fixed owner-name text that
			// set then replaces.
			memberInfoes_[i].show(true);
			memberInfoes_[i].set(members_[idx].getEntry(), members_[idx].getRaceUserData());
		}

		for (int i = count; i < MaxHorse; i++)
		{
			memberInfoes_[i].show(false);
		}

		offset = (current_ == mine_) ? MaxHorse : 0;
		count = (current_ == mine_) ? numClub1Members_ : numClub0Members_;
		for (int i = 0; i < count; i++)
		{
			int horseID = members_[offset + i].getID();
			horseMoves[horseID].gameObject.SetActive(false);
		}
	}
}
