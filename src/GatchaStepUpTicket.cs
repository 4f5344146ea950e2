/*
 * Shows one step-up gacha in the gacha scene and sends its button presses back to the parent
 * scene. set stores the GatchaStepUp and the IScene_Gatcha parent, wires the buy button, and then
 * runs the IGatchaInfo update. That update refreshes the GatchaStepUp and then fills the name and
 * comment, the price and pay icon, the draw limit, the detail button and banner, the ticket count,
 * the list and bonus buttons, and the mileage. Every method reads gatchaSetUp_, so set must run
 * before anything else. Click handlers pass this object so the parent can query it through
 * IGatchaInfo.
 */
using System.Text;
using UnityEngine;

public class GatchaStepUpTicket : MonoBehaviour, IGatchaInfo
{
	public IScene_Gatcha parent_;
	public UIButton buttonList0_;
	public UIButton buttonList1_;
	public UIButton buttonAdd_;
	public UIButton buttonBuy_;
	public UIButton buttonDetail_;
	public GameObject umakoBtn_;
	public SpriteText name_;
	public SpriteText comment_;
	public SimpleSprite payIcon_;
	public SpriteText textLimit_;
	public SpriteText textNumTickets_;
	public SpriteText textStepUp_;

	public Texture2D dpIcon_;
	public Texture2D cpIcon_;
	public SpriteText numMileage_;

	GatchaStepUp gatchaSetUp_;

	public void set(GatchaStepUp gatchaSetUp, IScene_Gatcha parent)
	{
		parent_ = parent;
		gatchaSetUp_ = gatchaSetUp;

		AudioDB audioDB = GameContext.instance.mAudioDB;
		// The same system "ok" sound is used as the click sound for every button this panel wires.
		AudioSource value = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		buttonBuy_.SetValueChangedDelegate(onClickBuy);
		buttonBuy_.soundOnClick = value;

		((IGatchaInfo)this).update();
	}

	void onClickStepUpDetail(IUIObject obj)
	{
		WebView.openWebView(GameContext.createGatchaStepUpHelpURL_IdSelect(gatchaSetUp_.GatchaInfo.mStepupID), false, false, null, null);
	}

	void setAddedButton()
	{
		_NetTask.GatchaInfo gatchaSetUp = gatchaSetUp_.GatchaInfo;
		// If the scene finds an added gacha for this one, the two-button list layout is shown with
		// the bonus button. Otherwise only the single list button is shown. Handlers are attached
		// only to the buttons left visible.
		bool flag = Scene_Gatcha.findGatchaAdded(gatchaSetUp);

		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource value = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		
		if (flag)
		{
			buttonList0_.gameObject.SetActive(false);	// ガチャリスト（1つ）
			buttonList1_.gameObject.SetActive(true);	// ガチャリスト（2つ）
			buttonAdd_.gameObject.SetActive(true);		// おまけ
			buttonAdd_.Text = "おまけ！";

			buttonAdd_.soundOnClick = value;
			buttonList1_.soundOnClick = value;
			buttonAdd_.SetValueChangedDelegate(onClickAdd);
			buttonList1_.SetValueChangedDelegate(onClickList);
		}
		else
		{
			buttonList0_.soundOnClick = value;
			buttonList0_.SetValueChangedDelegate(onClickList);
			buttonList0_.gameObject.SetActive(true);
			buttonList1_.gameObject.SetActive(false);
			buttonAdd_.gameObject.SetActive(false);
		}
	}

	void setUmakobtn()
	{
		_NetTask.GatchaInfo info = gatchaSetUp_.GatchaInfo;
		GameContext context = GameContext.instance;
		buttonDetail_.SetValueChangedDelegate(onClickStepUpDetail);
		buttonDetail_.soundOnClick = context.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		// A new "texload" object with a WebTexture is created on every call. Its path is the
		// resource server URL, a slash, and the banner path, so server "X" and banner "b.png" load
		// "X/b.png".
		GameObject loadObj = new GameObject("texload");
		WebTexture t = loadObj.AddComponent<WebTexture>();
		t.path_ = GameContext.instance.mResourceServerURL + "/" + info.mBannerURL;

		t.reload();
	}

