/*
 * The betting ticket (応援券) panel of the dancing table (DancingTable, "/DancingTable(Clone)/
 * PurchaseABettingTicket"). It holds the ticket rows (OuenBettingticket; a row's ID is its place
 * in tickets_ counted from 1) and the number pad (calculation). A row's horse and bracket buttons
 * and its 単勝/枠連 switch report here, Calulation_ON opens the pad for a row, and the pad's digits
 * go through setCalulation to the open row together with the medals left: the yell medal limit
 * of the running data match less the medals in the yell history and in the other rows. Its
 * purchase button sends each row that OuenCheck passes as a yell of the race (Ouenpaket's
 * YellDatamatchHorse): the row's type, its horse or bracket numbers and its medals.
 */
using System.Collections;
using UnityEngine;

public class PurchaseABettingTicket : MonoBehaviour
{
	// 応援券の行 (ID = 添字 + 1)
	[SerializeField]
	private OuenBettingticket[] tickets_;
	// 電卓
	[SerializeField]
	private GameObject calculation_;
	// 電卓で入力中の行
	private int currentID_ = 1;
	// 応援するボタン
	[SerializeField]
	private UIButton buttonPurchase_;
	// 応援する番組
	private uint programID_;

	void Start()
	{
		if (buttonPurchase_ != null) {
			buttonPurchase_.SetValueChangedDelegate(OnClickPurchase);
			buttonPurchase_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		}
	}

	/// <summary>
	/// 応援券を開く。dMatchYellArray は出走馬ごとに同じ番組が入る (空きは null)
	/// </summary>
	public void Initialized(_NetTask.DMatchYell[] dMatchYellArray)
	{
		foreach (_NetTask.DMatchYell yell in dMatchYellArray) {
			if (yell != null) {
				programID_ = yell.mDMatchProgramID;
			}
		}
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
	/// 応援する
	/// </summary>
	private void OnClickPurchase(IUIObject obj)
	{
		StartCoroutine(purchase());
	}

	// 応援できる行 (OuenCheck が 5) ごとに、順に応援依頼を送る
	private IEnumerator purchase()
	{
		Ouenpaket paket = FindObjectOfType(typeof(Ouenpaket)) as Ouenpaket;
		foreach (OuenBettingticket row in tickets_) {
			if (paket != null && row.OuenCheck() == 5) {
				yield return StartCoroutine(paket.YellDatamatchHorse(ok => onYelled(row, ok), (int)programID_, row.mYellType, getIdentifier(row), row.getOuenCheckSheet()));
			}
		}
	}

	// 単勝は馬番、枠連は二つの枠番 (1-2 は 12、1-1 は 11)
	private static int getIdentifier(OuenBettingticket row)
	{
		int identifier = 0;
		for (int x = 1; x < row.SelectBettingticket.Length; x++) {
			if (row.SelectBettingticket[x] != 0) {
				identifier = identifier * 10 + x;
			}
		}
		if (row.mYellType == 2 && identifier < 10) {
			identifier = identifier * 11;
		}
		return identifier;
	}

	// 応援できた行は応援済みにする
	private static void onYelled(OuenBettingticket row, bool ok)
	{
		if (ok) {
			row.SelectBettingticket_("materialONOFF");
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
}
