/*
 * Drives one row of a support-ticket picker. It tracks which numbered buttons are selected in
 * either single mode (1) or bracket mode (2) and builds a sheet count typed digit by digit. Start
 * wires every button to shared click handlers. Clicks toggle a button's material between
 * _material[0] (off) and _material[1] (on) and record the pick in SelectBettingticket. Each change
 * is reported to a PurchaseABettingTicket component that is looked up by scene path and cached in
 * DancingTable. OuenCheck later validates the picks and the count against match limits and the
 * user's points, and materialONOFF locks the row once it counts as bought.
 */
using UnityEngine;
using System;

public class OuenBettingticket : MonoBehaviour
{
	/// <summary>
	/// Label prefixes for supportType: AWIN is shown when mYellType is 1 and FRAME for any other
	/// value.
	/// </summary>
	private const string AWIN = "単勝";
	private const string FRAME = "枠連";
	
	/// <summary>
	/// Row identifier passed to PurchaseABettingTicket and compared with pick numbers in
	/// materialONOFF.
	/// </summary>
	[SerializeField] int ID;
	/// <summary>
	/// Index 0 is the unselected look and index 1 the selected look; buttons are compared by
	/// material name, with or without Unity's " (Instance)" suffix.
	/// </summary>
	[SerializeField] Material[] _material;
	[SerializeField] UIButton Buttonswitching;
	[SerializeField] UIButton W01_01;
	[SerializeField] UIButton W01_02;
	[SerializeField] UIButton W01_03;
	[SerializeField] UIButton W01_04;
	[SerializeField] UIButton W01_05;
	[SerializeField] UIButton W01_06;
	[SerializeField] UIButton W01_07;
	[SerializeField] UIButton W01_08;
	[SerializeField] UIButton W01_09;
	[SerializeField] UIButton W01_10;
	[SerializeField] UIButton W01_11;
	[SerializeField] UIButton W01_12;
	[SerializeField] UIButton W01_13;
	[SerializeField] UIButton W01_14;
	[SerializeField] UIButton W01_15;
	[SerializeField] UIButton W01_16;
	[SerializeField] UIButton B01_01;
	[SerializeField] UIButton B01_02;
	[SerializeField] UIButton B01_03;
	[SerializeField] UIButton B01_04;
	[SerializeField] UIButton B01_05;
	[SerializeField] UIButton B01_06;
	[SerializeField] UIButton B01_07;
	[SerializeField] UIButton B01_08;
    [SerializeField] public SpriteText supportType;
	[SerializeField] public SpriteText supportSheet;
	[SerializeField] public SpriteText supportPopular;
	GameObject DancingTable;
	[SerializeField] UIButton ButtonsupportSheet;

	/// <summary>
	/// Filled by Initialized in a fixed order: W01_01..W01_16 at indexes 0..15, then B01_01..B01_08
	/// at 16..23. materialONOFF depends on that order.
	/// </summary>
	[SerializeField] UIButton[] button_all = new UIButton[24];
	/// <summary>
	/// Index 0 holds the current mYellType; indexes 1..16 are 1 when that number is picked and 0
	/// otherwise. W and B buttons with the same number share a slot.
	/// </summary>
	[SerializeField] public int[] SelectBettingticket = new int[17];

	[SerializeField] GameObject WinObj01;
	[SerializeField] GameObject BracketQuinellaObj01;
	/// <summary>
	/// Set to 1 by materialONOFF; after that PurchasedCheck reports the row as bought and every
	/// click handler does nothing.
	/// </summary>
	public int SelectBettingticketconst;

	public int mYellType = 1; //2:枠連

	[SerializeField] GameObject check_icon;
	[SerializeField] public SpriteText calculationSheet;
	/// <summary>
	/// Sheet count kept as a digit string so setCalulation can append keypad digits; "" means no
	/// count entered.
	/// </summary>
	[SerializeField] public string Betting_sheet = "";

