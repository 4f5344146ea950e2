/*
 * Runs a help menu: a scroll list of topic entries, a matching panel for each topic, and an
 * explanation line under the list. Item 0 is highlighted at startup. After that, each snap of the
 * list installs checkScroll as the per-step delegate. FixedUpdate calls it until the scroll
 * position stops moving. Then snapped() restores the previously highlighted entry, highlights the
 * new one, brings in its panel, sets its explanation, and reinstalls the empty delegate. The main
 * camera is locked while this object exists and unlocked when it is destroyed.
 */
using UnityEngine;

public class HelpMainMenu : MonoBehaviour {
	/// <summary>
	/// Local offset of the lock icon under the third menu item, with z of -0.1 so it sits in front
	/// of the item.
	/// </summary>
	private static readonly Vector3 LockIconPosition = new Vector3(-95.0f, -17.0f, -0.1f);

	public delegate void CheckScrollDelegate();

	/// <summary>
	/// Explanation text indexed by the snapped item's list index, so it needs one entry per menu
	/// item; a fourth item would index past the end.
	/// </summary>
	static string[] ExpTextTable = new string[]{
		"本ゲームの操作やパラメータについて理解しましょう\n（ここでは、ATやDPなどの清算はありません）",
		"馬能力",
		"各脚質トライ",
	};

	public SpriteText		explanation_;
	public UIScrollList		menuScroll_;
	public UIButton			closeButton_;
	public UIScrollList[]	panelScrolls_;
	public GameObject[]		menuItems_;		// メニュー各項目
	public UIPanelManager	panelManager_;
	public GameObject		helpTicketPrefab_;
	public GameObject		menuLockIconPrefab_;

	public Texture2D		snappedTexture_;	// お知らせメニュー中央に持ってきた時に置換えるテクスチャ

	/// <summary>
	/// -1 means nothing is highlighted; init sets it to 0.
	/// </summary>
	int			lastSnapped_;				// 最後にSnapしていた要素
	Texture		lastSnappedTexture_;		// 最後にSnapしていた要素で置換えたテクスチャ

	float		prevScrollPosition_;

	/// <summary>
	/// Swapped between checkScrollDummy while idle and checkScroll while waiting for a snap to
	/// settle, so FixedUpdate only does work after a snap.
	/// </summary>
	CheckScrollDelegate	checkScrollDelegate_;

	void Awake()
	{
		// Set here so the delegate is never null when FixedUpdate invokes it.
		checkScrollDelegate_ = checkScrollDummy;
	}

	void Start()
	{
		MainMenuCamera.LockCamera(true);	// カメラを固定する

		lastSnapped_				= -1;
		lastSnappedTexture_			= null;

		// Items are added in array order, so each entry's list index equals its array position;
		// snapped() uses that index for the panel and the explanation text.
		foreach (var entry in menuItems_)
		{
			menuScroll_.AddItem(entry);
		}

		menuScroll_.AddItemSnappedDelegate(OnMenuScrollSnappedDelegate);

		closeButton_.SetValueChangedDelegate(OnClickClose);


		// 初期化処理
		init();


		// ロックアイコンを付ける
		GameObject lockIconObj = Instantiate(menuLockIconPrefab_) as GameObject;
		// Hard-coded to the third item, so menuItems_ needs at least three entries.
		lockIconObj.transform.parent = menuItems_[2].transform;
		lockIconObj.transform.localPosition = LockIconPosition;


		// 操作・パラメータ
		GameObject helpTicketObj = Instantiate(helpTicketPrefab_) as GameObject;
		// One ticket per topic panel, so panelScrolls_ needs at least three lists.
		panelScrolls_[0].AddItem(helpTicketObj);

		// 馬能力
		helpTicketObj = Instantiate(helpTicketPrefab_) as GameObject;
		panelScrolls_[1].AddItem(helpTicketObj);
		// 各脚質
		helpTicketObj = Instantiate(helpTicketPrefab_) as GameObject;
		panelScrolls_[2].AddItem(helpTicketObj);
	}

	void Update()
	{

	}

	void FixedUpdate()
	{
		checkScrollDelegate_();
	}

	void OnDestroy()
	{
		MainMenuCamera.LockCamera(false);	// カメラのロックを解除する
	}

	// dummy
	void checkScrollDummy()
	{

	}

	// スクロール状態の確認
	void checkScroll()
	{
		// Movement since the previous fixed step, for example 0.4200 to 0.4203 gives 0.0003, which
		// is under 0.0005 and counts as settled.
		float delta = Mathf.Abs(menuScroll_.ScrollPosition - prevScrollPosition_);

		// Saved before the comparison so the next step measures against this position.
		prevScrollPosition_ = menuScroll_.ScrollPosition;

		if (delta < 0.0005f)
		{
			snapped();
		}
	}

	// 初期化
	void init()
	{
		int index = 0;

		checkScrollDelegate_ = checkScrollDummy;
		// Highlights item 0 directly rather than waiting for a snap, and keeps its original
		// texture so snapped() can restore it later.
		IUIListObject	item = menuScroll_.GetItem(index);
		lastSnapped_ = index;
		lastSnappedTexture_ = item.gameObject.GetComponent<Renderer>().material.mainTexture;
		item.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText spriteText = item.gameObject.GetComponent<UIListItemContainer>().spriteText;
		spriteText.Color = Color.white;

		explanation_.Text = ExpTextTable[index];

		menuScroll_.ScrollToItem(index, 0.1f);
	}

	// スクロール処理完了
	void snapped()
	{
		IUIListObject item = menuScroll_.SnappedItem;

		// No snapped item yet, so checkScroll stays installed and this retries on the next fixed
		// step.
		if (item == null)
		{
			return;
		}

		// Puts the original texture and black text back on the previously highlighted entry before
		// another entry takes the highlight.
		if (lastSnapped_ >= 0 && lastSnappedTexture_ != null)
		{
			GameObject go = menuScroll_.GetItem(lastSnapped_).gameObject;
			go.GetComponent<Renderer>().material.mainTexture = lastSnappedTexture_;
			SpriteText spriteText = go.GetComponent<UIListItemContainer>().spriteText;
			spriteText.Color = Color.black;
		}

		lastSnapped_		= item.Index;
		lastSnappedTexture_	= item.gameObject.GetComponent<Renderer>().material.mainTexture;
		item.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText spriteText1 = item.gameObject.GetComponent<UIListItemContainer>().spriteText;
		spriteText1.Color = Color.white;

		// The panel is switched only when its index differs, so re-snapping the same entry does
		// not replay the transition.
		if (panelManager_.CurrentPanel == null || panelManager_.CurrentPanel.index != item.Index)
		{
			panelManager_.BringIn(item.Index);
		}

		explanation_.Text = ExpTextTable[lastSnapped_];

		checkScrollDelegate_ = checkScrollDummy;
	}

	void OnClickClose(IUIObject obj)
	{
		// Destroying the object runs OnDestroy, which releases the camera lock.
		Destroy(gameObject);
	}

	void OnMenuScrollSnappedDelegate(IUIListObject item)
	{
		// The baseline is the position at snap time, so the first check measures movement from
		// there.
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		checkScrollDelegate_ = checkScroll;
	}


}
