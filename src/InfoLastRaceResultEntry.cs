/*
 * One row of the last race results for Scene_InfoFriend. It shows finishing order, horse and
 * owner, sex, time or margin and popularity, tints the row by the horse's relation to the player,
 * and shows visit and friend request buttons to match. set fills the row and spawns a coloured
 * background from colorPrefab_. updateType replaces that background and recomputes the buttons and
 * colours when the relation changes. Type values index both Colors and colorPrefab_, so those
 * arrays must follow the enum's order.
 */
using UnityEngine;
using System;


public class InfoLastRaceResultEntry : MonoBehaviour
{
	public enum Type
	{
		Mine,
		Friend,
		Rival,
		CPU,
	}

	private const float ButtonShowZ = -0.4f;
	private static readonly Vector3 ColorBasePos = new Vector3(
		0.0f,
		3.717812f,
		-0.2f);
	/// <summary>
	/// Indexed by (int)Type, so it needs one entry per enum member, in enum order.
	/// </summary>
	private static readonly Color[] Colors = new Color[]
	{
		new Color32(0xff, 0xe6, 0x00, 0xff),	// Mine
		new Color32(0x6e, 0xe6, 0x91, 0xff),	// Friend
		new Color32(0xf0, 0xb4, 0xc8, 0xff),	// Rival
		new Color32(0x96, 0x96, 0x96, 0xff),	// CPU
	};

	public SpriteText order_;
	public SpriteText horseName_;
	public SpriteText ownerName_;
	public SpriteText sex_;
	public SpriteText time_;
	public SpriteText popularity_;
	public SpriteText record_;
	public SimpleSprite icon_;
	public UIButton apply_;
	public UIButton visit_;
	/// <summary>
	/// Also indexed by (int)Type, so it needs at least four prefabs, in enum order.
	/// </summary>
	public GameObject[] colorPrefab_;

	private _NetTask.LastRaceResultOne data_ = null;
	private Scene_InfoFriend parent_ = null;
	private GameObject colorBase_ = null;

	////////////////////////////////////////////////////////////////////////////
    //== public Method ==
	public _NetTask.LastRaceResultOne Data { get { return this.data_; } }

    public void set(_NetTask.LastRaceResultOne data, Scene_InfoFriend parent, uint time, Type type)
    {
        this.data_ = data;
        this.parent_ = parent;
		
		Texture2D icon = IconCaches.instance.find(data.mUserID);
		ObjectUtil.setTextureToSprite(this.icon_, icon);
		
		// mRank is zero-based: rank 0 displays 1 followed by the finishing-order suffix.
		this.order_.Text = (data.mRank + 1).ToString() + "着";
		this.horseName_.Text = data.mHorseName;
		this.ownerName_.Text = data.mUserName;
		
		this.sex_.Text = DOCMStringUtil.getSexTypeStr((DOCMParam.SEX_TYPE)data.mSexType);
		this.record_.Text = string.Empty;
		
		// The winner (rank 0) shows the race time passed in. Every other row shows its margin from
		// mDiff, so rank 2 shows a margin, not a time.
		if (data.mRank > 0)
		{
			this.time_.Text = DOCMStringUtil.getDiffEnumStr(data.mDiff);
		}
		else
		{
			this.time_.Text = DOCMStringUtil.getTimeString(time);
		}

		// mFavorite is also zero-based, so 0 displays as 1 followed by the popularity suffix.
		this.popularity_.Text = (data.mFavorite + 1).ToString() + "人気";


		// 色設定
		this.colorBase_ = GameObject.Instantiate(this.colorPrefab_[(int)type]) as GameObject;
		this.colorBase_.transform.parent = this.transform;
		this.colorBase_.transform.localPosition = InfoLastRaceResultEntry.ColorBasePos;

		this.setTextColors(InfoLastRaceResultEntry.Colors[(int)type]);

		this.updateButton(type);
    }

	/// <summary>
	/// Mine and CPU rows send both buttons back to z 1 and bind nothing here. Friend rows show only
	/// Visit. Rival rows show both Visit and Apply with click sounds.
	/// </summary>
	private void updateButton(Type type)
	{
		if (type == Type.CPU || type == Type.Mine)
		{
			Scene_InfoFriend.SetObjectZ(this.apply_.gameObject, 1.0f);
			Scene_InfoFriend.SetObjectZ(this.visit_.gameObject, 1.0f);

			return;
		}

		// 自分以外は直訪問に飛べる
		Scene_InfoFriend.SetObjectZ(this.visit_.gameObject, InfoLastRaceResultEntry.ButtonShowZ);
		this.visit_.SetValueChangedDelegate(this.OnClickVisit);

		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource audioForClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		this.visit_.soundOnClick = audioForClick;

		if (type == Type.Friend)
		{
			// フレンドには申請不要なので、「申請」消去
			this.apply_.RemoveValueChangedDelegate(this.OnClickApply);
			this.apply_.soundOnClick = null;
			Scene_InfoFriend.SetObjectZ(this.apply_.gameObject, 1.0f);
		}
		else
		{
			Scene_InfoFriend.SetObjectZ(this.apply_.gameObject, InfoLastRaceResultEntry.ButtonShowZ);
			this.apply_.SetValueChangedDelegate(this.OnClickApply);
			this.apply_.soundOnClick = audioForClick;
		}
	}

	public void updateType(Type type)
	{
		UIListItemContainer container = this.GetComponent<UIListItemContainer>();
		if (null != this.colorBase_)
		{
			// Destroy takes effect only at the end of the frame, so the old background is detached
			// first; otherwise ScanChildren below would still see it.
			this.colorBase_.transform.parent = null;
			GameObject.Destroy(this.colorBase_);
		}
		
		this.colorBase_ = GameObject.Instantiate(this.colorPrefab_[(int)type]) as GameObject;
		this.colorBase_.transform.parent = this.transform;
		this.colorBase_.transform.localPosition = InfoLastRaceResultEntry.ColorBasePos;
		
		// The container rescans its children after the swap, so it picks up the new background.
		container.ScanChildren();

		this.updateButton(type);

		this.setTextColors(InfoLastRaceResultEntry.Colors[(int)type]);
	}

	/// <summary>
	/// order_ is left untinted; every other text takes the relation colour.
	/// </summary>
	private void setTextColors(Color c)
	{
		this.horseName_.SetColor(c);
		this.popularity_.SetColor(c);
		this.time_.SetColor(c);
		this.ownerName_.SetColor(c);
		this.sex_.SetColor(c);
		this.record_.SetColor(c);
	}

    private void OnClickVisit(IUIObject obj)
	{
		// Clicks before set, or with no parent, do nothing.
		if ((this.parent_ != null) && (this.data_ != null))
		{
			this.parent_.OnClickVisit(this.data_);
		}
	}

	private void OnClickApply(IUIObject obj)
    {
		if ((this.parent_ != null) && (this.data_ != null))
        {
            this.parent_.OnRequestBeFriend(this.data_);
        }
	}
}
