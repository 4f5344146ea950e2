/*
 * Shows a tutorial text window for as long as a PlayMaker state is active. On entry it refreshes
 * the common dialog parameters from the user data and the current horse data. If m_text is set, it
 * replaces the message with that entry from the selected text table, then places the window prefab
 * and writes the message into its "text" child. On exit it destroys the window.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// ポップアップを出す
	/// </summary>
	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Tutorial Window.")]
	public class TutorialWnd : FsmStateAction 
	{
		private GameObject m_tutorial_wnd_obj;
		public FsmString m_message = string.Empty;
		public FsmString m_text = string.Empty;			///テキストIDを入れる　ユーザー名やレース名の置き換えのために　
		public GameStatic.TableID textTableID;				/// テキストのテーブルID
		
		public override void OnExit()
		{
			if(m_tutorial_wnd_obj)
			{
				// Clearing the field after destroying the window keeps a second exit from acting
				// on the same object.
				Object.Destroy(m_tutorial_wnd_obj);
				m_tutorial_wnd_obj = null;
			}
		}
		public override void Reset()
		{
		}
		
		public override void OnEnter()
		{
			//パラメータ再検索
			GameContext.instance.mCommonDialogDB.setParam(GameContext.instance.mUserData);
			GameContext.instance.mCommonDialogDB.setParam(GameContext.instance.mCurrHorseData);
			TextTable dialog_wnd_table = GameStatic.instance.getTable(textTableID);

			//テキストが書かれていたらテーブル検索してテキストを置きかえる
			if (m_text.Value != string.Empty)
			{
				// An empty m_text keeps m_message as it was set in the state.
				m_message.Value = dialog_wnd_table.get(m_text.Value);
			}

			GameObject prefab = (GameObject)AssetBundleManager.ResourcesLoad("Tutorial/GUI/TutorialWndPrefab");
			if (prefab)
			{
				Vector3 dialog_wnd_pos = new Vector3(18f, 260f, 12f);	//ポップアップ出現位置
				m_tutorial_wnd_obj = (GameObject)Object.Instantiate(prefab, dialog_wnd_pos, Quaternion.identity);
				SpriteText text = m_tutorial_wnd_obj.transform.Find("text").gameObject.GetComponent<SpriteText>();
				text.Text = m_message.Value;
			}
			else
			{
				Debug.LogError("not tutorialWndPrefab");
			}
		}
	}
}
