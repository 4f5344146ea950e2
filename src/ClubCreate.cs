/*
 * Drives the club create/edit form: Start wires button sounds and handlers, sets the default texts
 * and shows the current policy and recruitment choices. Arrow buttons cycle those two values with
 * wraparound, and each text field shows a live character count against its limit. With a close
 * button present, OK checks the name and asks for confirmation before calling
 * Scene_Club.createClub; without one, OK sends the profile and choices through manageClub under
 * the stored club name. set must be called with the owning Scene_Club before any button that uses
 * parent_ is pressed.
 */
using UnityEngine;
using System;
using System.Text;

public class ClubCreate : MonoBehaviour
{
    public const int MaxClubNameLength		= 15;						//クラブ名の最大文字数
    public const int MaxClubProfileLength	= 50;						//プロフィールの最大文字数
	
	public UIButton		buttonClose_;
	
	public UIButton		buttonOK_;
	
	public SpriteText	textPolicy_;
	public UIButton		buttonPolicyLeft_;
	public UIButton		buttonPolicyRight_;
	
	public SpriteText	textRecruite_;
	public UIButton		buttonRecruiteLeft_;
	public UIButton		buttonRecruiteRight_;
	
	public CustomTextField	textFieldClubName_;
	public CustomTextField	textFieldClubProfile_;
	
	public SpriteText	textClubNameLength_;
	public SpriteText	textClubProfileLength_;
	
	private Scene_Club parent_;
	/// <summary>
	/// Stored as the enum and cast to int, both to index GameStatic.ClubPolcyName and to step
	/// through clampPolicy.
	/// </summary>
	private _NetTask.CLUB_PLAY_ATTR clubPolicy_ 		= _NetTask.CLUB_PLAY_ATTR.CLUB_PLAY_ATTR_EASY;				//入会の条件
	private _NetTask.CLUB_RECRUIT_STATE clubRecruite_	= _NetTask.CLUB_RECRUIT_STATE.CLUB_RECRUIT_STATE_WELCOME;				//入会の募集
	
	void		Start()
	{
		GameContext context = GameContext.instance;
		AudioDB audioDB 				= context.mAudioDB;
		AudioSource audioOnClickSelect 	= audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		buttonOK_.soundOnClick			= audioOnClickSelect;
		buttonPolicyLeft_.soundOnClick	= audioOnClickSelect;
		buttonPolicyRight_.soundOnClick	= audioOnClickSelect;
		buttonRecruiteLeft_.soundOnClick	= audioOnClickSelect;
		buttonRecruiteRight_.soundOnClick	= audioOnClickSelect;
		
		// The close button is optional, and its absence also selects the manage path in
		// onClickCreate.
		if (null != buttonClose_)
		{
			buttonClose_.soundOnClick	= audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
			buttonClose_.SetValueChangedDelegate(onClickClose);
		}
		
		buttonOK_.SetValueChangedDelegate(onClickCreate);
		buttonPolicyLeft_.SetValueChangedDelegate(onClickPolicyLeft);
		buttonPolicyRight_.SetValueChangedDelegate(onClickPolicyRight);
		buttonRecruiteLeft_.SetValueChangedDelegate(onClickRecruiteLeft);
		buttonRecruiteRight_.SetValueChangedDelegate(onClickRecruiteRight);
		
		textFieldClubName_.Text		= String.Empty;
		setLengthText(textFieldClubName_, textClubNameLength_, MaxClubNameLength);
		
		textFieldClubProfile_.Text	= "クラブを作りました。宜しくお願いします。";
		setLengthText(textFieldClubProfile_, textClubProfileLength_, MaxClubProfileLength);
		
		if (null != textFieldClubName_)
		{
			textFieldClubName_.setValueChangedDelegate(onChangedClubName);
		}
		
		textFieldClubProfile_.setValueChangedDelegate(onChangedClubProfile);
		
		setPolicy();
		
		setRecruite();
	}
	
	/// <summary>
	/// Reloads the form from the user's stored club info after a management reply, then redraws
	/// both choice labels.
	/// </summary>
	private void setClubInfo()
	{
		GameContext context						= GameContext.instance;
		_NetTask.ClubInfo clubInfo				= context.mUserData.mClubInfo;
		
		textFieldClubName_.Text					= clubInfo.mClubName;
		
		clubPolicy_								= clubInfo.mPlayAttr;
		
		clubRecruite_							= clubInfo.mRecruitState;
		
		setPolicy();
		
		setRecruite();
	}
	
	private void setPolicy()
	{
		textPolicy_.Text						= GameStatic.ClubPolcyName[(int)clubPolicy_];
	}
	
	public static _NetTask.CLUB_PLAY_ATTR clampPolicy(int t)
	{
		// Wraps within 1 to 4: stepping left from 1 gives 0 and returns 4, and stepping right from
		// 4 gives 5 and returns 1.
		if(t < 1) t = 4;
		else if(4 < t) t = 1;
		return (_NetTask.CLUB_PLAY_ATTR)t;
	}
	
