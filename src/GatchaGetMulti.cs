/*
 * Shows the result list after a multi-draw gacha. set stores four result arrays and picks the
 * title by gacha type. The base class then calls createAnimObject repeatedly; each call spawns at
 * most one entry, reading item menus, then extra menus, then item horses, then extra horses. Four
 * cursor fields keep the position between calls, so each array is walked once.
 */
using System;
using UnityEngine;
using UnityObject = UnityEngine.Object;

public class GatchaGetMulti : ItemGetMultiBase {
	public UIButton buttonSellHorse_;			//!< 売却ボタン
	public UIButton buttonMoveToMedal_;			//!< メダル作成ボタン

	// データメンバ
	private _NetTask.GatchaObjMenu[]	menus_;
	private _NetTask.GatchaObjMenu[]	extraMenus_;
	private _NetTask.ItemHorseData[]	itemHorses_;
	private _NetTask.ItemHorseData[]	extraItemHorses_;

	private int	itemCount_;
	private int	extraItemCount_;
	private int	horseCount_;
	private int	extraHorseCount_;



	// override from Unity.GameObject
	protected override void Awake() {
		base.Awake();

		// The whole dialog object serves as the category icon object.
		categoryIconObject_ = this.gameObject;
	}

	// public method
	/**
	 * パラメータのセット
	 * form:OuenDetailDialog.cs
	 */
	public void set( _NetTask.GatchaObjMenu[] 	menus,
					 _NetTask.GatchaObjMenu[] 	extraMenus,
					 _NetTask.ItemHorseData[]	itemHorses,
					 _NetTask.ItemHorseData[]	extraItemHorses,
					 int total,
					 int numItems,
					 int numHorses,
					 DOCMParam.GatchaType type,
					 ItemGetMultiBase.OnClickButton onClick )
	{
		// The arrays are kept by reference and read later by createAnimObject. The cursors are not
		// reset here.
		menus_			= menus;
		extraMenus_		= extraMenus;
		itemHorses_		= itemHorses;
		extraItemHorses_= extraItemHorses;

		// メッセージ表示
		switch (type)
		{
		case DOCMParam.GatchaType.FOOD:
			title_.Text = "以下のエサを入手しました";
			break;
		case DOCMParam.GatchaType.SRA:
			title_.Text = "以下のガチャ馬を入手しました";
			break;
		default:
			title_.Text = "以下のアイテムを入手しました";
			break;
		}

		// 共有変数
		init( total, onClick );

		// Sell and medal buttons only work when horses were drawn and the main menu camera exists.
		// Both buttons share the system OK sound.
		if ( 0 < numHorses && MainMenuCamera.exists() ) {
			// 売却ボタン・メダル化ボタン
			buttonSellHorse_ .SetValueChangedDelegate( onClickSellHorse   );
			buttonMoveToMedal_.SetValueChangedDelegate( onClickMoveToMedal );
			AudioDB	ad			= GameContext.instance.mAudioDB;
			AudioSource	audio	= ad.get(AudioDB.Category.System, (int)AudioDB.System.ok);
			buttonSellHorse_ .soundOnClick = audio;
			buttonMoveToMedal_.soundOnClick = audio;
		} else {
			// When the two side buttons are hidden, the remaining button is moved to x 0.
			buttonSellHorse_ .gameObject.SetActive(false);
			buttonMoveToMedal_.gameObject.SetActive(false);
			ObjectUtil.setLocalPosX( button_.gameObject, 0.0f );
		}
	}

	private void createItem( _NetTask.GatchaObjMenu menu ) {
		GameObject	animObj	= UnityObject.Instantiate( shopGatchaItemPrefab_ ) as GameObject;
		animObj.GetComponent<ShopGatchaItem>().set( menu, this );
		animObj.transform.parent	= this.transform;
		animObj.transform.localPosition	= position_;
		// Entries start at zero scale. Items are queued with 0.9 and horses with 1.0.
		animObj.transform.localScale= ItemGetMultiBase.ZeroScale;
		pushAnim( animObj, 0.9f );
		updatePosition();
		state_		= ItemGetMultiBase.State.Proc;
	}

	private void createHorse( _NetTask.HorseData horseData ) {
		GameObject	animObj	= UnityObject.Instantiate( shopGatchaSRAPrefab_ ) as GameObject;
		animObj.GetComponent<ShopGatchaItem>().set( horseData, this );
		animObj.transform.parent	= this.transform;
		animObj.transform.localPosition	= position_;
		animObj.transform.localScale= ItemGetMultiBase.ZeroScale;
		pushAnim( animObj, 1.0f );
		updatePosition();
		state_		= ItemGetMultiBase.State.Proc;
	}

	// override from ItemGetMultiBase
	override protected bool	createAnimObject() {
		// Returns false without creating anything while four or more anim objects are live.
		if ( numAnimObjects_ >= 4 ) {
			return false;
		}

		// Entries with object type 0 are skipped. The cursor is incremented before returning, so
		// the next call resumes past the entry just shown. For example, menus with types 0, 5, 5
		// show index 1 on the first call and index 2 on the second.
		for ( ;itemCount_ < menus_.Length; ++itemCount_ ) {
			if ( menus_[itemCount_].mObjectData.mObjectType == 0 ) {				// mObjectType = 0はdbgまたはerrで無し
				continue;
			}
			createItem( menus_[itemCount_] );
			++itemCount_;
			return true;
		}

		for ( ;extraItemCount_ < extraMenus_.Length; ++extraItemCount_ ) {
			if ( extraMenus_[extraItemCount_].mObjectData.mObjectType == 0 ) {		// mObjectType = 0はdbgまたはerrで無し
				continue;
			}
			createItem( extraMenus_[extraItemCount_] );
			++extraItemCount_;
			return true;
		}

		ItemHorseDataParam	param	= GameContext.instance.mItemHorseDataParam;
		// Horses with ID 0, or with an ID not found in the item horse table, are skipped.
		for ( ;horseCount_ < itemHorses_.Length; ++horseCount_ ) {
			if ( itemHorses_[horseCount_].mItemHorseID == 0 ) {
				continue;
			}
			_NetTask.HorseData	horseData;
			if ( !param.TryGetItemHorseData(itemHorses_[horseCount_].mItemHorseID, out horseData) ) {
				continue;
			}
			createHorse( horseData );
			++horseCount_;
			return true;
		}
		
		for ( ;extraHorseCount_ < extraItemHorses_.Length; ++extraHorseCount_ ) {
			if ( extraItemHorses_[extraHorseCount_].mItemHorseID == 0 ) {
				continue;
			}
			_NetTask.HorseData	horseData;
			if ( !param.TryGetItemHorseData(extraItemHorses_[extraHorseCount_].mItemHorseID, out horseData) ) {
				continue;
			}
			createHorse( horseData );
			++extraHorseCount_;
			return true;
		}
		// Once all four arrays are used up, each call queues a null entry and still returns true.
		pushAnim( null, 1 );
		return true;
	}

	// 売却ボタンを押した
	private void onClickSellHorse(IUIObject obj) {
		if ( onClickDelegate_ != null ) {
			// Both side buttons report through the same delegate and differ only by return code.
			onClickDelegate_( base.gameObject, ItemGetMultiBase.ReturnCode_ToSellHose );
		}
	}

	// メダルボタンを押した
	private void onClickMoveToMedal(IUIObject obj) {
		if ( onClickDelegate_ != null ) {
			onClickDelegate_( base.gameObject, ItemGetMultiBase.ReturnCode_ToMedal );
		}
	}
}
