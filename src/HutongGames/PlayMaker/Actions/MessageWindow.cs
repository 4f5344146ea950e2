/*
 * Opens a common dialog on state entry, first loading the user's data and one horse's data into
 * the dialog text database. Text comes either from the chosen table, looked up by the title,
 * message and button keys and expanded by the database, or from a preset dialog ID. A button press
 * fires ok or cancel into the state machine and destroys the dialog; leaving the state destroys it
 * too.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Pop up Message Window.")]
	public class MessageWindow : FsmStateAction {

		private GameObject m_dialog = null;

		public GameStatic.TableID textTableID = GameStatic.TableID.CommonText;
		public FsmString m_title = string.Empty;
		public FsmString m_message = string.Empty;

		public Texture2D  m_icon;
		public FsmString m_iconText;

		public bool activeButton0 = false;	// キャンセルボタンを操作可能状態にするか
		public bool activeButton1 = true;	// 決定ボタンを操作可能状態にするか
		public bool activeClose = false;	// 右上の×ボタンを操作可能状態にするか

		public string m_Button0Text = "ＣＡＮＣＥＬ";
		public string m_Button1Text = "ＯＫ";

		public CommonDialog.ID        DialogID = CommonDialog.ID.None;

		private float m_offsetZ = -21f;
		public FsmBool m_is_depth_more = false;

		public override void Reset() {
		}

		public string setComment(string comment)
		{
			return GameContext.instance.mCommonDialogDB.getText(comment);
		}

		public override void OnEnter() {
			// ダイアログ表示設定
			if (m_is_depth_more.Value) {
				// A larger z offset places the dialog deeper; otherwise the default of -21 stays.
				m_offsetZ = 325f;
			}

			CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
			db.setParam(GameContext.instance.mUserData);

			int horseNum = GameContext.instance.mUserData.mHorseData.Length;

			if (horseNum == 0) {
				// City用。馬データがないので、現在の馬データを使用する
				db.setParam(GameContext.instance.mCurrHorseData);
			}
			else {
				// Horse Select, Shop用
				db.setParam(GameContext.instance.mUserData.mHorseData[0]);
			}
			
			db.setParam(GameContext.instance.mUserData);

			TextTable tb = GameStatic.instance.getTable(textTableID);

			bool isNotIconText = false;	//IconTextが無い場合はtrue
			// The icon-text flag depends only on whether an icon texture is set.
			if(m_icon == null) isNotIconText = true;
			
			if (DialogID == CommonDialog.ID.None) {
				
				// The button captions are also used as table keys, so they must exist in the
				// selected table.
				m_dialog = CommonDialog.createInstance(
					activeButton0,
					activeButton1,
					activeClose,
					db.getText(tb.get(m_title.Value)),
					db.getText(tb.get(m_message.Value)),
					db.getText(tb.get(m_Button0Text)),
					db.getText(tb.get(m_Button1Text)),
					new CommonDialog.OnClickButton(OnClick),
					m_icon,
					m_iconText.Value,
					true,
					m_offsetZ,
					isNotIconText);
			}
			else {
				
				m_dialog = db.createDialog(DialogID, new CommonDialog.OnClickButton(OnClick), true, m_offsetZ);
			}
		}

		public void OnClick(GameObject dialog, int buttonNo) {
			// Button 0 and any unknown number both send cancel; only button 1 sends ok.
			switch(buttonNo) {
				case 0:
					Fsm.Event("cancel");
					break;
				case 1:
					Fsm.Event("ok");
					break;
				default:
					Fsm.Event("cancel");
					break;
			}
			
			Destroy(m_dialog);
			m_dialog = null;
		}
		
		/// <summary>
		/// This also removes a dialog still open when the state is left without a click.
		/// </summary>
		public override void OnExit() {
			Destroy(m_dialog);
			m_dialog = null;
		}
	}
}
