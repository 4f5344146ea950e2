//
//
// Farm ショップ.
//
//

using UnityEngine;

public class MedalShopDialog : FarmMedalShopDialog
{
	public GameObject statusBarPrefab_;
	
	//! Awake
	protected override void Awake()
	{
		base.Awake();
	}

	//! Start
	protected override void Start()
	{
		base.Start();

	}

	// パネルごとに見出しを設定.
	protected override void setTitleText( int panel )
	{
		// The panel is ignored: every panel gets title entry 5 and subtitle entry 4.
		categoryTitle_.Text = Scene_Shop.CategoryTitleTable[5];
		categorySubtitle_.Text = Scene_Shop.CategorySubtitleTable[4];
	}
}