	void setNumMileage()
	{
		_NetTask.GatchaInfo info = gatchaSetUp_.GatchaInfo;

		// 残りマイレージ
		if (0 < info.mMileageNum)
		{
			numMileage_.Text = info.mMileageNum.ToString();
			numMileage_.gameObject.SetActive(true);
		}
		else
		{
			numMileage_.gameObject.SetActive(false);
		}
	}

	void setButtonBuyEnable(bool enable)
	{
		ObjectUtil.enableButton(enable, buttonBuy_);
		// The pay icon is tinted black while buying is disabled and restored to white when it is
		// enabled.
		payIcon_.SetColor(enable ? Color.white : Color.black);
	}

	void setDrawLimit()
	{
		_NetTask.GatchaInfo info = gatchaSetUp_.GatchaInfo;
		StringBuilder strBld = GameStatic.getTempStrBuilder();
		// The builder is a shared temporary, so it is emptied before this method writes to it.
		strBld.Length = 0;

		// The per-user limit applies only when bit 64 of mGatchaType is set. Otherwise the text is
		// cleared and this method leaves the buy button's state unchanged.
		if ((((int)info.mGatchaType) & 64) == 0)
		{
			textLimit_.Text = string.Empty;
		}
		else
		{
			int remain = gatchaSetUp_.getUserLimitNum();
			// With 2 draws remaining the text reads "お一人様残り2回" and buying is enabled. With 0 or
			// fewer it reads "購入済み" and buying is disabled.
			if (0 < remain) {
				strBld.AppendFormat("お一人様残り{0}回", remain);
				setButtonBuyEnable(true);
			} else {
				strBld.Append("購入済み");
				setButtonBuyEnable(false);
			}
			textLimit_.Text = strBld.ToString();
		}
	}

	void setText()
	{
		_NetTask.GatchaInfo info = gatchaSetUp_.GatchaInfo;
		// The name and body come from tagged sections of mComment. Each "{$n}" marker in the body
		// becomes a real line break.
		name_.Text = MsgParser.getString(info.mComment, "NAME");
		DOCMStringUtil.raceNameAutoScaleEx(name_.Text, name_.gameObject, 10, 0.95f);
		comment_.Text = MsgParser.getString(info.mComment, "TEXT").Replace("{$n}", "\n");
	}

	void updatePayNumText()
	{
		_NetTask.GatchaInfo info = gatchaSetUp_.GatchaInfo;
		StringBuilder strBld = GameStatic.getTempStrBuilder();
		// ××連のガチャの場合の処理
		if (1 < info.mBulkNum)
		{
			strBld.AppendFormat("{0}連 ", info.mBulkNum);
		}
		_NetTask.ObjectData objData = info.mPay;
		strBld.Append(objData.mNum);

		buttonBuy_.Text = strBld.ToString();

		setPayIcon();
	}

