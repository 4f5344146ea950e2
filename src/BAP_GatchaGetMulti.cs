/*
 * Shows the multi-result screen of a gacha draw. set stores the result arrays, titles the window
 * by gacha type, wires the sell and medal buttons and starts the base flow through init.
 * createAnimObject adds at most one card per call. It takes food menus, extra menus, horses and
 * extra horses in that order, and four counters remember how far each array has been used between
 * calls. Once all arrays are spent it adds a null entry.
 */
using UnityEngine;
using System.Collections;

public class BAP_GatchaGetMulti : ItemGetMultiBase
{
	public UIButton  buttonSellHorse_;
	public UIButton  buttonMoveToMedal_;

	public FBFSprite m_fbfMessage;
	public ObjectPunchScale m_fbfPunch;

	_NetTask.GatchaObjMenu[] menus_;
	_NetTask.GatchaObjMenu[] extraMenus_;
	_NetTask.ItemHorseData[] itemHorses_;
	_NetTask.ItemHorseData[] extraItemHorses_;
	_NetTask.KAKUHEN_DRAW_INFO[] drawInfos_;
	int itemCount_;
	int extraItemCount_;
	int horseCount_;
	int extraHorseCount_;

	public Texture2D[]	drawInfoTex;
	int continueCount;

	/// <summary>
	/// Makes this object the category icon holder of the base class.
	/// </summary>
	protected override void	Awake()
	{
		base.Awake();
		categoryIconObject_ = gameObject;
	}

	public void set(bool isWinState,  _NetTask.KAKUHEN_DRAW_INFO[] drawInfos, _NetTask.GatchaObjMenu[] menus, _NetTask.GatchaObjMenu[] extraMenus, _NetTask.ItemHorseData[] itemHorses, _NetTask.ItemHorseData[] extraItemHorses, int total,int numItems, int numHorses, DOCMParam.GatchaType type, OnClickButton onClick )
	{
		menus_         = menus;
		extraMenus_    = extraMenus;
		itemHorses_    = itemHorses;
		extraItemHorses_ = extraItemHorses;
		drawInfos_	   = drawInfos;

		switch (type)
		{
		    // The titles say that the listed food, gacha horses or items were obtained.
		    case DOCMParam.GatchaType.FOOD:    title_.Text = "以下のエサを入手しました"; break;
		    case DOCMParam.GatchaType.SRA:     title_.Text = "以下のガチャ馬を入手しました"; break;
    		default:                           title_.Text = "以下のアイテムを入手しました"; break;
		}

		init( total, onClick );
	 
		// The sell and medal buttons appear only when horses were drawn and the main menu camera
		// exists; otherwise they are hidden and the OK button moves to x = 0.
		if ( 0 < numHorses && MainMenuCamera.exists() ) {
			buttonSellHorse_. SetValueChangedDelegate(this.onClickSellHorse);
			buttonMoveToMedal_.SetValueChangedDelegate(this.onClickMoveToMedal);

			AudioDB db = GameContext.instance.mAudioDB;
			var se = db.get(AudioDB.Category.System, (int)AudioDB.System.ok);
			buttonSellHorse_.soundOnClick   = se;
			buttonMoveToMedal_.soundOnClick = se;
		} else {
			buttonSellHorse_.gameObject.SetActive(false);
			buttonMoveToMedal_.gameObject.SetActive(false);

			ObjectUtil.setLocalPosX(button_.gameObject, 0);
		}

		// A win shows the message two seconds later with a punch scale; otherwise the message is
		// hidden at once.
		if (isWinState)
		{
			StartCoroutine(PlayPunch());
		}
        else if( m_fbfMessage )
        {
            m_fbfMessage.gameObject.SetActive( false );
        }
	}

	IEnumerator PlayPunch()
	{
		yield return new WaitForSeconds(2);
		if (m_fbfMessage)
		{
			m_fbfMessage.gameObject.SetActive(true);
		}
		if (m_fbfPunch)
		{
			m_fbfPunch.Play();
		}
	}

	// 食料を作成
	private void createItem( _NetTask.GatchaObjMenu menu )
	{ 
		GameObject go = Instantiate(shopGatchaItemPrefab_) as GameObject;
	
		ShopGatchaItem item = go.GetComponent<ShopGatchaItem>();
		item.set(menu, this);

		go.transform.parent        = this.transform;
		go.transform.localPosition = position_;
		go.transform.localScale    = ZeroScale;

		pushAnim( go, 0.9f );
		updatePosition();

		state_ = State.Proc;
	}
	
