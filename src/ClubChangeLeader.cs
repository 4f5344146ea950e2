/*
 * Shows a club's members so the player can pick one to be made leader or expelled, the mode being
 * given through set() before Start runs. Start fills the member slots from the parent scene's club
 * data and disables the leader's slot; tapping a member opens a confirmation dialog, and
 * confirming sends the management request through the parent, whose reply leads to a success or
 * error dialog. Closing returns the parent to its main state and asks it to reload if anything
 * changed.
 */
using UnityEngine;

public class ClubChangeLeader : MonoBehaviour 
{
	public const int Mode_ChangeLeader = 0;
	public const int Mode_RemoveMember = 1;
	
	/* Public.         */
	public UIButton   buttonClose_;
	public ClubMain.Member[]  members_;

	public SpriteText title_;
	/* Private.        */
	GameContext gameContext_ = null;
	Scene_Club parent_ = null;
	int mode_;
	/// <summary>
	/// Set after any successful request, so closing asks the parent to reload.
	/// </summary>
	bool changed_ = false;

	/// <summary>
	/// The member picked in onClickClubMember, used again when the confirm and result dialogs
	/// arrive.
	/// </summary>
	_NetTask.ClubMember target_;

	/// <summary>
	/// Must be called before Start, which reads parent_ and mode_.
	/// </summary>
	public void set( Scene_Club parent, int mode )
	{
		parent_ = parent;
		mode_ = mode;
	}

	void Start()
	{
		gameContext_ = GameContext.instance;

		AudioDB       audioDB         = gameContext_.mAudioDB;
		AudioSource   decideSound     = audioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );

		buttonClose_.soundOnClick = audioDB.get( AudioDB.Category.System, (int)AudioDB.System.window_close_a );

		buttonClose_.SetValueChangedDelegate( onClickClose );

		initializeMemberEntries();

		if(mode_ == Mode_ChangeLeader)
		{
			title_.Text = "リーダーに任命したいオーナーを選択してください";
		}
		else
		{
			title_.Text = "除名したいメンバーを選んでください";
		}

		IconCaches iconCaches = IconCaches.instance;
		_NetTask.ClubData clubData = parent_.getClubData();
		
		// Fills only as many slots as both the data and the slot array allow.
		int numMembers = Mathf.Min( clubData.mMember.Length, members_.Length );
		
		for( int i = 0; i < numMembers; ++i )
		{
			ClubMain.Member me = members_[ i ];
			// A user ID of 0 marks an empty slot, which is hidden.
			if( 0 == clubData.mMember[ i ].mUserID )
			{
				me.object_.SetActive( false );
			}
			else
			{
				me.set( clubData.mMember[ i ] );
				
				// The leader's slot is disabled in both modes.
				if( _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER == clubData.mMember[ i ].mRoll )
				{
					ObjectUtil.enableButton2( false, me.object_.GetComponent<UIButton>() );
				}
				
				me.setIcon( clubData.mMember[ i ], iconCaches );
			}
		}
	}

	void initializeMemberEntries()
	{
		gameContext_ = GameContext.instance;

		AudioDB       audioDB         = gameContext_.mAudioDB;
		AudioSource   decideSound     = audioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );

		int i = 0;
		foreach( ClubMain.Member member in members_ )
		{
			// Gives each slot its array index, which comes back as click Data and indexes mMember.
			member.initialize( i, onClickClubMember, decideSound);
			++i;
		}
	}

	void onClickClose( IUIObject obj )
	{
		if( changed_ )
		{
			parent_.setNeedReset();
		}
		
		parent_.setState( Scene_Club.State_Main, gameObject );
	}

	void onClickClubMember( IUIObject obj )
	{
		_NetTask.ClubData clubData = parent_.getClubData();
		if(null == clubData) return;

		if( obj.Data is int )
		{
			int index = (int)obj.Data;
			
			uint userID = clubData.mMember[ index ].mUserID;
			
			// An empty slot ignores taps.
			if( 0 == userID )
			{
				return;
			}
			
			target_ = clubData.mMember[ index ];

			CommonDialog.CommonDialogDB commonDialogDB = gameContext_.mCommonDialogDB;
			commonDialogDB.setString( CommonDialog.ParamID.OwnerName, clubData.mMember[ index ].mUserName );
			CommonDialog.ID dialogID = (mode_ == Mode_ChangeLeader) ? CommonDialog.ID.ClubChangeLeaderConfirm : CommonDialog.ID.ClubManageConfirm;
			
			gameContext_.mCommonDialogDB.createDialog( dialogID, onClickManage );
		}
	}
	
	void onClickManage( GameObject dialog, int buttonNo )
	{
		if( 0 <= buttonNo )
		{
			Destroy (dialog);
			// Button 1 confirms; the permission check runs again before the request is sent.
			if (buttonNo == 1)
			{
				if( ! ClubMain.canManageClubMemberStatic() )
				{
					return;
				}
				_NetTask.CLUB_MNG_REQ reqType = mode_ == Mode_ChangeLeader ? _NetTask.CLUB_MNG_REQ.CLUB_MNG_DEVOLVE : _NetTask.CLUB_MNG_REQ.CLUB_MNG_EXPEL;
				parent_.manageClub( gameContext_.mUserData.mClubInfo.mClubID, target_.mUserID, reqType, onResult );
			}
		}
	}
	
	void onResult( _NetTask.ClubManagementRepPacket result )
	{
		CommonDialog.CommonDialogDB commonDialogDB = gameContext_.mCommonDialogDB;

		// A null result means failure; only the change-leader mode shows an error dialog for it.
		if( null != result )
		{
			changed_ = true;
			commonDialogDB.setString(CommonDialog.ParamID.OwnerName, target_.mUserName);
			CommonDialog.ID dialogID = (mode_ == Mode_ChangeLeader) ? CommonDialog.ID.ClubChangeLeaderSuccess : CommonDialog.ID.ClubManageSuccess;
			commonDialogDB.createDialog(dialogID, onClickManageSuccess);
		}
		else
		{
			if(mode_ == Mode_ChangeLeader)
			{
				commonDialogDB.setString(CommonDialog.ParamID.OwnerName, target_.mUserName);
				commonDialogDB.createDialog(CommonDialog.ID.ClubErrorChangeLeader, CommonDialog.onClickDefault);
			}
		}
	}

	void onClickManageSuccess( GameObject dialog, int buttonNo )
	{
		if( 0 <= buttonNo )
		{
			Destroy (dialog);
			// A leader change closes the screen; an expulsion stays open and disables the expelled
			// member's slot so it cannot be picked again.
			if(mode_ == Mode_ChangeLeader)
			{
				onClickClose(null);
			}
			else
			{
				//削除した場合、ボタンを触れないようにする
				_NetTask.ClubData data = parent_.getClubData();
				int numMembers = Mathf.Min( data.mMember.Length, members_.Length );
				
				for( int i = 0; i < numMembers; ++i )
				{
					ClubMain.Member me = members_[ i ];
					if( data.mMember[ i ].mUserID == target_.mUserID )
					{
						ObjectUtil.enableButton2( false, me.object_.GetComponent<UIButton>() );
						break;
					}
				}
			}
		}
	}
}