	void setPayIcon()
	{
		_NetTask.ObjectData objData = gatchaSetUp_.GatchaInfo.mPay;
		// The pay object's type chooses the icon. Types 1 and 2 use the assigned textures, and
		// 2102 and 2104 use dedicated loaders. Type 6 and any other type go through an ObjectParam
		// lookup, and if that lookup fails the sprite keeps its previous texture.
		if (objData.mObjectType == 1)
		{
			ObjectUtil.setTextureToSprite(payIcon_, cpIcon_);
		}
		else if (objData.mObjectType == 2)
		{
			ObjectUtil.setTextureToSprite(payIcon_, dpIcon_);
		}
		else if (objData.mObjectType == 6)
		{
			// 週末マイル前売り券
			ObjectParam objParam = GameContext.instance.mObjectParam;
			ObjectParam.ObjectInfo info;
			if (objParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objData.mObjectType, out info))
			{
				Texture2D tex = IconTextureLoader.loadItem(info);
				ObjectUtil.setTextureToSprite(payIcon_, tex);
			}
		}
		else if(objData.mObjectType == 2102){	// ウマコチョコ
			Texture2D tex = IconTextureLoader.loadUmakoChoco();
			ObjectUtil.setTextureToSprite(payIcon_, tex);
			
		}
		else if(objData.mObjectType == 2104){	// ウマオクッキー
			Texture2D tex = IconTextureLoader.loadUmaoCookie();
			ObjectUtil.setTextureToSprite(payIcon_, tex);
			
		}
		else
		{
			// ガチャ引くのにサプリ指定とか
			ObjectParam objParam = GameContext.instance.mObjectParam;
			ObjectParam.ObjectInfo info;
			if (objParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objData.mObjectType, out info))
			{
				Texture2D tex = IconTextureLoader.loadItem(info);
				ObjectUtil.setTextureToSprite(payIcon_, tex);
			}
		}
	}

	#region UI
	/// <summary>
	/// Each handler passes this object so the parent can read the gacha and pay data through
	/// IGatchaInfo.
	/// </summary>
	void onClickBuy(IUIObject obj)
	{
		parent_.OnClickGatchaButton(this);
	}

	void onClickList(IUIObject obj)
	{
		parent_.OnClickGatchaListButton(this);
	}

	void onClickAdd(IUIObject obj)
	{
		parent_.OnClickGatchaAddedButton(this);
	}
	#endregion

	#region IGatchaInfo
	void IGatchaInfo.update()
	{
		// The step-up object is updated first so that every step below reads its state after the
		// update. setDrawLimit runs after the price text because it may enable or disable the buy
		// button.
		gatchaSetUp_.update();
		setText();
		updatePayNumText();
		setDrawLimit();

		setUmakobtn();

		((IGatchaInfo)this).updateNumGatchaTicketText();

		setAddedButton();
		setNumMileage();
	}

	void IGatchaInfo.updateNumGatchaTicketText()
	{
		_NetTask.ObjectData objData = gatchaSetUp_.GatchaInfo.mPay;
		// A ticket count is shown only for gacha tickets, race tickets and types 2102 and 2104.
		// For example, owning 3 displays "x3". If the ObjectParam lookup fails, the text is left
		// as it was.
		if (ObjectUtil.isGatchaTicket(objData.mObjectType) ||
			ObjectUtil.isRaceTicket(objData.mObjectType) ||
			objData.mObjectType == 2102 || objData.mObjectType == 2104)
		{
			StringBuilder strBld = GameStatic.getTempStrBuilder();
			ObjectParam.ObjectInfo objInfo;
			if (GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objData.mObjectType, out objInfo))
			{
				strBld.AppendFormat("x{1}", objInfo.mName, parent_.getNumGatchaTicket(objData.mObjectType));
				textNumTickets_.gameObject.SetActive(true);
				textNumTickets_.Text = strBld.ToString();
			}
		}
		else
		{
			textNumTickets_.gameObject.SetActive(false);
			textNumTickets_.Text = string.Empty;
		}
	}

	_NetTask.GatchaInfo IGatchaInfo.getGatchaInfo()
	{
		return gatchaSetUp_.GatchaInfo;
	}

	_NetTask.GatchaInfo IGatchaInfo.getGatchaAddInfo()
	{
		// Returns the same GatchaInfo when the scene reports an added gacha for it, and null
		// otherwise.
		bool flag = Scene_Gatcha.findGatchaAdded(gatchaSetUp_.GatchaInfo);
		return flag ? gatchaSetUp_.GatchaInfo : null;
	}

	_NetTask.ObjectData IGatchaInfo.getPayObject()
	{
		return gatchaSetUp_.GatchaInfo.mPay;
	}

	_NetTask.ObjectData IGatchaInfo.getPrevPayObject()
	{
		// This panel always reports no previous pay object.
		return null;
	}

	void IGatchaInfo.updateKakuhen()
	{
	}
	#endregion
}