	private void onClickPolicyLeft(IUIObject obj)
	{
		clubPolicy_ = clampPolicy((int)clubPolicy_ - 1);
		setPolicy();
	}
	
	private void onClickPolicyRight(IUIObject obj)
	{
		clubPolicy_ = clampPolicy((int)clubPolicy_ + 1);
		setPolicy();
	}
	
	private void setRecruite()
	{
		textRecruite_.Text						= GameStatic.ClubRecruitName[(int)clubRecruite_];
	}
	
	public static _NetTask.CLUB_RECRUIT_STATE clampRecruite(int t)
	{
		// Wraps the same way over 1 to 3, so 0 becomes 3 and 4 becomes 1.
		if(t < 1) t = 3;
		else if(3 < t) t = 1;
		return ((_NetTask.CLUB_RECRUIT_STATE)t);
	}
	
	public static void setLengthText(CustomTextField text, SpriteText length, int maxLength)
	{
		StringBuilder builder	= GameStatic.getTempStrBuilder();
		string str				= text.Text;
		// Counts the characters of the current text, so 7 characters in the name field show as
		// 7/15.
		builder.AppendFormat("{0}/{1}", str.Length, maxLength);
		length.Text				= builder.ToString();
	}
	
	private void onClickRecruiteLeft(IUIObject obj)
	{
		clubRecruite_ = clampRecruite((int)clubRecruite_ - 1);
		setRecruite();
	}
	
	private void onClickRecruiteRight(IUIObject obj)
	{
		clubRecruite_ = clampRecruite((int)clubRecruite_ + 1);
		setRecruite();
	}
	
	public void set(Scene_Club parent)
	{
		this.parent_ = parent;
	}
	
	private void onClickClose(IUIObject obj)
	{
		// Returns to whatever state Scene_Club recorded before this one, passing this object along
		// with the change.
		parent_.setState(parent_.getPrevState(), this.gameObject);
	}

	private void onClickCreate(IUIObject obj)
	{
		string club_profile							= textFieldClubProfile_.Text;
		if(null != buttonClose_)
		{
			CommonDialog.CommonDialogDB dialogdb 	= GameContext.instance.mCommonDialogDB;
			string club_name						= textFieldClubName_.Text;
			// An empty name stops here with an error dialog, and no request is sent.
			if (string.IsNullOrEmpty(club_name))
			{
				dialogdb.createDialog(CommonDialog.ID.ClubErrorNoClubName, CommonDialog.onClickDefault);
				return;
			}
			// The confirm dialog's parameter slots are reused to carry the club name, the policy
			// name and the recruitment name.
			dialogdb.setString(CommonDialog.ParamID.OwnerName, club_name);
			dialogdb.setString(CommonDialog.ParamID.HorseName, GameStatic.ClubPolcyName[(int)clubPolicy_]);
			dialogdb.setString(CommonDialog.ParamID.SexType, GameStatic.ClubRecruitName[(int)clubRecruite_]);
			dialogdb.createDialog(CommonDialog.ID.ClubCreateConfirm, onClickCreateDialog);
		}
		else
		{
			GameContext context						= GameContext.instance;
			// Keeps the stored club name; only the profile, policy and recruitment come from the
			// form.
			parent_.manageClub(context.mUserData.mClubInfo.mClubName, club_profile, clubPolicy_, clubRecruite_, onResultManageClub);
		}
	}
	
	private void onClickCreateDialog(GameObject dialog, int buttonNo)
	{
		// Any non-negative button closes the dialog, but only button 1 starts creation, reading
		// both fields again at that moment.
		if (0 <= buttonNo)
		{
			Destroy(dialog);
			
			if (1 == buttonNo)
			{
				string club_name			= textFieldClubName_.Text;
				string club_profile			= textFieldClubProfile_.Text;
				parent_.createClub(onResultCreate, club_name, club_profile, clubPolicy_, clubRecruite_);
			}
		}
	}
	
	private void onClickCreateSuccess(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			Destroy(dialog);
			
			// Flags the parent for a reset before returning to the main state.
			parent_.setNeedReset();
			parent_.setState(Scene_Club.State_Main, this.gameObject);
		}
	}
	
	private void onResultCreate(int result)
	{
		// Only a positive result shows the success dialog; any other result leaves the form open
		// with no message here.
		if (0 < result)
		{
			GameContext.instance.mCommonDialogDB.createDialog(CommonDialog.ID.ClubCreateSuccess, onClickCreateSuccess);
		}
	}
	
	private void onResultManageClub(_NetTask.ClubManagementRepPacket result)
	{
		// A null reply leaves the form as it is.
		if (null != result)
		{
			setClubInfo();
		}
	}
	
	private void onChangedClubName(IUIObject obj)
	{
		setLengthText(textFieldClubName_, textClubNameLength_, MaxClubNameLength);
	}
	
	private void onChangedClubProfile(IUIObject obj)
	{
		setLengthText(textFieldClubProfile_, textClubProfileLength_, MaxClubProfileLength);
	}
}
