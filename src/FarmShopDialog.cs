//
//
// Farm ショップ.
//
//

using UnityEngine;

public class FarmShopDialog : FeedShopDialog
{
	public GameObject statusBarPrefab_;
	
	
	//! Awake
	protected override void Awake()
	{
		base.Awake();

		// Limits the shop to breeding items.
		targetItemCategory_ = ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_BREEDING_ITEM;
	}

	//! Start
	protected override void Start()
	{
		base.Start();

		// ステータスバー.
		var sb = Instantiate(statusBarPrefab_) as GameObject;
		sb.transform.parent = this.transform;
		// Uses the gatcha dialog's position so both farm dialogs place the status bar the same
		// way.
		sb.transform.localPosition = FarmGatchaDialog.StatusPosition;
	}

	// パネルごとに見出しを設定.
	protected override void setTitleText( int panel )
	{
		// Panels 0, 1 and 2 take title and subtitle indexes 0/0, 3/2 and 4/5; any other panel
		// keeps its current headings.
		switch( panel )
		{
		case 0:
			categoryTitle_.Text = Scene_Shop.CategoryTitleTable[0];
			categorySubtitle_.Text = Scene_Shop.CategorySubtitleTable[0];
			break;
		case 1:
			categoryTitle_.Text = Scene_Shop.CategoryTitleTable[3];
			categorySubtitle_.Text = Scene_Shop.CategorySubtitleTable[2];
			break;
		case 2:
			categoryTitle_.Text = Scene_Shop.CategoryTitleTable[4];
			categorySubtitle_.Text = Scene_Shop.CategorySubtitleTable[5];
			break;
		}
	}
}
