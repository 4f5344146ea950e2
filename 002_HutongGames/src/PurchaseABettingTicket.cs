/*
 * The betting ticket (応援券) panel of the dancing table (DancingTable, "/DancingTable(Clone)/
 * PurchaseABettingTicket"). It holds the ticket rows (OuenBettingticket; a row's ID is its place
 * in tickets_ counted from 1) and the number pad (calculation). A row's horse and bracket buttons
 * and its 単勝/枠連 switch report here, Calulation_ON opens the pad for a row, and the pad's digits
 * go through setCalulation to the open row together with the medals left: the yell medal limit
 * of the running data match less the medals in the yell history and in the other rows.
 * The apply button checks every row (OuenBettingticket.OuenCheck) and sends one
 * YellDatamatchHorse per filled row, one after the other; then the yell history is fetched
 * again and mCloseFlag tells Ouen to count the medals anew.
 */
using UnityEngine;

public class PurchaseABettingTicket : MonoBehaviour
{
	// 応援券の行 (ID = 添字 + 1)
	[SerializeField]
	private OuenBettingticket[] tickets_;
	// 電卓
	[SerializeField]
	private GameObject calculation_;
	// 応援券パネル
	[SerializeField]
	private GameObject base_;
	// 申し込むボタン
	[SerializeField]
	private UIButton button_Apply;
	// 閉じるボタン
	[SerializeField]
	private UIButton button_Close;
	[SerializeField]
	private Ouenpaket ouenpaket_;

	// 応援する番組
	private _NetTask.DMatchYell dMatchYell_;
	// 電卓で入力中の行
	private int currentID_ = 1;
	// 送信中の行
	private int sendIndex_;

	void Start()
	{
		if (button_Apply != null) {
			button_Apply.SetValueChangedDelegate(OnClickbutton_Apply);
		}
		if (button_Close != null) {
			button_Close.SetValueChangedDelegate(OnClickbutton_Close);
		}
		AudioSource se = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		if (button_Apply != null) { button_Apply.soundOnClick = se; }
		if (button_Close != null) { button_Close.soundOnClick = se; }
	}

	/// <summary>
	/// 応援券を開く。dMatchYellArray は出走馬ごとに同じ番組が入る (空きは null)
	/// </summary>
	public void Initialized(_NetTask.DMatchYell[] dMatchYellArray)
	{
		dMatchYell_ = null;
		foreach (_NetTask.DMatchYell yell in dMatchYellArray) {
			if (yell != null) {
				dMatchYell_ = yell;
				break;
			}
		}
		if (ouenpaket_ == null) {
			ouenpaket_ = gameObject.AddComponent<Ouenpaket>();
		}
		ouenpaket_.initialize();

		foreach (OuenBettingticket row in tickets_) {
			row.Initialized();
			row.Bettingticket_Initialization();
		}
		currentID_ = 1;
		if (calculation_ != null) {
			calculation_.SetActive(false);
		}
	}

	// 行の取得
	private OuenBettingticket getTicket(int ID)
	{
		if (ID < 1 || tickets_.Length < ID) {
			return null;
		}
		return tickets_[ID - 1];
	}

	// 入力済みの枚数
	private static int getSheet(OuenBettingticket row)
	{
		int num;
		return int.TryParse(row.Betting_sheet, out num) ? num : 0;
	}

	/// <summary>
	/// 残りの応援メダル (上限 - 履歴で使った枚数)
	/// </summary>
	private static int getYellMedalRemaining()
	{
		VsDataParam param = GameStatic.instance.vsDataParam;
		int used = 0;
		_NetTask.GetYellHistoryRepPacket history = param.result_GetYellHistoryRepPacket;
		if (history != null) {
			foreach (_NetTask.DMatchUserYell yell in history.mUserYell) {
				if (yell.mDMatchID == param.mDatamatchSetting.mDMatchID) {
					used += (int)yell.mMedalNum;
				}
			}
		}
		return param.mDatamatchSetting.mYellMedalLimit - used;
	}

	/// <summary>
	/// 電卓を開く
	/// </summary>
	public void Calulation_ON(int ID)
	{
		if (getTicket(ID) == null) {
			return;
		}
		currentID_ = ID;
		if (calculation_ != null) {
			calculation_.SetActive(true);
		}
	}

