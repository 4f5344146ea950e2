/*
 * A row in the friend list that shows one friend's rank level, name, time since last play, friend
 * request status and a bravo marker, and passes its button clicks on to the owning
 * Scene_InfoFriend. The parent fills the row with setFriendData, or with setFriendDataOnSearch for
 * search results. Start reads onSearch_ to decide whether the second button deletes or sends a
 * request, so the search setter must run before Start for the request handler to be bound.
 * Elements are toggled by moving their local z, for example to 1 once a request is sent, instead
 * of being deactivated.
 */
using UnityEngine;
using System;

public class FriendListEntry : MonoBehaviour
{	
	public UIButton buttonVisit_;
	public UIButton buttonDelete_;
	public SpriteText textName_;
	public SpriteText textStatus_;
	public SimpleSprite icon_;
	public SpriteText level_;
	public SpriteText lastPlay_;
	public GameObject bravoIcon_;
    
    public Scene_InfoFriend parent_;
    /// <summary>
    /// May be null. setFriendData stores it anyway, and the bravo methods then do nothing.
    /// </summary>
    private _NetTask.FriendData data_;
	/// <summary>
	/// Kept only so it can be passed back to the parent when Visit is clicked.
	/// </summary>
	private _NetTask.APOLLO_FRIEND_REQ_TYPE type_;
	private static readonly Color RequestedColor = new Color32(0xff, 0xc8, 0x00, 0xff);
	/// <summary>
	/// Set only by setFriendDataOnSearch and never cleared in this class.
	/// </summary>
	private bool onSearch_= false;
	
	public _NetTask.FriendData FriendData { get { return data_; } }

	////////////////////////////////////////////////////////////////////////////
    //==========================================================================
    //== Unity ==
    //==========================================================================
    void Start()
    {
		this.buttonVisit_.SetValueChangedDelegate(this.OnClickVisit);

		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource audioForClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		this.buttonVisit_.soundOnClick = audioForClick;
		this.buttonDelete_.soundOnClick = audioForClick;	// 削除ボタンにも再生

		// On search rows the same button sends a friend request (setFriendDataOnSearch also
		// relabels it); on other rows it deletes the friend.
		if (this.onSearch_)
		{
			this.buttonDelete_.SetValueChangedDelegate(this.OnClickRequest);
		}
		else
		{
			this.buttonDelete_.SetValueChangedDelegate(this.OnClickDelete);
		}

    }
    //==========================================================================
    //== public Method ==
    //==========================================================================
    public void setFriendData(_NetTask.FriendData friendData, _NetTask.APOLLO_FRIEND_REQ_TYPE type, Scene_InfoFriend parent)
    {
        this.data_ = friendData;
        this.parent_ = parent;
		this.type_ = type;

		// With null data the parent and type are still stored, so clicks still reach the parent,
		// but no text is filled in.
		if (this.data_ == null)
		{
			return;
		}

		uint level;
		float exp;
		// Converts accumulated EXP into a rank; this row shows only the level output.
		DOCMStringUtil.getOwnerRankExpString(this.data_.mEXP, out level, out exp);

		this.level_.Text = level.ToString();


		// This is a shared builder, so it is cleared before use and read out with ToString before
		// anything else can touch it.
		System.Text.StringBuilder sbuilder = GameStatic.TempStrBuilder;
		sbuilder.Length = 0;
		System.DateTime lastPlayTime = DOCMTimeUtil.fromUTC(this.data_.mLastPlay);
		// The age is local now minus the last play time converted from UTC. Example: 2.5 days
		// gives TotalDays 2.5 and Days 2, formatted right-aligned to width 2 before the days-ago
		// suffix. Under 1 day uses the today text, and 30 days or more uses the fixed over-30
		// text.
		TimeSpan t = DOCMTimeUtil.getLocalNow() - lastPlayTime;
		if (t.TotalDays < 1)
		{
			sbuilder.Append("今日");
		}
		else if (t.TotalDays < 30)
		{
			sbuilder.AppendFormat("{0, 2}日前", t.Days);
		}
		else
		{
			sbuilder.Append("30日以上前");
		}
		this.lastPlay_.Text = sbuilder.ToString();


		this.textName_.Text = this.data_.mUserName;
		switch (this.data_.mFriendStatus)
		{
		case _NetTask.FRIEND_STATUS.FRIEND_STATUS_NONE:	// 未申請
			this.textStatus_.Text = "フレンド未申請";
			this.textStatus_.SetColor(Color.cyan);
			break;

		case _NetTask.FRIEND_STATUS.FRIEND_STATUS_REQUEST:	// 申請中
			this.textStatus_.Text = "フレンド申請中";
			this.textStatus_.SetColor(FriendListEntry.RequestedColor);

			if (this.onSearch_)	// 検索経由時には、申請済みなので、申請ボタンを消す
			{
				Scene_InfoFriend.SetObjectZ(this.buttonDelete_.gameObject, 1.0f);
				this.buttonDelete_.RemoveValueChangedDelegate(this.OnClickRequest);
			}

			break;

		// Any other status clears the status text and leaves its colour unchanged.
		default:
			this.textStatus_.Text = string.Empty;
			break;
		}

		// Run last so the marker reflects mBravoSendPoint of the data just stored.
		this.updateBravoStatus();
    }
	