	// ガチャ用馬アイテムを作成
	private void createHorse( _NetTask.HorseData horseData,_NetTask.KAKUHEN_DRAW_INFO drawInfo,int n)
	{
		  
		string title="";
		bool visible=false;
		// With no matching draw info the title stays empty and hidden and the second texture is
		// kept. Enter and kakuhen use the first texture, while exit keeps the second but is shown.
		// drawInfoTex needs at least two entries.
		Texture2D stateTex = drawInfoTex[1];
		switch(drawInfo)
		{
			case _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_ENTER:
				title = "【"+SeqGatcha.get_gachaStatus_string((byte)drawInfo)+"】";
				stateTex = drawInfoTex[0];
				visible=true;
				break;
			case _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_KAKUHEN:
				// The kakuhen title carries the run count n; for example, enter, kakuhen, kakuhen
				// give n = 1, 2, 3, so the second card shows 2.
				title = "【"+n+""+SeqGatcha.get_gachaStatus_string((byte)drawInfo)+"】";
				stateTex = drawInfoTex[0];
				visible=true;
				
				break;
			case _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_EXIT:
			title = "【"+SeqGatcha.get_gachaStatus_string((byte)drawInfo)+"】";
				visible=true;
				break;
			default:
				break;
		}

		// ガチャ馬アイテムの作成
		GameObject go = Instantiate(shopGatchaSRAPrefab_) as GameObject;
	
		// ガチャ馬アイテムの設定
		ShopGatchaItem item = go.GetComponent<ShopGatchaItem>();
		item.set( horseData, this);
		item.SetDrawInfo(visible ,title,stateTex);

		// リストに追加する
		go.transform.parent        = this.transform;
		go.transform.localPosition = position_;
		go.transform.localScale    = ZeroScale;

		pushAnim( go, 1f );
		updatePosition();

		state_ = State.Proc;
	}

	protected override bool createAnimObject()
	{
		// With four or more cards pending, it returns false and adds no card.
		if (numAnimObjects_ >= 4)
		{
			return false;
		}
		
		//////////
		// 食料
		for (; itemCount_ < menus_.Length; itemCount_++)
		{
			if (menus_[itemCount_].mObjectData.mObjectType == 0) continue;
			createItem( menus_[itemCount_] );
			// The return skips the loop increment, so this step moves the counter past the used
			// entry and the next call resumes at the following one.
			itemCount_++;
			return true;
		}

		//////////
		// 特別食料
		for (; extraItemCount_ < extraMenus_.Length; extraItemCount_++)
		{
			if (extraMenus_[extraItemCount_].mObjectData.mObjectType == 0) continue;
			createItem( extraMenus_[extraItemCount_] );
			extraItemCount_++;
			return true;
		}
		
		_NetTask.HorseData horseData;
		ItemHorseDataParam paramItemHorse = GameContext.instance.mItemHorseDataParam;

		//////////
		// ガチャ馬
		for (; horseCount_ < itemHorses_.Length; horseCount_++)
		{
			if (itemHorses_[horseCount_].mItemHorseID == 0) continue;
			if (! paramItemHorse.TryGetItemHorseData(itemHorses_[horseCount_].mItemHorseID, out horseData) ) continue;
			// Horses past the end of drawInfos_ are skipped, because each horse reads the draw
			// info at its own index.
			if(horseCount_ >= drawInfos_.Length) continue;
			
			_NetTask.KAKUHEN_DRAW_INFO drawInfo = drawInfos_[horseCount_];
			if(drawInfo == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_ENTER){
				continueCount = 1;
			}else if(drawInfo == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_KAKUHEN){
				continueCount++;
			}else if(drawInfo == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_EXIT){
				continueCount = 0;
			}else{
				continueCount=0;
			}
			
			createHorse(horseData,drawInfo,continueCount);
			horseCount_++;
			return true;
		}

		//////////
		// 特別ガチャ馬
		for (; extraHorseCount_ < extraItemHorses_.Length; extraHorseCount_++)
		{
			if (extraItemHorses_[extraHorseCount_].mItemHorseID == 0) continue;
			if (! paramItemHorse.TryGetItemHorseData(extraItemHorses_[extraHorseCount_].mItemHorseID, out horseData) ) continue;
			// Extra horses get draw info value 0 and horseCount_ as n, not the run counter.
			createHorse(horseData,0,horseCount_);
			extraHorseCount_++;
			return true;
		}

		// Reached only when every array is exhausted; it adds a null entry in place of a card and
		// still returns true.
		pushAnim( null, 1f );
		return true;
	}

	private void onClickSellHorse( IUIObject obj  )
	{
		// Reports code 2 here, and onClickMoveToMedal reports 3.
		if (onClickDelegate_ != null) onClickDelegate_(gameObject, 2);
	}

	private void onClickMoveToMedal(IUIObject obj)
	{
		if (onClickDelegate_ != null) onClickDelegate_(gameObject, 3);
	}

}
