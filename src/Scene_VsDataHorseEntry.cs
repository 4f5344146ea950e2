/*
 * Drives the screen on which the player builds a data-match deck of up to five horses. Each picked
 * horse comes in through setEntryPrefab, fills the first free display slot and adds its level to a
 * running total. The shown average digit and rank textures are recomputed from that total after
 * every change. Tapping a slot or the cancel-all button reverses this and clears the highlight of
 * the matching item in the scroll list. The entry button leads through a name dialog and a
 * confirmation dialog to a coroutine that registers the deck with the server and, on success,
 * stores it in vsDataParam's deck table. Start must run before any pick, because it builds the
 * slot arrays and texture tables the other methods index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using _NetTask;

public class Scene_VsDataHorseEntry : MonoBehaviour
{
	public Camera mainCamera_;
	public UIButton buttonClose_;
	public VsDataHorseSelect VsDataHorseSelect_;
	private GameContext gameContext_;
	public RankMaterview rankMaterview;

	public Texture num00;
	public Texture num01;
	public Texture num02;
	public Texture num03;
	public Texture num04;
	public Texture num05;
	public Texture num06;
	public Texture num07;
	public Texture num08;
	public Texture num09;
	public Texture num10;
	public Texture num11;
	public Texture num12;
	public Texture num13;
	public Texture num14;
	public Texture num15;
	public Texture num16;
	public Texture num17;
	public Texture num18;
	public Texture num19;
	public Texture num20;
	public Texture num21;
	public Texture num22;
	public Texture numxx;
	/// <summary>
	/// Maps a rounded-up average level to its digit texture. Start fills it with keys 0 through 22
	/// plus 99, so every lookup key must be a whole number in that set.
	/// </summary>
	public Dictionary<double, Texture> numTexture = new Dictionary<double, Texture>();

	public Texture rank00;
	public Texture rank01;
	public Texture rank02;
	public Texture rank03;
	public Texture rank04;
	/// <summary>
	/// Rank textures indexed by the value that vsDataParam.getRank returns. Start fills it with
	/// five entries.
	/// </summary>
	public List<Texture> rankTexture_List = new List<Texture>();
	public GameObject rankObj;


	public const int ENTRYHORSE_MAXCOUNT = 5;
	/// <summary>
	/// Horses currently picked, in pick order. Removal closes the gap in this list, so its indices
	/// need not match slot indices.
	/// </summary>
	public List<HorseData> entryHorseList = new List<HorseData>();

	public MatchHorseInfo[] choiceHorses = new MatchHorseInfo[ENTRYHORSE_MAXCOUNT];

	//bgm
	private AudioFadeEffect bgm_;
	public GameObject bgmPrefab_;

	public GameObject numObj_;
	public UIButton entryBtn_;
	public UIButton allCancelBtn_;

	public Dictionary<int, Vector3> entryHorseButtonPos = new Dictionary<int, Vector3> {
		{0, new Vector3(-220f, -15f, 0)},
		{1, new Vector3(-70f, -15f, 0)},
		{2, new Vector3(80f, -15f, 0)},
		{3, new Vector3(230f, -15f, 0)},
		{4, new Vector3(380f, -15f, 0)}
	};

	public GameObject entryHorse1;
	public GameObject entryHorse2;
	public GameObject entryHorse3;
	public GameObject entryHorse4;
	public GameObject entryHorse5;
	public MatchHorseInfo horse1;
	public MatchHorseInfo horse2;
	public MatchHorseInfo horse3;
	public MatchHorseInfo horse4;
	public MatchHorseInfo horse5;

	/// <summary>
	/// Display slots, taken from horse1 to horse5 in Start. A slot counts as occupied while its
	/// entry_setflag is true.
	/// </summary>
	private MatchHorseInfo[] horses = new MatchHorseInfo[ENTRYHORSE_MAXCOUNT];

	private GameObject[] horseObjs = new GameObject[ENTRYHORSE_MAXCOUNT];


	public GameObject scroll   ;
	private GameObject Mover   ;

	/// <summary>
	/// Holds the sum, not the average, of getHorseLevel over entryHorseList. The average is derived
	/// from it after each change.
	/// </summary>
	private int horsePowerAverage ;
	/// <summary>
	/// Last shown average after rounding up, 99 once that exceeds 22, and 0 when no horse is
	/// picked.
	/// </summary>
	public int averagePower ;
	public GameObject averageObj ;

	private bool horsePowerAverage_zeroflag ;
	private const int CLEAR_AVERAGE = 0;
   
	public CommonDialog nameDialog;
	public CustomTextField textField_;
	public SpriteText name;
	public UIButton deckNameButton;
	/// <summary>
	/// Deck name sent to the server. setName keeps it in step with the text field.
	/// </summary>
	string deckName_ = string.Empty;


	/// <summary>
	/// Registers this scene's camera with GameContext before any Start runs.
	/// </summary>
	void Awake ()
	{
		gameContext_ = GameContext.instance; 
		gameContext_.setMainCamera (mainCamera_);

	}

	void Start ()
	{
		AudioDB audDB = GameContext.instance.mAudioDB;
		AudioSource SE = audDB.get(AudioDB.Category.System,(int)AudioDB.System.ok);
		
		buttonClose_.soundOnClick = SE;
		buttonClose_.SetValueChangedDelegate (OnClickClose);
	    
		entryBtn_.soundOnClick = SE;
		entryBtn_.SetValueChangedDelegate (entryOnclick);
	    
		allCancelBtn_.soundOnClick = SE;
		allCancelBtn_.SetValueChangedDelegate (allCancelOnclick);

		entryHorseList.Clear ();

		// Mover holds the scroll list items. onClickTopEntryHorse and allCancelOnclick walk its
		// children to clear their highlight.
		Mover = scroll.transform.FindChild ("Mover").gameObject; 


		MatchHorseInfo[] horses_ = {horse1, horse2, horse3, horse4, horse5};
		GameObject[] horseObjs_  = {entryHorse1, entryHorse2, entryHorse3, entryHorse4, entryHorse5};

		horses = horses_;
		horseObjs = horseObjs_;

		horsePowerAverage = 0;
		LevelLoader.startWipeOut();

		Dictionary<double, Texture> numTexture_ = new Dictionary<double, Texture> {
				{0f, num00},
				{1f, num01},
				{2f, num02},
				{3f, num03},
				{4f, num04},
				{5f, num05},
				{6f, num06},
				{7f, num07},
				{8f, num08},
				{9f, num09},
				{10f, num10},
				{11f, num11},
				{12f, num12},
				{13f, num13},
				{14f, num14},
				{15f, num15},
				{16f, num16},
				{17f, num17},
				{18f, num18},
				{19f, num19},
				{20f, num20},
				{21f, num21},
				{22f, num22},
				{99f, numxx}
		};

		numTexture = numTexture_;

		// Hands the digit table to vsDataParam only when it has none yet, so a table set earlier
		// is kept.
		if(GameStatic.instance.vsDataParam.NumTexture.Count == 0){
			GameStatic.instance.vsDataParam.NumTexture = numTexture_;
		}

		List<Texture> rankTexture_List_ = new List<Texture>{
			rank00,
			rank01,
			rank02,
			rank03,
			rank04
		};
		rankTexture_List = rankTexture_List_;

		// Shows the rank for an average of 0 until a horse is picked.
		rankObj.GetComponent<Renderer>().material.mainTexture = rankTexture_List[GameStatic.instance.vsDataParam.getRank(0)];
		playBGM();

		textField_.textField_.SetCommitDelegate(OnCommitDelegate);
		nameDialog.gameObject.SetActive(false);
		// Default deck name built from the current UTC month and day. The player can replace it
		// through the text field.
		DateTime time = DOCMTimeUtil.UTCNow();
		string deckName = time.ToString("MM月dd日") + "のデッキ";
		Debug.Log("deckName=" + deckName);
		name.Text = deckName;
		textField_.textField_.Text = deckName;
		deckName_ = deckName;


	}

	/// <summary>
	/// Adds a picked horse: it fills a slot, updates the total and redraws the average and rank
	/// textures.
	/// </summary>
	public void setEntryPrefab (HorseData horse)
	{
		AudioDB audDB = GameContext.instance.mAudioDB;
		AudioSource SE = audDB.get(AudioDB.Category.System,(int)AudioDB.System.ok);
		entryHorseList.Add(horse);
		// Index of the first free slot, or horses.Length when all five are occupied.
		int entryNo = checkEntryHorse()	;

		Debug.Log ("entryNo =" + entryNo);

		if (entryNo < ENTRYHORSE_MAXCOUNT) {
			MatchHorseInfo mh = horses[entryNo];
			mh.horseData_ = horse;  
			mh.set (mh.horseData_, SE, onClickTopEntryHorse);
			mh.init_vsData ();
			horseObjs [entryNo].SetActive (true);
			mh.entry_setflag = true;
			horsePowerAverage = horsePowerAverage + DOCMParam.getHorseLevel(horse);
			double a = 0;
			double numTex = 0;
			if (entryHorseList.Count != 0) {
				averageObj.SetActive (false);
				// For example, levels 10 and 11 give 21 / 2 = 10.5, which rounds up to 11 and
				// selects num11. An average of 22.4 rounds up to 23, exceeds 22, and so selects
				// the 99 key, which is numxx.
				a = (double)horsePowerAverage / (double)entryHorseList.Count;
				Debug.Log (a + "=" + horsePowerAverage + "/" + entryHorseList.Count);


				numTex = System.Math.Ceiling (a);

				Debug.Log ("numTex=" + numTex);	
				if (numTex > 22) {
					numTex = 99;
				}
			
			} else {
				averageObj.SetActive (true);
			}
			averagePower = (int)numTex;
			rankMaterview.changePower (averagePower);
			numObj_.GetComponent<Renderer>().material.mainTexture = numTexture[numTex];
			rankObj.GetComponent<Renderer>().material.mainTexture = rankTexture_List[GameStatic.instance.vsDataParam.getRank((int)numTex)];

			Debug.Log ("a=" + a + "numTex=" + numTex);
		} else {
			Debug.LogError ("error : entryNo > 5");
		}
	}
    

	/// <summary>
	/// Returns the index of the first slot whose entry_setflag is false. When every slot is set,
	/// entryNo has counted all of them, so the result is horses.Length.
	/// </summary>
	private int checkEntryHorse ()
	{
		int entryNo = 0;
		for (int i = 0; i < horses.Length; i++) {
			MatchHorseInfo mh = horses [i];
			entryNo++;
			if (mh.entry_setflag == false) {
				return i;
			}

		}
		return 	entryNo;
	}

	/// <summary>
	/// Runs when a filled slot is tapped. The button's parent carries the slot's MatchHorseInfo.
	/// </summary>
	private void onClickTopEntryHorse (IUIObject obj)
	{
		MatchHorseInfo mh = obj.transform.parent.GetComponent<MatchHorseInfo> ();
		setCloseEntry (mh.horseData_);


		// Finds the list item with the same unique ID and clears its highlight and entry flag,
		// stopping at the first match.
		foreach (Transform child in Mover.transform) {
			MatchHorseInfo mch = child.GetComponent<MatchHorseInfo> ();
			if (mh.horseData_.mUniqueID == mch.horseData_.mUniqueID) {
				mch.changeBg (false);
				mch.entry_flag = false;
				break;
			}

		}
	}

	/// <summary>
	/// Frees the slot holding this horse, removes the first list entry with the same ID, subtracts
	/// its level and redraws the display as setEntryPrefab does. When the list becomes empty,
	/// numTex stays 0 and averageObj is shown.
	/// </summary>
	public void setCloseEntry (HorseData horse)
	{
		

		int entryNo = checkCloseHorse (horse.mUniqueID);
		horseObjs [entryNo].SetActive (false);
		horses [entryNo].entry_setflag = false;

		for (int i = 0; i < entryHorseList.Count; i++) {
			HorseData horse_ = entryHorseList [i];
			if (horse_.mUniqueID == horse.mUniqueID) {
				entryHorseList.RemoveAt(i);
				break;
			}

		}
	

		horsePowerAverage = horsePowerAverage - DOCMParam.getHorseLevel(horse);
		double a = 0;
		double numTex = 0;
		if (entryHorseList.Count != 0) {
			averageObj.SetActive (false);
			a = (double)horsePowerAverage / (double)entryHorseList.Count;
		
			numTex = System.Math.Ceiling (a);
			if (numTex > 22) {
				numTex = 99;
			}

		} else {
			averageObj.SetActive (true);
		}
	
		averagePower = (int)numTex;
		rankMaterview.changePower (averagePower);
		numObj_.GetComponent<Renderer>().material.mainTexture = numTexture[numTex];
		rankObj.GetComponent<Renderer>().material.mainTexture = rankTexture_List[GameStatic.instance.vsDataParam.getRank((int)numTex)];
		Debug.Log ("a=" + a + "numTex=" + numTex);
	}

	/// <summary>
	/// Finds a slot by the unique ID of its horse. It logs an error and returns 0 when no slot
	/// matches.
	/// </summary>
	private int checkCloseHorse (ulong UniqueID)
	{
		for (int i = 0; i < horses.Length; i++) {
			MatchHorseInfo mh = horses [i];
			if (mh.horseData_.mUniqueID == UniqueID) {
				return i;
			}
		
		}
		Debug.LogError ("not checkCloseHorse");
		return 0;
	}


	/// <summary>
	/// Needs at least one horse before the name dialog opens. The final step is bound to the
	/// dialog's button on each click.
	/// </summary>
	private void entryOnclick (IUIObject obj)
	{
	
		if (entryHorseList.Count > 0) {
			nameDialog.gameObject.SetActive(true);
			deckNameButton.SetValueChangedDelegate(entryOnclickFinal);
		} else {
			DialogNotHorse ("エラー", "\n最低でも一頭はエントリーが必要です。");
		}
	}

	/// <summary>
	/// Asks for confirmation only when there is at least one horse and the name is not empty. An
	/// empty name falls through to the last branch.
	/// </summary>
	private void entryOnclickFinal(IUIObject obj){
		nameDialog.gameObject.SetActive(false);
		if (entryHorseList.Count > 0 && deckName_ != string.Empty && deckName_ != " " && deckName_ != "　") {
			DialogEntryHorse ("注意！", "\n一度登録すると変更できません。\n後から追加で登録することもできません。\n\nこのデッキでエントリーしますか？");
		} else if (entryHorseList.Count <= 0 && deckName_ != string.Empty) {
			DialogNotHorse ("エラー", "\n最低でも一頭はエントリーが必要です。");
		}else if (deckName_ == string.Empty ||deckName_ == " "  ||deckName_ ==  "　"){
			DialogNotHorse ("エラー", "\n最低でも一文字はデッキ名が必要です。");
		}
	}

	public GameObject DialogEntryHorse (string title, string msg)
	{
		GameObject dialog = null;
		dialog = CommonDialog.createInstance (
			true,
			true,
			false,
			title, msg,
			OnClickEntryHorse, null, null, true, -22f, true);
		return dialog;
	}


	/// <summary>
	/// Button 1 starts registration and button 0 closes the dialog. In the first case the coroutine
	/// destroys the dialog.
	/// </summary>
	public void OnClickEntryHorse (GameObject dialog, int buttonNo)
	{

		if (buttonNo == 1) {  
			StartCoroutine (RegistDatamatchDeckPacket (dialog));
		}else if (buttonNo == 0) { 
			Destroy (dialog.gameObject);
		}

	}



	public GameObject DialogNotHorse (string title, string msg)
	{
		GameObject dialog = null;
		dialog = CommonDialog.createInstance (
			false,
			true,
			false,
			title, msg,
			OnClickNotHorse, null, null, true, -22f, true);
		return dialog;
	}

	public GameObject DialogChangeScene (string title, string msg)
	{
		GameObject dialog = null;
		dialog = CommonDialog.createInstance (
			false,
			true,
			false,
			title, msg,
			OnClickChangeScene, null, null, true, -22f, true);
		return dialog;
	}

	public void OnClickNotHorse (GameObject dialog, int buttonNo)
	{

		Destroy (dialog.gameObject);

	}

	/// <summary>
	/// Any button on the completion dialog moves to the VsSelect scene.
	/// </summary>
	public void OnClickChangeScene (GameObject dialog, int buttonNo)
	{
		GameContext.instance.ChangeScene(GameContext.Scene.VsSelect);

	}

	/// <summary>
	/// Builds the request, then advances the network task once per frame until its reply
	/// arrives.
	/// </summary>
	IEnumerator RegistDatamatchDeckPacket (GameObject dialog)
	{
		RegistDatamatchDeckReqPacket request = new RegistDatamatchDeckReqPacket ();
		request.mUserID = GameContext.instance.mUserData.mUserID;
		request.mDeckName = deckName_;
		Debug.Log("request.mDeckName =" +request.mDeckName );
		// Starts at 10 and keeps the smallest nonzero mBlockType. For example, block types 0, 3
		// and 2 give 2, while no blocks or only zeros leave 10.
		byte blockType = 10;
		if(GameStatic.instance.vsDataParam.MBlock.Count != 0){
			foreach (DMatchBlock block in GameStatic.instance.vsDataParam.MBlock) {
				if (block.mBlockType == 0){
					continue;
				}
				if(blockType > block.mBlockType){
					blockType = block.mBlockType;
				}
			}
		}
		Debug.Log("エントリーblockType="  + blockType);

		DMatchDeck myDeck = new DMatchDeck();
		request.mBlockType = blockType;
		myDeck.mBlockType = blockType;


		// Copies the IDs in pick order into the request array, narrowed to uint, and into the
		// deck's five fixed fields. A sixth index only logs an error for the deck.
		for (int i = 0; i < entryHorseList.Count; i++) {
			
			request.mHorseID[i] = (uint)entryHorseList [i].mUniqueID;
			switch (i) {
			case 0:
				myDeck.mHorseID0 = entryHorseList [i].mUniqueID;
				break;
			case 1:
				myDeck.mHorseID1 = entryHorseList [i].mUniqueID;
				break;
			case 2:
				myDeck.mHorseID2 = entryHorseList [i].mUniqueID;
				break;
			case 3:
				myDeck.mHorseID3 = entryHorseList [i].mUniqueID;
				break;
			case 4:
				myDeck.mHorseID4 = entryHorseList [i].mUniqueID;
				break;
			default: 
				Debug.LogError ("error:entryHorseList.Count=" + i);
				break;
			}
			Debug.Log ("entryHorseList[i].mUniqueID=" + entryHorseList [i].mUniqueID);
		}

		TaskBase testTask = new TaskBase (request);
		// The confirmation dialog is closed before the first Proc call.
		Destroy (dialog.gameObject);
		while (testTask!=null){
			testTask.Proc ();
			switch (testTask.GetStat ()) {
			case TaskBase.TASK_STAT.STAT_DONE:
				RegistDatamatchDeckRepPacket response = testTask.GetResult () as RegistDatamatchDeckRepPacket;
				// On success, the server-assigned ID, group and day complete the local deck, which
				// is stored in MDeck under its ID before the completion dialog appears.
				// Dictionary.Add throws if that ID is already a key.
				if (response.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
					Debug.Log("GetDatamatchPointRepPacket mServerResult: " + response.mServerResult.reply_code);
					myDeck.mDMatchDeckID = response.mDMatchDeckID;
					myDeck.mGroup = response.mGroup;
					myDeck.mDay = response.mDay;
					myDeck.mDeckName = deckName_;
					VsDataParam.DeckData deck = new VsDataParam.DeckData ();
					deck.mMatchDeck = myDeck;

					GameStatic.instance.vsDataParam.MDeck.Add((int)myDeck.mDMatchDeckID, deck);


					Debug.Log("myDeck.mDMatchDeckID =" + myDeck.mDMatchDeckID+":myDeck.mGroup="+myDeck.mGroup );
					testTask.Term ();
					testTask = null;
					DialogChangeScene("登録","登録完了しました。\n\nレースエントリーに進みます。");

				} else if (response.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_TOO_LOW_HORSEPOW ) {
					Debug.Log ("総合力足りない");
					DialogNotHorse ("警告", "馬総合力が足りない馬がいます。\n確認して再度エントリーしてください。");
					testTask.Term ();
					testTask = null;
				}else if (response.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_NG_BADWORD) {
					Debug.Log ("不正デッキ名");
					DialogNotHorse ("不正デッキ名", "デッキ名を変更して\n再度エントリーしてください。");
					testTask.Term ();
					testTask = null;
				} else {
					DialogNotHorse ("エラー", "\n登録できませんでした。\n" + response.mServerResult.reply_code);
					testTask.Term ();
					testTask = null;
				}
			
				break;

			}
			// Waits one frame between Proc calls.
			yield return null;	
		}
	}

	/// <summary>
	/// Clears the list, the total and the display, frees every slot and unhighlights every list
	/// item. Slots keep their previous horseData_.
	/// </summary>
	private void allCancelOnclick (IUIObject obj)
	{
		entryHorseList.Clear ();
		horsePowerAverage = 0;
		averageObj.SetActive (true);


		averagePower = 0;
		rankMaterview.changePower (averagePower);
		numObj_.GetComponent<Renderer>().material.mainTexture = numTexture[0];
		rankObj.GetComponent<Renderer>().material.mainTexture = rankTexture_List[GameStatic.instance.vsDataParam.getRank(0)];
		

		foreach (MatchHorseInfo mh in horses) {
			mh.entry_setflag = false;	
		}

		foreach(GameObject o in horseObjs)
		{
			o.SetActive (false);
		}

		foreach (Transform child in Mover.transform) {
			
			MatchHorseInfo mch = child.GetComponent<MatchHorseInfo> ();

			mch.changeBg (false);
			mch.entry_flag = false;
		}

	}

	/// <summary>
	/// Creates the BGM child only when none exists. stopBGM clears the reference, so a later call
	/// creates a new one.
	/// </summary>
	public void playBGM ()
	{
		if (null == bgm_) {

			GameObject bgm = UnityEngine.Object.Instantiate (bgmPrefab_) as GameObject;
			bgm.transform.parent = transform;
			bgm_ = bgm.GetComponent<AudioFadeEffect> ();
			bgm_.play ();
		}
	}

	public void stopBGM ()
	{
		if (bgm_ != null) {
			bgm_.stopOverScene ();
			bgm_ = null;
		}
	}



	/// <summary>
	/// Clears the current horse and returns to the VsChoice scene.
	/// </summary>
	void OnClickClose (IUIObject obj)
	{
		if(GameContext.instance.mCurrHorseData!=null){
			GameContext.instance.mCurrHorseData=null;
		}
		
		GameContext.instance.ChangeScene(GameContext.Scene.VsChoice);
	}

	/// <summary>
	/// When the text is committed, copies the field's text into deckName_ through setName.
	/// </summary>
	void OnCommitDelegate(IKeyFocusable control)
	{
		setName(getName());
	}


	public string getName()
	{
		return textField_.Text;
	}
	
	 
	public void setName(string name)
	{
		textField_.Text = name;
		deckName_ = name;
	}


	// Update is called once per frame
	void Update ()
	{
		
	}
}