	/// <summary>
	/// 電卓を閉じる
	/// </summary>
	public void CalulationClose()
	{
		if (calculation_ != null) {
			calculation_.SetActive(false);
		}
		OuenBettingticket row = getTicket(currentID_);
		if (row != null) {
			row.calculationSheetText();
		}
	}

	/// <summary>
	/// 電卓の数字 (-1 = クリア) を入力中の行に渡す。戻り値は行の枚数
	/// </summary>
	public int setCalulation(int number)
	{
		OuenBettingticket row = getTicket(currentID_);
		if (row == null) {
			return 0;
		}
		int all = 0;
		foreach (OuenBettingticket t in tickets_) {
			all += getSheet(t);
		}
		return row.setCalulation(number, currentID_, all, getYellMedalRemaining(), getSheet(row));
	}

	/// <summary>
	/// 単勝と枠連の切り替え
	/// </summary>
	public void setButtonSwitch(int mYellType, int ID)
	{
		OuenBettingticket row = getTicket(ID);
		if (row != null) {
			row.Switch(mYellType == 1 ? 2 : 1);
		}
	}

	/// <summary>
	/// 馬番・枠番のボタンが押された行を入力中にする
	/// </summary>
	public void setButtonBettingNumber(int mYellType, int ID, int ingNumber)
	{
		if (getTicket(ID) != null) {
			currentID_ = ID;
		}
	}

	/// <summary>
	/// 叫び識別用ID: 単勝は馬番、枠連は枠番2つ (1つなら同じ枠を2回) を十の位と一の位に
	/// </summary>
	public static int getYellIdentifier(int mYellType, int[] select)
	{
		int first = 0;
		int second = 0;
		for (int x = 1; x < select.Length; x++) {
			if (select[x] == 0) {
				continue;
			}
			if (first == 0) {
				first = x;
			} else {
				second = x;
			}
		}
		if (mYellType == 1) {
			return first;
		}
		return first * 10 + (second == 0 ? first : second);
	}

	private void OnClickbutton_Close(IUIObject obj)
	{
		if (calculation_ != null) {
			calculation_.SetActive(false);
		}
		if (base_ != null) {
			base_.SetActive(false);
		}
	}

	private void OnClickbutton_Apply(IUIObject obj)
	{
		if (dMatchYell_ == null) {
			return;
		}
		int count = 0;
		foreach (OuenBettingticket row in tickets_) {
			switch (row.OuenCheck()) {
			case 5:
				count++;
				break;
			case 1:
				showDialog("馬番と枚数を選んでください。");
				return;
			case 2:
				showDialog("応援できる枚数をこえています。");
				return;
			case 4:
				if (row.SelectBettingticket_("count") != 0 || getSheet(row) != 0) {
					showDialog("ポイントが足りません。");
					return;
				}
				break;
			}
		}
		if (count == 0) {
			showDialog("応援券を選んでください。");
			return;
		}
		sendIndex_ = -1;
		sendNext(true);
	}

	// 申し込み済みでない行を1つずつ送る (送れた行は申し込み済み)
	private void sendNext(bool ok)
	{
		if (!ok) {
			showDialog("応援できませんでした。");
			return;
		}
		if (0 <= sendIndex_) {
			tickets_[sendIndex_].SelectBettingticketconst = 1;
		}
		for (sendIndex_++; sendIndex_ < tickets_.Length; sendIndex_++) {
			OuenBettingticket row = tickets_[sendIndex_];
			if (row.OuenCheck() != 5) {
				continue;
			}
			StartCoroutine(ouenpaket_.YellDatamatchHorse(sendNext, (int)dMatchYell_.mDMatchProgramID, row.mYellType,
				getYellIdentifier(row.mYellType, row.SelectBettingticket), row.getOuenCheckSheet()));
			return;
		}
		StartCoroutine(ouenpaket_.GetYellHistory(OnGetYellHistory));
	}

	private void OnGetYellHistory(bool ok)
	{
		GameStatic.instance.vsDataParam.mDatamatchSetting.mCloseFlag = 1;
		showDialog("応援しました。");
		if (base_ != null) {
			base_.SetActive(false);
		}
	}

	private void showDialog(string msg)
	{
		CommonDialog.createInstance("応援", "\n\n" + msg + "\n\n ", OnClickDialog, -28f, 0f, 0f, true, 378, 600);
	}

	private void OnClickDialog(GameObject dialog, int buttonNo)
	{
		Destroy(dialog);
	}
}