	/// <summary>
	/// Repeats the FRIEND_STATUS_REQUEST branch of setFriendData, so a search row can show the
	/// requested state without new data.
	/// </summary>
	public void setRequested()
	{
		if (this.onSearch_)	// 検索経由時のみ申請要求可能なので、それ以外は無視
		{
			this.textStatus_.Text = "フレンド申請中";
			this.textStatus_.SetColor(FriendListEntry.RequestedColor);
			
			Scene_InfoFriend.SetObjectZ(this.buttonDelete_.gameObject, 1.0f);
			this.buttonDelete_.RemoveValueChangedDelegate(this.OnClickRequest);
		}
	}
	
	public void setFriendDataOnSearch(_NetTask.FriendData friendData, _NetTask.APOLLO_FRIEND_REQ_TYPE type, Scene_InfoFriend parent)
	{
		// Must be set before setFriendData, so its REQUEST branch knows to push back the request
		// button and unbind OnClickRequest.
		this.onSearch_ = true;
		this.setFriendData(friendData, type, parent);

		// 検索画面中は仕様が異なるので、その対策
		this.buttonDelete_.Text = "申請";
	}
    
    //==========================================================================
    //== Event Handler ==
    //==========================================================================
	public void OnClickVisit(IUIObject obj)
	{
		// Passes the row itself rather than its data, together with the request type given at
		// setup.
		this.parent_.OnClickVisit(this, this.type_);
	}

	public void OnClickDelete(IUIObject obj)
	{
		this.parent_.OnClickDelete(this.data_);
	}

	public void OnClickRequest(IUIObject obj)
	{
		// Always uses the search request type, whatever type_ the row was given.
		this.parent_.OnRequestBeFriend(this.data_, _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_FROM_SEARCH_DEFAULT);
	}
	
	////////////////////////////////////////////////////////////////////////////
	
	// アイコン反映
	public void setIconTexture(Texture2D icon)
	{
		ObjectUtil.setTextureToSprite(this.icon_, icon);
	}
	
	public void updateBravoStatus()
	{
		// With points above 0 the marker goes to z -0.4; with 0 it goes to z 1.
		if (this.data_ != null)
		{
			Vector3 offset = this.bravoIcon_.transform.localPosition;
			offset.z = this.data_.mBravoSendPoint > 0 ? -0.4f : 1;
			this.bravoIcon_.transform.localPosition = offset;
		}
	}

	/// <summary>
	/// Unlike updateBravoStatus, this forces the marker to z -0.4 without checking mBravoSendPoint.
	/// It is still skipped when no data is set.
	/// </summary>
	public void setBravoStatus()
	{
		if (this.data_ != null)
		{
			Vector3 offset = this.bravoIcon_.transform.localPosition;
			offset.z = -0.4f;
			this.bravoIcon_.transform.localPosition = offset;
		}
	}
}
