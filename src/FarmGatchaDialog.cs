/*
 * Farm version of the feed gatcha dialog. Awake sets the gatcha type and copies shopping-info
 * comments into the static subtitle table that the shop dialogs read. Start places a status bar
 * clone at a fixed position, and setTitleText picks headings per panel. When a gatcha ends, the
 * callback registered with setOnSuccessGatcha receives the result.
 */
using UnityEngine;

public class FarmGatchaDialog : FeedGatchaDialog
{
	//----------------------------------------------------------------
	// 定数
	//----------------------------------------------------------------

	public static readonly Vector3 StatusPosition = new Vector3(0.0f, 271.0f, -7.0f);
	public delegate void OnSuccessGatcha( _NetTask.DrawGatchaRepPacket result );

	//----------------------------------------------------------------
	// メンバ
	//----------------------------------------------------------------

	public GameObject statusBarPrefab_;

	/// <summary>
	/// Optional; while null, finished gatchas are not reported.
	/// </summary>
	OnSuccessGatcha onSuccessGatcha_;

	public void setOnSuccessGatcha( OnSuccessGatcha onSuccessGatcha )
	{
		onSuccessGatcha_ = onSuccessGatcha;
	}


	//! Awake
	protected override void Awake()
	{
		base.Awake();

		targetGatchaType_ = DOCMParam.GatchaType.SRA;
		
		// ショップのタイトルを設定.
		var list = GameContext.instance.mUserData.mShoppingInfo;
		// Comments are written in list order into the shared static table; extra entries are
		// dropped, and with fewer entries the later slots keep their old text.
		int i = 0;
		foreach( var info in list )
		{
			Scene_Shop.CategorySubtitleTable[i] = info.mComment;
			
			// The check follows the write, so every slot up to the table length can be filled.
			if( ++i >= Scene_Shop.CategorySubtitleTable.Length ) break;
		}
	}

	//! Start
	protected override void Start()
	{
		base.Start();

		// ステータスバー.
		var sb = Instantiate(statusBarPrefab_) as GameObject;
		sb.transform.parent = this.transform;
		// FarmShopDialog uses the same position for its status bar.
		sb.transform.localPosition = FarmGatchaDialog.StatusPosition;
	}

	// パネルごとに見出しを設定.
	protected override void setTitleText( int panel )
	{
		// Panels other than 0 and 1 keep their current headings.
		switch( panel )
		{
		case 0:
			categoryTitle_.Text = Scene_Shop.CategoryGatchaTitleTable[0];
			categorySubtitle_.Text = Scene_Shop.CategorySubtitleTable[4];	// Feed.
			break;
		case 1:
			categoryTitle_.Text = Scene_Shop.CategoryTitleTable[4];
			categorySubtitle_.Text = Scene_Shop.CategorySubtitleTable[4];	// Feed.
			break;
		}
	}


	//! ガチャ終了通知.
	protected override void localEndSeqGatcha( IGatchaInfo info, _NetTask.DrawGatchaRepPacket result )
	{
		// Base handling runs first; the callback fires only when both info and result are
		// non-null.
		base.localEndSeqGatcha( info, result );
		
		if( null != onSuccessGatcha_ )
		{
			// 成功時のコールバック.
			if( (null != info) && (null != result) )
			{
				onSuccessGatcha_( result );
			}
		}
	}

}