	/// <summary>
	/// Must run before Switch or the material resets, since those walk button_all. A nonzero
	/// SelectBettingticket[0] restores the saved mode and label text instead of clearing the count.
	/// </summary>
	public void Initialized()
	{
		button_all = new UIButton[]{
			W01_01,
			W01_02,
			W01_03,
			W01_04,
			W01_05,
			W01_06,
			W01_07,
			W01_08,
			W01_09,
			W01_10,
			W01_11,
			W01_12,
			W01_13,
			W01_14,
			W01_15,
			W01_16,
			B01_01,
			B01_02,
			B01_03,
			B01_04,
			B01_05,
			B01_06,
			B01_07,
			B01_08,
		};

		mYellType = 1;
		if( SelectBettingticket[0] == 0 ){
			Betting_sheet = "";
			supportSheet.Text = "";
		}
		// supportType is reset to the bare prefix before the "text" theme appends the picked
		// numbers, or the numbers would pile up.
		if( SelectBettingticket[0] != 0 ){
			mYellType = SelectBettingticket[0];
			supportType.Text =  mYellType == 1 ? AWIN : FRAME;
			SelectBettingticket_("text");
		}else{
			supportType.Text =  mYellType == 1 ? AWIN : FRAME;
		}
	}

	// Use this for initialization
	void Start ()
	{
		buttonset();
	}

