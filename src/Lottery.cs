/*
 * Drives one gatcha panel that offers either a single draw or a pair of draws of the same gatcha.
 * set stores the offers in the three GatchaSet slots: a pair fills gatchaSet0_ and gatchaSet1_,
 * and a single offer fills gatchaSet2_. getGatchaSet then maps buy button index 0 and 1 onto
 * whichever slots are in use, keyed on whether gatchaSet1_ has info. Buy, list and added-bonus
 * clicks are forwarded to the IScene_Gatcha parent, and selected_ records which buy button was
 * pressed so the IGatchaInfo accessors answer for that offer. The parent refreshes texts, limits
 * and button states by calling update or updateKakuhen through IGatchaInfo.
 */
using UnityEngine;
using System;
using System.Text;

public class Lottery : MonoBehaviour, IGatchaInfo
{
	public IScene_Gatcha	parent_ = null;
	public UIButton			listButton_ = null;
	public UIButton			listButton2_ = null;
	public UIButton			addedButton_ = null;
	public UIButton			buyButton_ = null;
	public SpriteText		name_ = null;
	public SpriteText		comment_ = null;
	public SimpleSprite		image_ = null;
	public SimpleSprite		payIcon_ = null;
	public SpriteText		numGatchaTicketText_ = null;
	public SpriteText		numLimit0_ = null;
	public SpriteText		numLimit1_ = null;
	public Texture2D		dpIcon_ = null;
	public Texture2D		cpIcon_ = null;
	public SpriteText		numMileage_ = null;

