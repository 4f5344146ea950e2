/*
 * Shows a player's race record as one scrolling panel per race grade, chosen from a menu scroll,
 * with a wins/total count for the chosen panel. Start takes start and close callbacks from
 * GameContext messages and optionally swaps in a visited player's play data. It then builds bit
 * arrays of used and won race programs and calls init to select the first tab. When the menu
 * snaps, FixedUpdate polls the scroll position through checkScrollDelegate_ until it settles.
 * snapped then highlights the tab, clears the old panel and starts updateLoad, which fills the new
 * panel after a delay, a few tickets per frame.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using _NetTask;

public class DataCenterRaceRecord : MonoBehaviour {
	public delegate void CheckScrollDelegate ();
	const float DelayTime = 0.5f;

	public SpriteText		textCount_;
	public UIScrollList		menuScroll_;
	public UIScrollList[]	panelScrolls_;
	public GameObject[]		menuItems_;
	public SESlider			menuSlider_;
	public UIButton			closeButton_;
	public Texture2D		snappedTexture_;
	public Scene_DataCenter	parent_;
	public GameObject		itemTurfPrefab_;
	public GameObject		itemDartPrefab_;
	public Texture2D[]		trophyTextures_;
	public Texture2D		trophyDark_;
	int						lastSnapped_;
	Texture					lastSnappedTexture_;
	float					prevScrollPosition_;
	/// <summary>
	/// Set to checkScroll while the menu may still be moving, and to checkScrollDummy once it has
	/// settled.
	/// </summary>
	CheckScrollDelegate		checkScrollDelegate_;
	ObjectUtil.OnFinishDelegate	onCloseDelegate_;

	BitArray				raceWinFlags_;
	BitArray				raceFlags_;
	/// <summary>
	/// Per-panel counts, indexed like menuItems_ and panelScrolls_; updateLoad resets them and
	/// loadOne fills them.
	/// </summary>
	NumPair[]				num_;
	struct NumPair{
		public int		numWins_;
		public int		total_;
	}
	int						currentPanel_;

	/// <summary>
	/// Deactivates and clears every active panel before activating the requested one, so only one
	/// panel holds items and a revisited panel is rebuilt by updateLoad.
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

	void Start()
	{
		object sendObject = null;
		// sendObject is reused for both messages: the start callback runs at once, and the close
		// callback is kept for OnClickClose.
		if (GameContext.instance.receiveMessage(GameContext.MessageID.StartCallback, ref sendObject)) {
			ObjectUtil.OnFinishDelegate onStart = sendObject as ObjectUtil.OnFinishDelegate;
			if (onStart != null) {
				onStart();
			}
		}
		if (GameContext.instance.receiveMessage(GameContext.MessageID.CloseCallback, ref sendObject)) {
			onCloseDelegate_ = sendObject as ObjectUtil.OnFinishDelegate;
		}
		num_ = new NumPair[menuItems_.Length];
		int idx = 0;
		foreach (GameObject go in menuItems_) {
			go.GetComponentInChildren<UIButton>().SetValueChangedDelegate(OnClickMenu);
			num_[idx].numWins_ = 0;
			num_[idx].total_ = 0;
			++idx;
		}
		lastSnapped_ = -1;
		lastSnappedTexture_ = null;
		foreach (GameObject go in menuItems_) {
			menuScroll_.AddItem(go);
		}
		menuSlider_.setTick(menuItems_.Length);
		menuScroll_.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);
		closeButton_.SetValueChangedDelegate(OnClickClose);
		AudioDB audio = GameContext.instance.mAudioDB;
		closeButton_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);

		GameContext context = GameContext.instance;
		if (context.mUserData == null) {
			// なんかいやなので、リザルトからの表示をしない
			return;
		}

		PlayData mPlayData = context.mUserData.mPlayData;
		object v=null;
		// When visiting data is present, records come from that player's play data instead of the
		// local user's.
		if (GameContext.instance.receiveMessage(GameContext.MessageID.VisitingData, ref v)){
			VisitingData data = v as VisitingData;
			mPlayData = data.mPlayData;
			LogObject.addEnterLog(LogObject.LogPrefKey.LogRaceWinsFriend);
		}
		// Bit i in each array stands for race program id i, as looked up in updateLoad.
		raceWinFlags_ = new BitArray(mPlayData.mRaceWinFlag);
		raceFlags_ = new BitArray(mPlayData.mRaceUseFlag);
		init();
	}

	/// <summary>
	/// Adds one ticket to the panel and counts it. Turf races use the turf prefab and all others
	/// use itemDartPrefab_, and the slider is resized after each add. Always returns true.
	/// </summary>
	bool loadOne(int index, DOCMParam.RaceProgram raceProgram, int scrollIndex)
	{
		bool win = raceWinFlags_.Get(index);
		if (win) {
			++num_[scrollIndex].numWins_;
		}
		++num_[scrollIndex].total_;
		GameObject go = (raceProgram.mGroundType == DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF)? itemTurfPrefab_ : itemDartPrefab_;
		GameObject obj = GameObject.Instantiate(go) as GameObject;
		obj.GetComponent<DataCenterTicket>().@set(index, raceProgram, win, trophyTextures_, trophyDark_);
		panelScrolls_[scrollIndex].AddItem(obj);
		var slider = panelScrolls_[scrollIndex].GetComponent<CustomSlider>();
		slider.setSliderSize();

		return true;
	}

	IEnumerator updateLoad(int scrollIndex)
	{
		yield return new WaitForSeconds(DelayTime);

		DOCMParam.GRADE grade;
		// Panels 0 to 3 map to RACE_GRADE_G1, G2, G3 and OPEN_SP; any other index ends the
		// coroutine without loading.
		switch (scrollIndex) {
		case 0: grade = DOCMParam.GRADE.RACE_GRADE_G1; break;
		case 1: grade = DOCMParam.GRADE.RACE_GRADE_G2; break;
		case 2: grade = DOCMParam.GRADE.RACE_GRADE_G3; break;
		case 3: grade = DOCMParam.GRADE.RACE_GRADE_OPEN_SP; break;
		default:           yield break;
		}
		DOCMParam raceParam = GameContext.instance.mRaceParam;

		// Callers pass lastSnapped_ as scrollIndex, so this clears the same counts that loadOne
		// fills.
		num_[lastSnapped_].numWins_ = 0;
		num_[lastSnapped_].total_ = 0;

		int onetime = 0;
		for (int i = 0; i < raceFlags_.Count; ++i) {
			if (!raceFlags_.Get(i)) {
				continue;
			}
			DOCMParam.RaceProgram raceProgram;
			if (!raceParam.TryGetRaceProgram((uint)i, out raceProgram)) {
				continue;
			}
			if (raceProgram.mRaceGrade != grade) {
				continue;
			}

			if (loadOne(i, raceProgram, scrollIndex)) {
				// Yields a frame after every fourth ticket. With 10 matching races it pauses after
				// the 4th and 8th tickets and finishes in the third frame after the delay.
				if (++onetime >= 4) {
					onetime = 0;
					yield return 0;
				}
			}
		}
		if (lastSnapped_ >= 0) {
			setNumText();
		}
	}

	void setNumText()
	{
		StringBuilder str = GameStatic.TempStrBuilder;
		str.Length = 0;
		// Formats the count as wins/total; for example, 3 wins out of 7 races gives "3/7".
		str.AppendFormat ("{0}/{1}", num_[lastSnapped_].numWins_, num_[lastSnapped_].total_);
		textCount_.Text = str.ToString();
	}

	void FixedUpdate()
	{
		if (checkScrollDelegate_ != null) {
			checkScrollDelegate_();
		}
	}

	/// <summary>
	/// A snap only starts polling; the tab counts as chosen once the scroll stops moving.
	/// </summary>
	void MyMenuScrollSnappedDelegate(IUIListObject item)
	{
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		checkScrollDelegate_ = checkScroll;
	}

	/// <summary>
	/// Runs the stored close callback before destroying this object.
	/// </summary>
	void OnClickClose(IUIObject obj)
	{
		if (null != onCloseDelegate_) {
			onCloseDelegate_();
		}
		GameObject.Destroy(gameObject);
	}

	public void scrollTo(int index)
	{
		if (menuScroll_) {
			menuScroll_.ScrollToItem(index, 0f);
		}
	}

	private void checkScrollDummy()
	{}

	/// <summary>
	/// Called on each fixed step while polling; movement under 0.0005 between two steps counts as
	/// settled.
	/// </summary>
	private void checkScroll()
	{
		float distance = Mathf.Abs(menuScroll_.ScrollPosition - prevScrollPosition_);
		prevScrollPosition_ = menuScroll_.ScrollPosition;
		if (distance < 0.0005f){
			snapped();
		}
	}

	/// <summary>
	/// Selects tab 0 directly without waiting for a snap, and saves its original texture so snapped
	/// can restore it later.
	/// </summary>
	void init()
	{
		int idx = 0;
		{
		bringIn(idx);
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
	}

	/// <summary>
	/// Restores the previous tab's texture and black text, highlights the snapped tab and stops
	/// polling. The count text is set at once from num_, then again when the reload ends. A new
	/// load starts only if the tab changed, after StopAllCoroutines ends any load still running.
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
		setNumText();
		checkScrollDelegate_ = checkScrollDummy;
		if (prevSnapped != par.Index) {
			bringIn(par.Index);
			StopAllCoroutines ();
			StartCoroutine (updateLoad(lastSnapped_));
		}
	}

	/// <summary>
	/// Scrolls to the container holding the clicked button over 0.3 seconds; the snap that follows
	/// does the selection.
	/// </summary>
	public void OnClickMenu(IUIObject obj)
	{
		menuScroll_.ScrollToItem(((obj.transform.parent).GetComponent<UIListItemContainer>()), 0.3f);
	}
}