	/// <summary>
	/// Every null check lets a row omit any button in the scene without breaking the rest of the
	/// wiring.
	/// </summary>
	void buttonset()
	{
		if( W01_01 != null ){
			W01_01.SetValueChangedDelegate(OnClickOuenButton);

		}

		if( W01_02 != null ){
			W01_02.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_03 != null ){
			W01_03.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_04 != null ){
			W01_04.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_05 != null ){
			W01_05.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_06 != null ){
			W01_06.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_07 != null ){
			W01_07.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_08 != null ){
			W01_08.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_09 != null ){
			W01_09.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_10 != null ){
			W01_10.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_11 != null ){
			W01_11.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_12 != null ){
			W01_12.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_13 != null ){
			W01_13.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_14 != null ){
			W01_14.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_15 != null ){
			W01_15.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( W01_16 != null ){
			W01_16.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( B01_01 != null ){
			B01_01.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( B01_02 != null ){
			B01_02.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( B01_03 != null ){
			B01_03.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( B01_04 != null ){
			B01_04.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( B01_05 != null ){
			B01_05.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( B01_06 != null ){
			B01_06.SetValueChangedDelegate(OnClickOuenButton);
			
		}


		if( B01_07 != null ){
			B01_07.SetValueChangedDelegate(OnClickOuenButton);
			
		}

		if( B01_08 != null ){
			B01_08.SetValueChangedDelegate(OnClickOuenButton);
			
		}
		
		if( Buttonswitching != null ){
			Buttonswitching.SetValueChangedDelegate(OnClickButtonswitching);
			
		}


		if( ButtonsupportSheet != null ){
			ButtonsupportSheet.SetValueChangedDelegate(OnClickButtonsupportSheet);
			
		}

		// All W, B and control buttons share the same system decide sound.
		AudioDB mAudio = GameContext.instance.mAudioDB;
		AudioSource soundDecide = mAudio.get(AudioDB.Category.System, (int)AudioDB.System.kettei);

		if (W01_01 != null) { W01_01.soundOnClick = soundDecide; }
		if (W01_02 != null) { W01_02.soundOnClick = soundDecide; }
		if (W01_03 != null) { W01_03.soundOnClick = soundDecide; }
		if (W01_04 != null) { W01_04.soundOnClick = soundDecide; }
		if (W01_05 != null) { W01_05.soundOnClick = soundDecide; }
		if (W01_06 != null) { W01_06.soundOnClick = soundDecide; }
		if (W01_07 != null) { W01_07.soundOnClick = soundDecide; }
		if (W01_08 != null) { W01_08.soundOnClick = soundDecide; }
		if (W01_09 != null) { W01_09.soundOnClick = soundDecide; }
		if (W01_10 != null) { W01_10.soundOnClick = soundDecide; }
		if (W01_11 != null) { W01_11.soundOnClick = soundDecide; }
		if (W01_12 != null) { W01_12.soundOnClick = soundDecide; }
		if (W01_13 != null) { W01_13.soundOnClick = soundDecide; }
		if (W01_14 != null) { W01_14.soundOnClick = soundDecide; }
		if (W01_15 != null) { W01_15.soundOnClick = soundDecide; }
		if (W01_16 != null) { W01_16.soundOnClick = soundDecide; }
		if (B01_01 != null) { B01_01.soundOnClick = soundDecide; }
		if (B01_02 != null) { B01_02.soundOnClick = soundDecide; }
		if (B01_03 != null) { B01_03.soundOnClick = soundDecide; }
		if (B01_04 != null) { B01_04.soundOnClick = soundDecide; }
		if (B01_05 != null) { B01_05.soundOnClick = soundDecide; }
		if (B01_06 != null) { B01_06.soundOnClick = soundDecide; }
		if (B01_07 != null) { B01_07.soundOnClick = soundDecide; }
		if (B01_08 != null) { B01_08.soundOnClick = soundDecide; }
		if (Buttonswitching != null) { Buttonswitching.soundOnClick = soundDecide; }
		if (ButtonsupportSheet != null) { ButtonsupportSheet.soundOnClick = soundDecide; }
	}

	/// <summary>
	/// Works only while the row is not bought. It asks PurchaseABettingTicket to start count entry
	/// for this row, then moves check_icon to this row's height while keeping its x and z.
	/// </summary>
	private void OnClickButtonsupportSheet(IUIObject obj)
	{
		if(PurchasedCheck() != 0){
			if(DancingTable == null){
				DancingTable = GameObject.Find("/DancingTable(Clone)/PurchaseABettingTicket");
			}

			if(DancingTable != null){
				DancingTable.GetComponent<PurchaseABettingTicket>().Calulation_ON(ID);
				Vector3 check_iconScale = check_icon.gameObject.transform.position;
				Vector3 transform = gameObject.transform.position;
				check_icon.gameObject.transform.position = new Vector3(check_iconScale.x , transform.y , check_iconScale.z); 
			}
			
		}
	}

	/// <summary>
	/// Forwards this row's current mode and ID so PurchaseABettingTicket can decide on a mode
	/// switch, which arrives back through Switch.
	/// </summary>
	private void OnClickButtonswitching(IUIObject obj)
	{
		if(PurchasedCheck() != 0){
			if(DancingTable == null){
				DancingTable = GameObject.Find("/DancingTable(Clone)/PurchaseABettingTicket");
			}
			if(DancingTable != null){
				DancingTable.GetComponent<PurchaseABettingTicket>().setButtonSwitch(mYellType,ID);
			}
		}
			
	}

	/// <summary>
	/// W01_nn and B01_nn both map to the number nn (1..16 and 1..8), so the mode, not the button,
	/// tells the two panels apart.
	/// </summary>
	private void OnClickOuenButton(IUIObject obj)
	{
		UIButton jiji = obj as UIButton;
		if (null == jiji)
			return;

   		if(jiji == W01_01){
			onClick(1,jiji);
		}else if(jiji == W01_02){
			onClick(2,jiji);
		}else if(jiji == W01_03){
			onClick(3,jiji);
		}else if(jiji == W01_04){
			onClick(4,jiji);
		}else if(jiji == W01_05){	
			onClick(5,jiji);
		}else if(jiji == W01_06){
			onClick(6,jiji);
		}else if(jiji == W01_07){
			onClick(7,jiji);
		}else if(jiji == W01_08){
			onClick(8,jiji);
		}else if(jiji == W01_09){
			onClick(9,jiji);
		}else if(jiji == W01_10){
			onClick(10,jiji);
		}else if(jiji == W01_11){
			onClick(11,jiji);
		}else if(jiji == W01_12){
			onClick(12,jiji);
		}else if(jiji == W01_13){
			onClick(13,jiji);
		}else if(jiji == W01_14){
			onClick(14,jiji);
		}else if(jiji == W01_15){
			onClick(15,jiji);
		}else if(jiji == W01_16){
			onClick(16,jiji);
		}else if(jiji == B01_01){
			onClick(1,jiji);
		}else if(jiji == B01_02){
			onClick(2,jiji);
		}else if(jiji == B01_03){	
			onClick(3,jiji);
		}else if(jiji == B01_04){
			onClick(4,jiji);
		}else if(jiji == B01_05){	
			onClick(5,jiji);
		}else if(jiji == B01_06){
			onClick(6,jiji);
		}else if(jiji == B01_07){
			onClick(7,jiji);
		}else if(jiji == B01_08){
			onClick(8,jiji);
		}
	}


	/// <summary>
	/// Toggles pick ingNumber on the pressed button and refreshes both labels.
	/// </summary>
	void onClick(int ingNumber,UIButton button){

		if(DancingTable == null){
			DancingTable = GameObject.Find("/DancingTable(Clone)/PurchaseABettingTicket");
		}
		
		// The pick is reported before the purchased check, so PurchaseABettingTicket sees it even
		// when the row is already bought.
		DancingTable.GetComponent<PurchaseABettingTicket>().setButtonBettingNumber(mYellType,ID,ingNumber);

		if(PurchasedCheck() != 0){

			if(mYellType == 1){
				
			}
			if(mYellType == 2){
				
			}

			// Captured before any change, so the two blocks below both test the material as it was
			// before the click and at most one of them runs.
			Material materialNow = button.gameObject.GetComponent<Renderer>().material;

			// Unselected button: the pick is stored only if "countadd" accepts it. If it does, the
			// else branch switches the button to _material[1].
			if(materialNow.name == _material[0].name || materialNow.name == _material[0].name + " (Instance)"){
				if(SelectBettingticket_("countadd",ingNumber) == 1){
					if(materialNow.name == _material[1].name || materialNow.name == _material[1].name + " (Instance)"){
						button.gameObject.GetComponent<Renderer>().material = _material[0];
					}else if(materialNow == _material[0] || materialNow.name == _material[0].name + " (Instance)"){
						button.gameObject.GetComponent<Renderer>().material = _material[1];
					}
				}
			}

			// Selected button: reset to _material[0] and its slot cleared, whatever the count.
			if(materialNow.name == _material[1].name || materialNow.name == _material[1].name + " (Instance)"){
				if(materialNow.name == _material[1].name || materialNow.name == _material[1].name + " (Instance)"){
					button.gameObject.GetComponent<Renderer>().material = _material[0];
				}else if(materialNow == _material[0] || materialNow.name == _material[0].name + " (Instance)"){
					button.gameObject.GetComponent<Renderer>().material = _material[1];
				}
				SelectBettingticket[ingNumber] = 0;
			}
			// The label must be reset to its prefix before "text" appends the pick numbers.
			supportType.Text =  mYellType == 1 ? AWIN : FRAME;
			SelectBettingticket_("text");
			
			calculationSheet.Text = Betting_sheet + "枚";
		}
	}
	
	/// <summary>
	/// Clears the picks and the count first, then repaints every button as unselected.
	/// </summary>
	public void Bettingticket_Initialization(){
		SelectBettingticket_("Initialization");
		SelectBettingticket_("InitializationButton");
	}

	/// <summary>
	/// Does nothing if the mode is unchanged; otherwise it clears picks and count, unhighlights all
	/// buttons and swaps the visible panel.
	/// </summary>
	public void Switch(int mYellType){
		if(this.mYellType != mYellType){
			this.mYellType = mYellType;
			SelectBettingticket[0] = mYellType;
			SelectBettingticket_("Initialization");

			for(int x = 0; x < button_all.Length; x++){
				if(button_all[x] != null){
					button_all[x].gameObject.GetComponent<Renderer>().material = _material[0];
				}else{
					Debug.Log("button_all[x] NUll ERROR ");
				}
			}

			switchBetting();
		}
	}

	/// <summary>
	/// The active mode's panel is placed at local x 0 and the other at x 980.2. A mode other than 1
	/// or 2 leaves both panels where they are.
	/// </summary>
	private void switchBetting()
	{
		Vector3 win = WinObj01.transform.localPosition;
		Vector3 Bracket = BracketQuinellaObj01.transform.localPosition;

		if( mYellType == 1){
			win.x = 0;
			Bracket.x = 980.2f;
			WinObj01.transform.localPosition = new Vector3(win.x , win.y , win.z);
			BracketQuinellaObj01.transform.localPosition = new Vector3(Bracket.x , Bracket.y , Bracket.z); 

		}else if( mYellType == 2){
			win.x = 980.2f;
			Bracket.x = 0;
			WinObj01.transform.localPosition = new Vector3(win.x , win.y , win.z);
			BracketQuinellaObj01.transform.localPosition = new Vector3(Bracket.x , Bracket.y , Bracket.z); 
		}
	}

	/// <summary>
	/// number -1 clears the count; any other number is appended as digits to Betting_sheet. The
	/// call returns the resulting count, or 0 when the digit was rejected.
	/// </summary>
	public int setCalulation(int number,int select_Calulation,int a_all,int yell_frame_remaining_value_all,int now_a){
		if(number != -1){
			 //値リミット
			if( Betting_sheet == "" || Betting_sheet == "枚" ){
				if( number == 0 ){
					return 0;
				}
			}
			
			string addNumber = "0";
			addNumber = Betting_sheet;
			addNumber += System.Convert.ToString(number);


			// Example: Betting_sheet "1" plus number 5 gives "15", which is kept only if 15 is
			// within mYellSingleLimit in mode 1 or mYellFrameLimit in mode 2. Over the limit, the
			// old count stays and is returned.
			if( System.Convert.ToUInt32(addNumber) <= GameStatic.instance.vsDataParam.mDatamatchSetting.mYellSingleLimit && mYellType == 1 || 
				System.Convert.ToUInt32(addNumber) <= GameStatic.instance.vsDataParam.mDatamatchSetting.mYellFrameLimit && mYellType == 2 ){

				//残りを下回る場合は値を更新しない
				if((yell_frame_remaining_value_all - System.Convert.ToInt32(addNumber)  + a_all - now_a) < 0){
					return 0;
				}


				Betting_sheet = addNumber;
			}
		}

		if(number == -1){
			Betting_sheet = "";
		}

		calculationSheet.Text = Betting_sheet + "枚";
		supportSheet.Text = Betting_sheet + "枚";
		
		// Empty counts read as 0; both labels have already been refreshed.
		return Betting_sheet == "" ? 0 : System.Convert.ToInt32(Betting_sheet);
	}

	public void ButtonSet(int mYellType,int ID,int ingNumber){
	}
	
	// Update is called once per frame
	void Update () {
		
	}



	/// <summary>
	/// Multiplexes several operations on the pick state by theme name. "count", "text" and
	/// "materialONOFF" need ingNumber 0, "countadd" needs a nonzero one, and any theme that matches
	/// nothing returns 0.
	/// </summary>
	public int SelectBettingticket_(string theme,int ingNumber = 0){
		

		if(theme == "Initialization"){ 
			//初期化
			for(int x = 0; x < SelectBettingticket.Length; x++){
				SelectBettingticket[x] = 0;
			}
			SelectBettingticket[0] = mYellType;

			supportType.Text =  mYellType == 1 ? AWIN : FRAME;

			Betting_sheet = "";
			supportSheet.Text = "";
			return 1;
		}
		
		// This theme has no return of its own, so it falls through the later checks, matches none
		// of them and returns 0.
		if(theme == "InitializationButton"){ 
			//初期化
			for(int x = 0; x < button_all.Length; x++){
				if(button_all[x] != null){
					button_all[x].gameObject.GetComponent<Renderer>().material = _material[0];
				}else{
					Debug.Log("button_all[x] NUll ERROR ");
				}
			}
		}

		if( theme == "count" && ingNumber == 0){
			//いくつか押されているか調べる
			int	buttonOnCount = 0;
			for(int x = 1; x < SelectBettingticket.Length; x++){
				if(SelectBettingticket[x] != 0){
					buttonOnCount++;
				}
			}
			SelectBettingticket[0] = mYellType;
			return buttonOnCount;
		}

		// Example: picks 2 and 5 append "2-5"; in mode 2 a single pick 4 appends "4-4". The
		// numbers are appended to whatever supportType already shows, and the call returns the
		// pick count.
		if( theme == "text" && ingNumber == 0){
			//いくつか押されているか調べる
			int	buttonOnCount = 0; //ボタンの数を数える
			int	addCount = 0; //文章の数を数える
			string text = ""; //数字を入れる
			for(int x = 1; x < SelectBettingticket.Length; x++){
				if(SelectBettingticket[x] != 0){
					if(addCount == 0){
						text += x;
						 
					}else{
						text = text + "-" + x;
					}
					buttonOnCount++;
					addCount++;
				}
			}
			if(text != ""){
				if(mYellType == 2 && addCount == 1){
					supportType.Text = supportType.Text + text + "-" + text;
				}else{
					supportType.Text = supportType.Text + text;
				}
			}
			SelectBettingticket[0] = mYellType;
			return buttonOnCount;
		}

		// Counts the other picks; pressing a number that is already picked clears it first.
		// Example, mode 2 with 3 and 5 picked: pressing 7 gives count 2, so nothing changes and
		// the call returns 0. Pressing 3 gives count 1, so 3 is set again and the call returns 1.
		if( theme == "countadd" && ingNumber != 0){
			//Array内でtrueの数を調べる
			int count = 0;
			for(int x = 1; x < SelectBettingticket.Length; x++){
				if(SelectBettingticket[x] != 0){
					count++;
					if( ingNumber == x ){
						SelectBettingticket[ingNumber] = 0;
						count--;
					}
				}
			}
			if( mYellType == 1 && count < 1  ){
				SelectBettingticket[ingNumber] = 1;
				return 1;
			}else if( mYellType == 2 && count < 2 ){
				SelectBettingticket[ingNumber] = 1;
				return 1;
			}
			SelectBettingticket[0] = mYellType;
			return 0;
		}
	
		// Repaints all buttons as off, then highlights only the pick equal to ID. Example: in mode
		// 2, x 2 maps to b = 16+2-1 = 17, which is B01_02; in mode 1, x 3 maps to b = 2, which is
		// W01_03.
		if( theme == "materialONOFF" && ingNumber == 0){
		//materialの切り替え

			for(int x = 0; x < button_all.Length; x++){
				if(button_all[x] != null){
					button_all[x].gameObject.GetComponent<Renderer>().material = _material[0];
				}else{
					Debug.Log("button_all[x] NUll ERROR ");
				}
			}
			
			for(int x = 1; x < SelectBettingticket.Length; x++){
				if(SelectBettingticket[x] == 1){
					int b = (mYellType == 2 ? 16 : 0) + x - 1;
					if(b >= 0 && button_all[b] != null){
						if(ID == x){
							button_all[b].gameObject.GetComponent<Renderer>().material = _material[1];
							// Marks the row as bought, which locks every click handler through
							// PurchasedCheck.
							SelectBettingticketconst = 1;
							supportPopular.Text = "【応援済み】";
							supportSheet.Text = Betting_sheet + "枚";
						}
					}else{
						Debug.Log("button_all[x] NUll ERROR ");
					}
				}
			}
			return 1;
		}

		int nowBettingsheet = 0;
		// An empty or non-numeric count is read as 0. Mode 1 is checked against mYellMedalLimit
		// and mode 2 against mYellFrameLimit.
		if( theme == "Bettingsheetlimit" && ingNumber == 0){
			if( (int.TryParse( Betting_sheet ,out nowBettingsheet)? System.Convert.ToInt32(Betting_sheet) : 0 ) <= GameStatic.instance.vsDataParam.mDatamatchSetting.mYellMedalLimit && mYellType == 1 ||
				(int.TryParse( Betting_sheet ,out nowBettingsheet)? System.Convert.ToInt32(Betting_sheet) : 0 ) <= GameStatic.instance.vsDataParam.mDatamatchSetting.mYellFrameLimit && mYellType == 2 ){
						return 1;
				}
		}

		// Returns 1 when the count is no more than the user's mDP points, with an empty count read
		// as 0.
		if( theme == "Bettingsheethavepointcheck"){
			//リミットチェック。所持ポイント。
			if( (int.TryParse( Betting_sheet ,out nowBettingsheet)? System.Convert.ToInt32(Betting_sheet) : 0 ) <= GameContext.instance.mUserData.mGamePoint.mDP){
					return 1;
			}
		}
		
		return 0;
	}


	/// <summary>
	/// Returns 0 once the row is bought and 1 otherwise.
	/// </summary>
	int PurchasedCheck(){
		if(SelectBettingticketconst == 1){
			return 0;
		}
		return 1;
	}


	/// <summary>
	/// Result codes: 0 bought already; 4 no picks and no count; 1 no count, or the wrong number of
	/// picks (mode 1 needs exactly 1, mode 2 needs 1 or 2); 2 count over limit; 4 count over the
	/// points held; 5 everything passes.
	/// </summary>
	public int OuenCheck(){
		
		//応援券が買われたかどうかチェック
		if(PurchasedCheck() == 0){
			return 0;
		}

		int CheckBetting = SelectBettingticket_("count");
		if(CheckBetting == 0){
			// The empty test comes first so Convert.ToInt32 never sees "".
			if(Betting_sheet == "" || System.Convert.ToInt32(Betting_sheet) == 0 ){
				return 4;
			}
		}
		
			//制限値チェック。押す数と選択しかた
		if(Betting_sheet == "" || System.Convert.ToInt32(Betting_sheet) == 0 ){
			return 1;
		}
		if( (CheckBetting != 1 && mYellType == 1) ||
			((CheckBetting > 2 || CheckBetting == 0)  && mYellType == 2)		){
				return 1;
		}

			//制限値チェック。おうえんシート上限。
		if(SelectBettingticket_("Bettingsheetlimit") == 0){
			return 2;
		}

			//リミットチェック。おうえんポイント消費限度額。
		
		_NetTask.UserData point = GameContext.instance.mUserData;
		if(SelectBettingticket_("Bettingsheethavepointcheck") == 0){
			return 4;
		}

		return 5;
	}

	/// <summary>
	/// Betting_sheet must hold digits here, because Convert.ToInt32 throws FormatException on an
	/// empty string.
	/// </summary>
	public int getOuenCheckSheet(){
		return  System.Convert.ToInt32(Betting_sheet);
	}

	public void calculationSheetText(){
		calculationSheet.Text = Betting_sheet + "枚";
	}
}
