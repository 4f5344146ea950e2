/*
 * Fills one club list row from a club info record; its detail button opens a club main view for
 * that club and hides the list until that view calls back. set must run before a click, and the
 * parent needs a FindClub component.
 */
using UnityEngine;

public class ClubInfoEntry: MonoBehaviour
{		
	public GameObject clubMainPrefab_;	
	public SimpleSprite clubIcon_;
	public SpriteText clubName_;
	public SpriteText clubPolicy_;
	public SpriteText clubRecruite_;
	public SpriteText clubNumMembers_;
	public SpriteText leagueName_;
	public UIButton buttonDetail_;	

	_NetTask.ClubInfo clubInfo_ = null;
	public _NetTask.ClubInfo Info {get{return clubInfo_;}}

	public void set(_NetTask.ClubInfo clubInfo, GameObject parent)
	{
		clubInfo_ = clubInfo;
		parent_ = parent;
		clubName_.Text = clubInfo_.mClubName;
		clubPolicy_.Text = GameStatic.ClubPolcyName[(int)clubInfo_.mPlayAttr];
		clubRecruite_.Text = GameStatic.ClubRecruitName[(int)clubInfo.mRecruitState];
		leagueName_.Text = ((int)clubInfo_.mLeagueInfo.mLeague).ToString();
		var tempSB = GameStatic.getTempStrBuilder();
		// Members are shown against a fixed cap, so 5 members gives 5/8.
		tempSB.AppendFormat ("{0}/8", clubInfo_.mUserNum);
		clubNumMembers_.Text = tempSB.ToString();
	}
	
	// Use this for initialization
	void Start () {
		var gameContext = GameContext.instance;	
		var audioDB = gameContext.mAudioDB;
		var audioDef = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonDetail_.soundOnClick = audioDef;

		buttonDetail_.SetValueChangedDelegate(onClickDetail);
	}

	GameObject parent_ = null;
	
	void onClickDetail(IUIObject obj)
	{
		if(clubInfo_ != null)
		{
			var proc = Instantiate(clubMainPrefab_) as GameObject;
			proc.GetComponent<ClubMain>().set(parent_.GetComponent<FindClub>().getSceneClub(), clubInfo_, onFinishClubInfo);
			// Parenting to the list's own parent keeps the new view active when the list is
			// deactivated below.
			proc.transform.parent = parent_.transform.parent;
			ObjectUtil.setLocalPosZ(proc, -4f);

			parent_.SetActive(false);
		}
	}

	/// <summary>
	/// The icon argument is ignored; only the list is shown again.
	/// </summary>
	void onFinishClubInfo(Texture2D clubIcon)
	{
		parent_.SetActive(true);
	}
}
