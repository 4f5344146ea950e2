/*
 * Turns a keypad of UIButtons into input for a PurchaseABettingTicket component. Start runs
 * buttonset, which registers the handlers and gives every button the same system "ok" click sound.
 * The ten digit buttons and clear share one handler, which works out which button was pressed and
 * passes its number on. The two close buttons call CalulationClose instead. Both paths find the
 * target by scene path on first use and cache it in DancingTable.
 */
using UnityEngine;

public class calculation : MonoBehaviour {
	// ボタンリスト
	[SerializeField]
	private UIButton[] Button_array;
	// ボタン(9)
	[SerializeField]
	private UIButton c9 = null;
	// ボタン(8)
	[SerializeField]
	private UIButton c8 = null;
	// ボタン(7)
	[SerializeField]
	private UIButton c7 = null;
	// ボタン(6)
	[SerializeField]
	private UIButton c6 = null;
	// ボタン(5)
	[SerializeField]
	private UIButton c5 = null;
	// ボタン(4)
	[SerializeField]
	private UIButton c4 = null;
	// ボタン(3)
	[SerializeField]
	private UIButton c3 = null;
	// ボタン(2)
	[SerializeField]
	private UIButton c2 = null;
	// ボタン(1)
	[SerializeField]
	private UIButton c1 = null;
	// ボタン(0)
	[SerializeField]
	private UIButton c0 = null;
	// ボタン(閉じる)
	[SerializeField]
	private UIButton close = null;
	// ボタン(×)
	[SerializeField]
	private UIButton close2 = null;
	// ボタン(※)
	[SerializeField]
	private UIButton clear = null;
	// 舞台挨拶のttの参照を取得するため
	[SerializeField]
	private GameObject DancingTable;
	// チェックアイコン
	[SerializeField]
	private GameObject check_icon;

	// Use this for initialization
	void Start () {
		// ボタンセット
		buttonset();
		// ボタンリスト作成
		Button_array = new UIButton[]{c9,c8,c7,c6,c5,c4,c3,c2,c1,c0,clear};
	}

	// 0=9,1=8,2=7,3=6,4=5,5=4,6=3,7=2,8=1,10=0
	[SerializeField]
	private string[] Button_text_content = { "9","8","7","6","5","4","3","2","1","","0","閉じる" };

	// ボタンセット
	private void buttonset(){
		// Each null check lets a keypad leave buttons unassigned. The digits and clear share one
		// delegate and are told apart by reference in OnClickbutton_Calculation.
		if(c9 != null) { c9.SetValueChangedDelegate(OnClickbutton_Calculation); }
		if(c8 != null) { c8.SetValueChangedDelegate(OnClickbutton_Calculation); }
		if(c7 != null) { c7.SetValueChangedDelegate(OnClickbutton_Calculation); }
		if(c6 != null) { c6.SetValueChangedDelegate(OnClickbutton_Calculation); }
		if(c5 != null) { c5.SetValueChangedDelegate(OnClickbutton_Calculation); }
		if(c4 != null) { c4.SetValueChangedDelegate(OnClickbutton_Calculation); }
		if(c3 != null) { c3.SetValueChangedDelegate(OnClickbutton_Calculation); }
		if(c2 != null) { c2.SetValueChangedDelegate(OnClickbutton_Calculation); }
		if(c1 != null) { c1.SetValueChangedDelegate(OnClickbutton_Calculation); }
		if(c0 != null) { c0.SetValueChangedDelegate(OnClickbutton_Calculation); }
		if(clear != null) { clear.SetValueChangedDelegate(OnClickbutton_Calculation); }
		// close and close2 are interchangeable: both route to the same close handler.
		if(close != null) { close.SetValueChangedDelegate(OnClickbutton_Close); }
		if(close2 != null) { close2.SetValueChangedDelegate(OnClickbutton_Close); }

		// サウンドセット
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		// The AudioSource is fetched once and assigned to all thirteen buttons, so changing this
		// one lookup changes every click sound.
		AudioSource audiod =  mAudioDB.get( AudioDB.Category.System,(int)AudioDB.System.ok );
		if(c9 != null) { c9.soundOnClick = audiod; }
		if(c8 != null) { c8.soundOnClick = audiod; }
		if(c7 != null) { c7.soundOnClick = audiod; }
		if(c6 != null) { c6.soundOnClick = audiod; }
		if(c5 != null) { c5.soundOnClick = audiod; }
		if(c4 != null) { c4.soundOnClick = audiod; }
		if(c3 != null) { c3.soundOnClick = audiod; }
		if(c2 != null) { c2.soundOnClick = audiod; }
		if(c1 != null) { c1.soundOnClick = audiod; }
		if(c0 != null) { c0.soundOnClick = audiod; }
		if(clear != null) { clear.soundOnClick = audiod; }
		if(close != null) { close.soundOnClick = audiod; }
		if(close2 != null) { close2.soundOnClick = audiod; }
	}
	// Update is called once per frame
	void Update () {
		
	}

	// ボタン押下時のイベント(閉じる)
	private void OnClickbutton_Close ( IUIObject obj ) {
		// 舞台挨拶のパーツを探索
		if(this.DancingTable ==null){
			// The leading slash makes Find search from a root object named "DancingTable(Clone)"
			// for its child PurchaseABettingTicket. A successful result is cached, and a failed
			// one stays null so the next click searches again.
			this.DancingTable = GameObject.Find("/DancingTable(Clone)/PurchaseABettingTicket");
		}

		// If the object is not found, the close press does nothing.
		if ( this.DancingTable != null ) {
			// 表示されている舞台挨拶のパーツのキャンセル処理を実行
			this.DancingTable.GetComponent<PurchaseABettingTicket>().CalulationClose();
		}
	}

	// ボタン押下時のイベント(電卓)
	private void OnClickbutton_Calculation ( IUIObject obj ) {
		// The sender is compared by reference with each field. For example, pressing c5 calls
		// onClick(5, c5), and clear sends -1 so the receiver can tell a clear apart from digit 0.
		UIButton target = obj as UIButton;
		if(target==c9){onClick(9,target);}
		if(target==c8){onClick(8,target);}
		if(target==c7){onClick(7,target);}
		if(target==c6){onClick(6,target);}
		if(target==c5){onClick(5,target);}
		if(target==c4){onClick(4,target);}
		if(target==c3){onClick(3,target);}
		if(target==c2){onClick(2,target);}
		if(target==c1){onClick(1,target);}
		if(target==c0){onClick(0,target);}
		if(target==clear){onClick(-1,target);}
	}

	// 額の押したときの処理
	private void onClick(int number,UIButton button){
		// 舞台挨拶のパーツを探索
		if(this.DancingTable ==null){
			// Uses the same lazy lookup and caching as the close handler.
			this.DancingTable = GameObject.Find("/DancingTable(Clone)/PurchaseABettingTicket");
		}

		// The number, 0 to 9 or -1 for clear, goes to setCalulation on the cached object's
		// component.
		if ( this.DancingTable != null ) {
			// 表示されている舞台挨拶のパーツに電卓から値を渡す
			int returnnumber=(DancingTable.GetComponent<PurchaseABettingTicket>().setCalulation(number));
			Vector3 test = check_icon.gameObject.transform.position;
		}
	}
}
