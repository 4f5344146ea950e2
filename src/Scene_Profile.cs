/*
 * Runs the options screen as a two-state Util.Mode: Start enters Main, and Update calls Proc each
 * frame. The preference button sends Preference, whose Init hides main_ and creates the
 * ProfilePreference panel as a child with this screen as parent_. Preference_Term destroys the
 * panel, and Main_Init shows main_ again. The close button changes to the Main scene directly.
 */
using UnityEngine;

// オプション画面（共通メニューのオプションボタンから）。Main はメニュー、Preference は設定パネル
public class Scene_Profile : MonoBehaviour
{
	public enum State
	{
		Main,
		Preference
	}

	public GameObject main_;

	public UIButton buttonPreference_;

	public UIButton buttonClose_;

	public GameObject preferencePrefab_;

	private GameObject preference_;

	private Util.Mode<Scene_Profile, State> mode_;

	private void Awake()
	{
		GameContext.unloadAssets();
		mode_ = new Util.Mode<Scene_Profile, State>(this);
	}

	private void Start()
	{
		LevelLoader.startWipeOut();
		buttonPreference_.SetValueChangedDelegate(OnClickPreference);
		buttonClose_.SetValueChangedDelegate(OnClickClose);
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		buttonPreference_.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonClose_.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		mode_.Init(State.Main);
	}

	private void Update()
	{
		mode_.Proc();
	}

	// 次のフレームで state に切り替える
	public void send(State state)
	{
		mode_.Set(state);
	}

	private void Main_Init()
	{
		main_.SetActive(true);
	}

	private void Preference_Init()
	{
		main_.SetActive(false);
		preference_ = Object.Instantiate(preferencePrefab_);
		preference_.transform.parent = base.transform;
		// parent_ gives the panel this screen, whose send switches the state.
		preference_.GetComponent<ProfilePreference>().parent_ = this;
	}

	// 設定パネルは破棄時に設定を保存する
	private void Preference_Term()
	{
		ObjectUtil.destroyGameObject(ref preference_);
	}

	private void OnClickPreference(IUIObject obj)
	{
		send(State.Preference);
	}

	private void OnClickClose(IUIObject obj)
	{
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}
}