	/// <summary>
	/// Binds one offer's info_ to its buy button, count text and pay icon. parent_ must be set
	/// before the update methods run, because they read icons and ticket counts from it. An info_
	/// of null marks the slot as unused.
	/// </summary>
	[Serializable]
	public class GatchaSet
	{
		public Lottery				parent_ = null;
		[SerializeField]
		public UIButton				buyButton_ = null;
		[SerializeField]
		public SpriteText			numTickets_ = null;
		[SerializeField]
		public SpriteText			numPayObjects__ = null;
		[SerializeField]
		public SimpleSprite			payIcon_ = null;
		public _NetTask.GatchaInfo	info_ = null;
		public bool isActive()
		{
			return (null != info_);
		}
		public void setActive(bool active)
		{
			buyButton_.gameObject.SetActive(active);
		}
		/// <summary>
		/// Makes the same choice as getPayObject but with threshold 1 instead of 0, so it gives the
		/// price that applied before the latest draw. For a first-sale gatcha with mUserDrawCount
		/// 1, this returns mPaySale while getPayObject already returns mPay.
		/// </summary>
		public _NetTask.ObjectData getPrevPayObject()
		{
			if ((info_.mGatchaType & _NetTask.GATCHA_TYPE.GATCHA_TYPE_FIRST_SALE) != 0 && info_.mUserDrawCount <= 1)
			{
				return info_.mPaySale;
			}
			return info_.mPay;
		}
		public _NetTask.ObjectData getPayObject()
		{
			return		Lottery.getPayObject(info_);
		}
		/// <summary>
		/// Writes the bulk prefix only for multi-draw offers, then the price amount. For example,
		/// mBulkNum 10 with a price of 3000 gives "10連 3000", and mBulkNum 1 gives just "3000".
		/// </summary>
		public void updatePayNumText()
		{
			StringBuilder stb = GameStatic.getTempStrBuilder();
			if (1 < info_.mBulkNum)
			{
				stb.AppendFormat("{0}連 ", info_.mBulkNum);
			}
			_NetTask.ObjectData obj = getPayObject();
			stb.Append(obj.mNum);

			buyButton_.Text = stb.ToString();

			// The icon is reloaded here only when the price object changed with the last draw,
			// such as the switch from sale price to normal price after the first draw; set calls
			// setPayIcon directly.
			_NetTask.ObjectData prevObj = getPrevPayObject();
			if (prevObj != obj)
			{
				setPayIcon();
			}
		}
		/// <summary>
		/// Picks the icon by the price's object type: the two currency textures held by the
		/// Lottery, dedicated loaders for types 2102 and 2104, and an ObjectParam lookup for every
		/// other type. When that lookup fails, the sprite keeps its previous texture.
		/// </summary>
		public void setPayIcon()
		{
			_NetTask.ObjectData obj = getPayObject();
			if (obj.mObjectType == (uint)_NetTask.OBJECT_TYPE.CARROT_PIECE)
			{
				ObjectUtil.setTextureToSprite(payIcon_, parent_.cpIcon_);
			}
			else if (obj.mObjectType == (uint)_NetTask.OBJECT_TYPE.DREAM_COIN)
			{
				ObjectUtil.setTextureToSprite(payIcon_, parent_.dpIcon_);
			}
			else if (obj.mObjectType == (uint)_NetTask.OBJECT_TYPE.RACE_HORSE)
			{
				ObjectParam objParam = GameContext.instance.mObjectParam;
				ObjectParam.ObjectInfo objInfo;
				if (objParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out objInfo))
				{
					Texture2D tex = IconTextureLoader.loadItem(objInfo);
					ObjectUtil.setTextureToSprite(payIcon_, tex);
				}
			}
			else if (obj.mObjectType == 2102)
			{
				Texture2D tex = IconTextureLoader.loadUmakoChoco();
				ObjectUtil.setTextureToSprite(payIcon_, tex);
			}
			else if (obj.mObjectType == 2104)
			{
				Texture2D tex = IconTextureLoader.loadUmaoCookie();
				ObjectUtil.setTextureToSprite(payIcon_, tex);
			}
			else 
			{
				ObjectParam objParam = GameContext.instance.mObjectParam;
				ObjectParam.ObjectInfo objInfo;
				if (objParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out objInfo))
				{
					Texture2D tex = IconTextureLoader.loadItem(objInfo);
					ObjectUtil.setTextureToSprite(payIcon_, tex);
				}
			}
		}

		/// <summary>
		/// Shows the owned count only when the price is paid in gatcha tickets, race tickets or
		/// types 2102 and 2104; any other price hides and clears the text. If ObjectParam has no
		/// entry for the type, the text is left as it was.
		/// </summary>
		public void updateNumGatchaTicketText()
		{
			_NetTask.ObjectData obj = getPayObject();

			if (ObjectUtil.isGatchaTicket(obj.mObjectType) ||
				ObjectUtil.isRaceTicket(obj.mObjectType) ||
				obj.mObjectType == 2102 ||
				obj.mObjectType == 2104)
			{
				StringBuilder stb = GameStatic.getTempStrBuilder();

				ObjectParam.ObjectInfo info;
				if (GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out info))
				{  
					// The format uses only argument 1, so the item name is not shown and the text
					// reads like "x3" for three owned tickets.
					stb.AppendFormat("x{1}", info.mName, parent_.getNumGatchaTicket(obj.mObjectType));
					numTickets_.gameObject.SetActive(true);
					numTickets_.Text = stb.ToString();
				}
			}
			else
			{
				numTickets_.gameObject.SetActive(false);
				numTickets_.Text = String.Empty;
			}
		}
		/// <summary>
		/// Besides setting the button state, this tints the pay icon black when disabled and white
		/// when enabled.
		/// </summary>
		public void setButtonEnable(bool enable)
		{
			ObjectUtil.enableButton(enable, buyButton_);
			payIcon_.SetColor(enable ? Color.white : Color.black);
		}
	}
	/// <summary>
	/// Slots 0 and 1 hold the pair of offers and slot 2 holds the single offer; set decides which
	/// slots are live.
	/// </summary>
	public GatchaSet gatchaSet0_ = new GatchaSet();
	public GatchaSet gatchaSet1_ = new GatchaSet();
	public GatchaSet gatchaSet2_ = new GatchaSet();
	/// <summary>
	/// The offer of the last pressed buy button, resolved through getGatchaSet.
	/// </summary>
	public _NetTask.GatchaInfo	Info
	{
		get
		{
			GatchaSet info = getGatchaSet(selected_);
			return info.info_;
		}
	}
	/// <summary>
	/// Index 0 means the left or only buy button. It resolves to gatchaSet2_ when gatchaSet1_ has
	/// no info (single offer) and to gatchaSet0_ otherwise. Index 1 is always gatchaSet1_, and any
	/// other index gives null; selected_ is only ever assigned 0 or 1.
	/// </summary>
	public GatchaSet getGatchaSet(int index)
	{
		switch (index)
		{
		case 0:
			return		(gatchaSet1_.info_ == null) ? gatchaSet2_ : gatchaSet0_;
		case 1:
			return		gatchaSet1_;
		default:
			return		null;
		}
	}
	/// <summary>
	/// Returns the offer with the larger bulk count for the list view, with ties going to
	/// gatchaSet1_; with a single offer it returns gatchaSet2_. Pair mode expects gatchaSet0_.info_
	/// to be non-null here.
	/// </summary>
	public GatchaSet getGatchaListSet()
	{
		if (gatchaSet1_.info_ == null)
		{
			return		gatchaSet2_;
		}
		else if (gatchaSet0_.info_.mBulkNum <= gatchaSet1_.info_.mBulkNum)
		{
			return		gatchaSet1_;
		}
		return			gatchaSet0_;
	}
	/// <summary>
	/// Returns the first offer for which Scene_Gatcha.findGatchaAdded reports a bonus, or null when
	/// none has one. It checks the single slot first (only in single mode), then gatchaSet1_, then
	/// gatchaSet0_.
	/// </summary>
	public GatchaSet getGatchaAddSet()
	{
		if (gatchaSet1_.info_ == null && 
			gatchaSet2_.info_ != null &&
			Scene_Gatcha.findGatchaAdded(gatchaSet2_.info_))
		{
			return		gatchaSet2_;
		}
		if (gatchaSet1_.info_ != null &&
			Scene_Gatcha.findGatchaAdded(gatchaSet1_.info_))
		{
			return		gatchaSet1_;
		}
		if (gatchaSet0_.info_ != null && 
			Scene_Gatcha.findGatchaAdded(gatchaSet0_.info_))
		{
			return		gatchaSet0_;
		}
		return			null;
	}
	/// <summary>
	/// A first-sale gatcha uses the sale price until the user has drawn once: mUserDrawCount 0
	/// gives mPaySale and 1 gives mPay. Every other gatcha uses mPay.
	/// </summary>
	public static _NetTask.ObjectData getPayObject(_NetTask.GatchaInfo info)
	{
		if ((info.mGatchaType & _NetTask.GATCHA_TYPE.GATCHA_TYPE_FIRST_SALE) != 0 && info.mUserDrawCount <= 0)
		{
			return info.mPaySale;
		}

			return info.mPay;
		}
	/// <summary>
	/// Owned counts come from the parent scene, and GatchaSet reaches them through this method.
	/// </summary>
	public uint getNumGatchaTicket(ushort type)
	{
		return (parent_.getNumGatchaTicket(type));
	}
	/// <summary>
	/// Which slot receives onBuy0 depends on getGatchaSet(0) at the moment Start runs. While
	/// gatchaSet1_.info_ is null, including before any set call, gatchaSet2_'s button is wired;
	/// after a pair has been set, gatchaSet0_'s button is.
	/// </summary>
	public 	void	Start()
	{
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource okBuy = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);

		GatchaSet gatchaSet0 = getGatchaSet(0);
		if (gatchaSet0 != null)
		{
			gatchaSet0.buyButton_.SetValueChangedDelegate(onBuy0);
			gatchaSet0.buyButton_.soundOnClick = okBuy;
		}
		GatchaSet gatchaSet1 = getGatchaSet(1);
		if (gatchaSet1 != null)
		{
			gatchaSet1.buyButton_.SetValueChangedDelegate(onBuy1);
			gatchaSet1.buyButton_.soundOnClick = okBuy;
		}
	}


	/// <summary>
	/// Index of the buy button pressed last (0 or 1). Info and the IGatchaInfo accessors resolve
	/// their offer from it.
	/// </summary>
	private int selected_ = 0;
	/// <summary>
	/// Only gatchas flagged NUM_LIMIT_USER show a limit; otherwise the text is cleared and the
	/// button enabled. With the flag, mUserLimitNum 3 and mUserDrawCount 1 show 2 remaining and
	/// keep the button enabled. Once the draw count reaches the limit, the text shows the purchased
	/// label and the button is disabled.
	/// </summary>
	private void setBuyLimit(_NetTask.GatchaInfo info, SpriteText limitText, int buttonIndex)
	{
		StringBuilder stb = GameStatic.getTempStrBuilder();
		if ((info.mGatchaType & _NetTask.GATCHA_TYPE.GATCHA_TYPE_NUM_LIMIT_USER) == 0)
		{
			limitText.Text = string.Empty;
			setButtonEnable(buttonIndex, true);
			return;
		}
		if (info.mUserDrawCount < info.mUserLimitNum)
		{
			stb.AppendFormat("お一人様残り{0}回", info.mUserLimitNum - info.mUserDrawCount);
			setButtonEnable(buttonIndex, true);
		}
		else
		{
			stb.Append("購入済み");
			setButtonEnable(buttonIndex, false);
		}

		limitText.Text = stb.ToString();
	}
	/// <summary>
	/// In single mode, numLimit0_ is hidden and the only offer's limit goes to numLimit1_. In pair
	/// mode, each offer writes its own label. Index 0 resolves to gatchaSet2_ or gatchaSet0_ as
	/// getGatchaSet decides.
	/// </summary>
	public void updateBuyLimitNum()
	{
		GatchaSet info0 = getGatchaSet(0);
		GatchaSet info1 = getGatchaSet(1);
		if (info1.info_ == null)
		{
			numLimit0_.gameObject.SetActive(false);

			setBuyLimit(info0.info_, numLimit1_, 0);
		}
		else
		{
			setBuyLimit(info0.info_, numLimit0_, 0);
			setBuyLimit(info1.info_, numLimit1_, 1);
		}
	}
	/// <summary>
	/// Orders the pair so that info0 has the smaller or equal bulk count. For example, offers of 10
	/// and 1 draws are swapped so the 1-draw offer goes to slot 0. The name, description and banner
	/// always come from info0, which must be non-null; a null info1 selects single mode.
	/// </summary>
	public void set(_NetTask.GatchaInfo info0, _NetTask.GatchaInfo info1, IScene_Gatcha parent)
	{
		parent_ = parent;
		
		if (info0 != null && info1 != null)
		{
			if (info1.mBulkNum < info0.mBulkNum)
			{
				ObjectUtil.swap(ref info0, ref info1);
			}
		}

		name_.Text = MsgParser.getString(info0.mComment, "NAME");
		DOCMStringUtil.raceNameAutoScale(name_.Text, name_.gameObject, 10);
		// The message text marks line breaks with {$n}, which are replaced with real newlines.
		comment_.Text = MsgParser.getString(info0.mComment, "TEXT").Replace("{$n}", "\n");
		ObjectUtil.setTextureToSprite(image_, IconTextureLoader.loadGatchaIcon(info0));

		_NetTask.GatchaInfo info = null;
		if (info1 != null)
		{
			gatchaSet0_.parent_	 = this;
			gatchaSet0_.info_ = info0;
			gatchaSet0_.updatePayNumText();
			gatchaSet0_.updateNumGatchaTicketText();
			gatchaSet0_.setPayIcon();
			gatchaSet1_.parent_ = this;
			gatchaSet1_.info_ = info1;
			gatchaSet1_.updatePayNumText();
			gatchaSet1_.updateNumGatchaTicketText();
			gatchaSet1_.setPayIcon();
			gatchaSet2_.setActive(false);

			info = info1;
		}
		else
		{
			gatchaSet0_.setActive(false);
			gatchaSet1_.setActive(false);
			gatchaSet2_.parent_	 = this;
			gatchaSet2_.info_ = info0;
			gatchaSet2_.updatePayNumText();
			gatchaSet2_.updateNumGatchaTicketText();
			gatchaSet2_.setPayIcon();
			info = info0;
		}
		// The mileage text uses the pair's larger offer or the single offer. With a pair it is
		// prefixed by that offer's bulk count, e.g. "10連 " followed by the mileage; with a single
		// offer only the number is shown. Zero mileage hides the label, and this overload never
		// re-shows it.
		if (numMileage_)
		{
			if (0 < info.mMileageNum)
			{
				StringBuilder builder = GameStatic.getTempStrBuilder();
				if (info == info1)
				{
					if (1 < info.mBulkNum)
					{
						builder.AppendFormat("{0}連 ", info.mBulkNum);
					}
					else
					{
						builder.Append("1連");
					}
				}
				builder.Append(info.mMileageNum);
				numMileage_.Text = builder.ToString();
			}
			else
			{
				numMileage_.gameObject.SetActive(false);
			}
		}
		// Limits are applied after the slots are filled, because setBuyLimit enables or disables
		// buttons through getGatchaSet, whose result depends on the new info_ values.
		updateBuyLimitNum();
		setAddedButton();
	}
	public void setKakuhenFlag(bool status)
	{
		if (kakuhenFlag_obj != null)
		{
			kakuhenFlag_obj.SetActive(status);
		}
	}

	public GameObject kakuhenFlag_obj = null;

	/// <summary>
	/// Works like the three-argument set but leaves parent_ unchanged. updateKakuhen calls it with
	/// info1 null. Unlike that overload, it re-shows the mileage label whenever there is mileage.
	/// </summary>
	public void set(_NetTask.GatchaInfo info0, _NetTask.GatchaInfo info1)
	{
		if (info0 != null && info1 != null)
		{
			if (info1.mBulkNum < info0.mBulkNum)
			{
				ObjectUtil.swap(ref info0, ref info1);
			}
		}

		name_.Text = MsgParser.getString(info0.mComment, "NAME");
		DOCMStringUtil.raceNameAutoScale(name_.Text, name_.gameObject, 10);
		comment_.Text = MsgParser.getString(info0.mComment, "TEXT").Replace("{$n}", "\n");
		ObjectUtil.setTextureToSprite(image_, IconTextureLoader.loadGatchaIcon(info0));
		_NetTask.GatchaInfo info = null;
		if (info1 != null)
		{
			gatchaSet0_.parent_		=	this;
			gatchaSet0_.info_		=	info0;
			gatchaSet0_.updatePayNumText();
			gatchaSet0_.updateNumGatchaTicketText();
			gatchaSet0_.setPayIcon();
			gatchaSet1_.parent_		=	this;
			gatchaSet1_.info_		=	info1;
			gatchaSet1_.updatePayNumText();
			gatchaSet1_.updateNumGatchaTicketText();
			gatchaSet1_.setPayIcon();
			gatchaSet2_.setActive(false);

			info = info1;
		}
		else
		{
			gatchaSet0_.setActive(false);
			gatchaSet1_.setActive(false);
			// Clearing the pair slots makes getGatchaSet(0) fall back to gatchaSet2_ and makes
			// slot 1 report inactive. Resetting selected_ keeps Info and the IGatchaInfo accessors
			// on the only offer.
			gatchaSet0_.info_		=	null;
			gatchaSet1_.info_		=	null;
			selected_				=	0;
			gatchaSet2_.parent_		=	this;
			gatchaSet2_.info_		=	info0;
			gatchaSet2_.updatePayNumText();
			gatchaSet2_.updateNumGatchaTicketText();
			gatchaSet2_.setPayIcon();
			info = info0;
		}
		if (numMileage_)
		{
			if (0 < info.mMileageNum)
			{
				numMileage_.gameObject.SetActive(true);
				StringBuilder builder = GameStatic.getTempStrBuilder();
				if (info == info1)
				{
					if (1 < info.mBulkNum)
					{
						builder.AppendFormat("{0}連 ", info.mBulkNum);
					}
					else
					{
						builder.Append("1連");
					}
				}
				builder.Append(info.mMileageNum);
				numMileage_.Text = builder.ToString();
			}
			else
			{
				numMileage_.gameObject.SetActive(false);
			}
		}
		updateBuyLimitNum();
		setAddedButton();
	}
	/// <summary>
	/// With a bonus offer, the single list button is hidden and listButton2_ and addedButton_ are
	/// wired when the layout has them. The bonus label carries the bulk count, e.g. "10連おまけ！", or
	/// no count for a single draw. Without a bonus, listButton_ is wired and the other two are
	/// hidden.
	/// </summary>
	private void setAddedButton()
	{
		GatchaSet gatchaSet = getGatchaAddSet();
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource okBuy = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		if (gatchaSet != null) 
		{
			listButton_.gameObject.SetActive(false);
			if (listButton2_) 
			{
				listButton2_.SetValueChangedDelegate(OnList);
				addedButton_.SetValueChangedDelegate(OnAdded);
				listButton2_.soundOnClick = okBuy;
				addedButton_.soundOnClick = okBuy;

				StringBuilder stb = GameStatic.getTempStrBuilder();
				if (1 < gatchaSet.info_.mBulkNum)
				{
					stb.AppendFormat("{0}連おまけ！", gatchaSet.info_.mBulkNum);
				}
				else
				{
					stb.Append("おまけ！");
				}
				addedButton_.Text = stb.ToString();
			}
		}
		else 
		{
			listButton_.SetValueChangedDelegate(OnList);
			listButton_.soundOnClick = okBuy;
			if (listButton2_)
			{
				listButton2_.gameObject.SetActive(false);
				addedButton_.gameObject.SetActive(false);
			}
		}
	}

	void OnList(IUIObject obj)
	{
		parent_.OnClickGatchaListButton(this);
	}
	void OnAdded(IUIObject obj)
	{
		parent_.OnClickGatchaAddedButton(this);
	}
	/// <summary>
	/// selected_ is set before the parent is notified, so the parent's queries through IGatchaInfo
	/// see the clicked offer.
	/// </summary>
	void onBuy0(IUIObject obj)
	{
		selected_ = 0;
		parent_.OnClickGatchaButton(this);
	}
	void onBuy1(IUIObject obj)
	{
		selected_ = 1;
		parent_.OnClickGatchaButton(this);
	}

	protected void	setZ(ref GameObject obj, float z)
	{
		Vector3 pos = obj.transform.localPosition;

		pos.z = z;
		obj.transform.localPosition = pos;
	}

	/// <summary>
	/// Skips slots without info, so an unused slot's button is left untouched.
	/// </summary>
	private void setButtonEnable(int index, bool enable)
	{
		GatchaSet info = getGatchaSet(index);
		if (info.isActive())
		{
			info.setButtonEnable(enable);
		}
	}

	/// <summary>
	/// Refreshes ticket counts, purchase limits and price texts for the live slots, in that order.
	/// </summary>
	void IGatchaInfo.update()
	{
		(this as IGatchaInfo).updateNumGatchaTicketText();
		updateBuyLimitNum();
		updatePayNumText();
	}
	/// <summary>
	/// Runs the same refresh, then switches to the active kakuhen variant of the selected offer.
	/// </summary>
	void IGatchaInfo.updateKakuhen()
	{
		(this as IGatchaInfo).updateNumGatchaTicketText();
		updateBuyLimitNum();
		updatePayNumText();
		updateKakuhen();
	}

	void IGatchaInfo.updateNumGatchaTicketText()
	{
		GatchaSet gatchaSet = getGatchaSet(0);
		if (gatchaSet.isActive())
		{
			gatchaSet.updateNumGatchaTicketText();
		}
		GatchaSet gatchaSet1 = getGatchaSet(1);
		if (gatchaSet1.isActive())
		{
			gatchaSet1.updateNumGatchaTicketText();
		}
	}

	/// <summary>
	/// Reads the selected offer before set replaces it. set(kakuhen, null) switches the panel to
	/// single mode with that offer, and kakuhenFlag_obj is shown when GameContext.checkKakuhen
	/// reports true.
	/// </summary>
	private void	updateKakuhen()
	{
		GatchaSet gatchaSet = getGatchaSet(selected_);
		var	kakuhen = GameContext.instance.getActiveKakuhen(gatchaSet.info_);
		set(kakuhen, null);
		setKakuhenFlag(GameContext.instance.checkKakuhen(kakuhen));
	}

	_NetTask.GatchaInfo IGatchaInfo.getGatchaInfo()
	{
		GatchaSet gatchaSet = getGatchaSet(selected_);
		return gatchaSet.info_;
	}
	/// <summary>
	/// Returns null when no offer has a bonus.
	/// </summary>
	_NetTask.GatchaInfo IGatchaInfo.getGatchaAddInfo()
	{
		GatchaSet gatchaSet = getGatchaAddSet();
		return gatchaSet == null ? null : gatchaSet.info_;
	}
	_NetTask.ObjectData	IGatchaInfo.getPayObject()
	{
		GatchaSet gatchaSet = getGatchaSet(selected_);
		return gatchaSet.getPayObject();
	}
	_NetTask.ObjectData IGatchaInfo.getPrevPayObject()
	{
		GatchaSet gatchaSet = getGatchaSet(selected_);
		return gatchaSet.getPrevPayObject();
	}

	/// <summary>
	/// Updates the price text for both buttons, skipping slots without info.
	/// </summary>
	private void updatePayNumText()
	{
		GatchaSet gatchaSet = getGatchaSet(0);
		if (gatchaSet.isActive())
		{
			gatchaSet.updatePayNumText();
		}
		GatchaSet gatchaSet1 = getGatchaSet(1);
		if (gatchaSet1.isActive())
		{
			gatchaSet1.updatePayNumText();
		}
	}
}
