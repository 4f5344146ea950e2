/*
 * Shows item horses as one scrolling panel per rarity, chosen from a menu scroll, plus a
 * current/total count and percent taken from parent_. Tab selection polls the menu scroll in
 * FixedUpdate after a snap until it stops moving. It then highlights the tab and reloads that
 * tab's panel. updateLoad reads the put and get flag arrays from parent_ and keeps horses whose
 * rarity matches the panel. It adds them in columns of four, one column per frame.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using _NetTask;

public class DataCenterSRA : HorseListBase {
	public delegate void CheckScrollDelegate ();
	/// <summary>
	/// Horses per column; also the size of the itemList buffer in updateLoad.
	/// </summary>
	const int NumEachColumnDataCenter = 4;
	const float DelayTime = 0.5f;

	public GameObject		sraColumnPrefab_;
	public GameObject		sraItemPrefab_;
	public UIScrollList		menuScroll_;
	public UIScrollList[]	panelScrolls_;
	public GameObject[]		menuItems_;
	public SESlider			menuSlider_;
	public UIButton			closeButton_;
	public SpriteText		numText_;
	public Texture2D		snappedTexture_;
	public Scene_DataCenter	parent_;
	int						lastSnapped_;
	Texture					lastSnappedTexture_;
	float					prevScrollPosition_;
	CheckScrollDelegate		checkScrollDelegate_;
	int						currentPanel_;

	/// <summary>
	/// Deactivates and clears every active panel, then activates the requested one.
	/// </summary>
	void bringIn(int index)
	{
		foreach (UIScrollList sl in panelScrolls_) {
			if (sl.gameObject.activeSelf) {
				sl.gameObject.SetActive(false);
				sl.ClearList(true);
			}
		}
		currentPanel_ = index;
		if (!panelScrolls_[currentPanel_].gameObject.activeSelf) {
			panelScrolls_[currentPanel_].gameObject.SetActive(true);
		}
	}

	void setPercent()
	{
		// Integer percent, guarded against a zero total. For example, 45 of 120 gives 4500/120 =
		// 37 and the text "045/120 37%".
		int percent = (0 == parent_.totalHorses_)? 0 : ((100 * parent_.currentHorses_) / (parent_.totalHorses_));
		StringBuilder str = GameStatic.TempStrBuilder;
		str.Length = 0;
		str.AppendFormat ("{0:D3}/{1:D3} {2}%",
			parent_.currentHorses_, parent_.totalHorses_, percent);
		numText_.Text = str.ToString();
	}

	protected override void Start()
	{
		foreach (GameObject go in menuItems_) {
			go.GetComponentInChildren<UIButton>().SetValueChangedDelegate(OnClickMenu);
		}
		setPercent();
		lastSnapped_ = -1;
		lastSnappedTexture_ = null;
		foreach (GameObject go in menuItems_) {
			menuScroll_.AddItem(go);
		}
		menuSlider_.setTick(menuItems_.Length);
		closeButton_.SetValueChangedDelegate(OnClickClose);
		// With no user data the method stops here, so no snap handling, initial load or close
		// sound is set up.
		if (GameContext.instance.mUserData == null) {
			// なんかいやなので、リザルトからの表示をしない
			return;
		}
		menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);
		init();
		AudioDB audio = GameContext.instance.mAudioDB;
		closeButton_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
	}

	void FixedUpdate()
	{
		if (checkScrollDelegate_ != null) {
			checkScrollDelegate_();
		}
	}

	void MyMenuScrollSnappedDelegate(IUIListObject item)
	{
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		checkScrollDelegate_ = checkScroll;
	}

	/// <summary>
	/// Returns the parent to its main view instead of destroying this object.
	/// </summary>
	void OnClickClose(IUIObject obj)
	{
		if(null != parent_){
			parent_.changeScene(Scene_DataCenter.Scene.Main);
		}
	}

	public void scrollTo(int index)
	{
		if (menuScroll_) {
			menuScroll_.ScrollToItem(index, 0f);
		}
	}

	private void checkScrollDummy()
	{}

	private void checkScroll()
	{
		float distance = Mathf.Abs(menuScroll_.ScrollPosition - prevScrollPosition_);
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		if (distance < 0.0005f){
			snapped();
		}
	}

	/// <summary>
	/// Selects tab 0 directly and saves its original texture so snapped can restore it.
	/// </summary>
	void init()
	{
		int idx = 0;
		bringIn(0);
		checkScrollDelegate_ = checkScrollDummy;
		IUIListObject par = menuScroll_.GetItem(idx);
		lastSnapped_ = idx;
		lastSnappedTexture_ = par.gameObject.GetComponent<Renderer>().material.mainTexture;
		par.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText ut = par.gameObject.GetComponent<UIListItemContainer>().spriteText;
		ut.Color = Color.white;
			
		menuScroll_.ScrollToItem(idx, 0f);
		StartCoroutine (updateLoad(lastSnapped_));
	}

	/// <summary>
	/// Restores the old tab, highlights the new one and stops polling. The panel reloads only if
	/// the tab changed, after StopAllCoroutines ends any load still running.
	/// </summary>
	void snapped()
	{
		IUIListObject par = menuScroll_.SnappedItem;
		if (par == null) {
			return;
		}
		if (lastSnapped_ >= 0) {
			if(lastSnappedTexture_ != null){
				GameObject obj = menuScroll_.GetItem(lastSnapped_).gameObject;
				obj.GetComponent<Renderer>().material.mainTexture = lastSnappedTexture_;
				SpriteText ut = obj.GetComponent<UIListItemContainer>().spriteText;
				ut.Color = Color.black;
			}
		}
		int prevSnapped = lastSnapped_;
		lastSnapped_ = par.Index;
		lastSnappedTexture_ = par.gameObject.GetComponent<Renderer>().material.mainTexture;
		par.gameObject.GetComponent<Renderer>().material.mainTexture = snappedTexture_;
		SpriteText ut2 = par.gameObject.GetComponent<UIListItemContainer>().spriteText;
		ut2.Color = Color.white;
		checkScrollDelegate_ = checkScrollDummy;
		if (prevSnapped != par.Index) {
			bringIn(par.Index);
			StopAllCoroutines ();
			StartCoroutine (updateLoad(lastSnapped_));
		}
	}

	public void OnClickMenu(IUIObject obj)
	{
		menuScroll_.ScrollToItem(((obj.transform.parent).GetComponent<UIListItemContainer>()), 0.3f);
	}

	/// <summary>
	/// The panel index doubles as the grade: panel n shows horses of rarity n + 1, so panel 0 shows
	/// rarity 1. Ids start at 1, so bit 0 of putFlags is never read.
	/// </summary>
	private IEnumerator updateLoad(int index)
	{
		yield return new WaitForSeconds(DelayTime);
	
		var itemList = new GameObject[NumEachColumnDataCenter];

		ItemHorseDataParam horseDataParam = GameContext.instance.mItemHorseDataParam;
		UserData userData = GameContext.instance.mUserData;
		var getFlags = parent_.getFlags_;
		var putFlags = parent_.putFlags_;
		byte grade = (byte)index;

		var slider = panelScrolls_[grade].GetComponent<CustomSlider>();

		int idx = 0;
		for (var i = 1; i < putFlags.Count; ++i) {
			if (!putFlags.Get(i)) {
				continue;
			}
			bool getFlag = getFlags.Get(i);

			HorseData horse;
			if (!horseDataParam.TryGetItemHorseData((uint)i, out horse)) {
				continue;
			}
			// itemList is refilled for each column, and idx counts how many of its slots belong to
			// the current column.
			if(horse.mItemRarity == grade + 1){
				itemList[idx] = GameObject.Instantiate(sraItemPrefab_) as GameObject;
				itemList[idx].transform.parent = transform;
				itemList[idx].GetComponent<ShopGatchaItem>().set(horse, this, getFlag);

				// Each full column of four is added, then the coroutine yields a frame. For
				// example, 10 matching horses give two full columns here and a column of 2 after
				// the loop.
				if (++idx >= NumEachColumnDataCenter) {
					GameObject column = GameObject.Instantiate(sraColumnPrefab_) as GameObject;
					column.GetComponent<ShopGatchaColumn>().setDataCenter(itemList, idx);
					panelScrolls_[grade].AddItem(column);
					idx = 0;
					slider.setSliderSize();
					yield return 0;
				}
			}
		}

		if (idx > 0) {
			GameObject column = GameObject.Instantiate (sraColumnPrefab_) as GameObject;
			column.GetComponent<ShopGatchaColumn>().setDataCenter(itemList, idx);
			panelScrolls_[grade].AddItem(column);
		}
		// This final resize covers the trailing column, which is added without one.
		slider.setSliderSize();
	}
}
