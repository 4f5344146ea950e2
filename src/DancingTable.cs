/*
 * Builds a table of per-gate rows from a yell record and wires the four buttons of the window.
 * Start registers click handlers and the shared ok sound. Call initialize with the data before the
 * user presses Select. initialize spawns one prefab row for each horse with a non-zero gate,
 * places the rows by gate number and fills dMatchYellArray. Select hands that array to the
 * betting-ticket panel, but only after a time-of-day gate.
 */
using UnityEngine;
using System;

public class DancingTable : MonoBehaviour {

	[SerializeField]
	private UIButton button_Close;         //閉じるボタン
	[SerializeField]
	private UIButton button_Select;          //申し込む場合はこちら
	[SerializeField]
	private UIButton button_Reload;          //読み込み直し
	[SerializeField]
	private UIButton button_Help;            //ヘルプボタン

	[SerializeField]
	private GameObject PurchaseABettingTicket;
	[SerializeField]
	private GameObject PurchaseABettingTicket_base;
	[SerializeField]
	private PurchaseABettingTicket PurchaseABettingTicketCode;


	[SerializeField]
	private GameObject prefab_DancingTable;
	[SerializeField]
	private GameObject objectchild_DancingTableList;


	private _NetTask.DMatchYell dMatchYell;

	private DOCMParam.RaceProgram raceProgram;

	private _NetTask.DMatchProgram ProgramData;


	/// <summary>
	/// Sized to the full horse count. Slots beyond the number of non-zero gates stay null, and the
	/// array itself is null until initialize runs.
	/// </summary>
	private _NetTask.DMatchYell[] dMatchYellArray;


	void Start () {
		buttonset();
	}

	public void initialize(_NetTask.DMatchYell dMatchYell,DOCMParam.RaceProgram raceProgram, _NetTask.DMatchProgram ProgramData )

	{
		dMatchYellArray = new _NetTask.DMatchYell[dMatchYell.mHorseInfo.Length];
		int i = 0;
		for (int j=0;j<dMatchYell.mHorseInfo.Length;j++)
		{
			if(dMatchYell.mHorseInfo[j].mGateNo != 0)
			{
				// Rows are laid out right to left by gate: gate 1 gives x = 56 * 15 = 840, and
				// gate 16 gives x = 0.
				Vector3 init_position = new Vector3(56.0f * (16 -dMatchYell.mHorseInfo[j].mGateNo), -34.5f,-3.1f);

				GameObject child = Instantiate(prefab_DancingTable, init_position, Quaternion.identity,objectchild_DancingTableList.transform) as GameObject;

				prefab_DancingTable prefab_DancingTable_instance = child.GetComponent<prefab_DancingTable>();
				if (j<dMatchYell.mHorseInfo.Length )
				{
					prefab_DancingTable_instance.initialize(dMatchYell.mHorseInfo[j]);
					dMatchYellArray[i] = dMatchYell;
					i++;
				}else{
					prefab_DancingTable_instance.initialize();
				}
			}
		}
		Vector3 now_position = objectchild_DancingTableList.transform.position;
		// Runs once all rows exist and moves only the container's x to -445, keeping y and z.
		objectchild_DancingTableList.transform.position = new Vector3( -445.0f, now_position.y, now_position.z );
	}

	/// <summary>
	/// Each button is null-checked on its own, so any of them may be left unassigned in the
	/// inspector.
	/// </summary>
	private void buttonset(){
		if (this.button_Close != null) {
			this.button_Close.SetValueChangedDelegate(this.OnClickbutton_Close);
		}
		if (this.button_Select != null) {
			this.button_Select.SetValueChangedDelegate(this.OnClickbutton_Select);
		}
		if (this.button_Reload != null) {
			this.button_Reload.SetValueChangedDelegate(this.OnClickbutton_Reload);
		}
		if (this.button_Help != null) {
			this.button_Help.SetValueChangedDelegate(this.OnClickbutton_Help);
		}

		AudioDB adb = GameContext.instance.mAudioDB;
		AudioSource se = adb.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		if (this.button_Close != null) {
			this.button_Close.soundOnClick = se;
		}
		if (this.button_Select != null) {
			this.button_Select.soundOnClick = se;
		}
		if (this.button_Reload != null) {
			this.button_Reload.soundOnClick = se;
		}
		if (this.button_Help != null) {
			this.button_Help.soundOnClick = se;
		}
	}

	/// <summary>
	/// OnClickbutton_Helpメソッド
	/// </summary>
	private void OnClickbutton_Help(IUIObject obj){
		WebView.openWebView(GameContext.createClickHelpExample(GameContext.WebMode.FAQURL,"OUEN"), false, false, null, null);
	}
	private void OnClickbutton_Close(IUIObject obj){
		// Sets the shared close flag before Destroy, so other code can see that this window was
		// closed.
		GameStatic.instance.vsDataParam.mDatamatchSetting.mCloseFlag =1;
		Destroy (this.gameObject);
	}
	private void OnClickbutton_Select(IUIObject obj){
		ulong seconds = DOCMTimeUtil.FromDateTime (DOCMTimeUtil.getLocalNow());
		// Shifts the time by 9 hours and keeps seconds-of-day. For example, 64800 + 32400 = 97200,
		// and 97200 mod 86400 = 10800, which is hour 3, so the check below blocks.
		ulong secondsAdd9 = (seconds+(9*60*60))%(ulong)(24*60*60);
		if(secondsAdd9/ (ulong)(60*60) <4){
			CommonDialog.createInstance ("応援","\n\n応援開始時刻は朝の4時からです。\u3000\n\u3000もうしばらくお待ちください。\n ", Entry_check_dialog, -28f, 0f, 0f, true, 378, 600);
			return ;
		}

		if (this.PurchaseABettingTicket_base == null)
		{
			return;
		}
		// The panel is activated even when PurchaseABettingTicketCode is unassigned. It then gets
		// no data.
		this.PurchaseABettingTicket_base.SetActive(true);
		{
			if(PurchaseABettingTicketCode!=null){
				PurchaseABettingTicketCode.Initialized(dMatchYellArray);
			}
		}
	}
	private void Entry_check_dialog(GameObject dialog ,int buttonNo){
		// Destroys the dialog whichever button was pressed.
		UnityEngine.Object.Destroy(dialog);
	}

	private void GetYellHistoryCoroutine(bool obj){
	}

	private void OnClickbutton_Reload(IUIObject obj){
	}

	void Update () {
	
	}

	/// <summary>
	/// Walks up the parents and prepends each name. A child "Row" under "List" under "Root" yields
	/// "Root/List/Row".
	/// </summary>
	public string GetHierarchyPath(Transform self) {
		string path = self.gameObject.name;
		Transform parent = self.parent;
		while(parent != null) {
			path = parent.name + "/" + path;
			parent = parent.parent;
		}
		return path;
	}
}
