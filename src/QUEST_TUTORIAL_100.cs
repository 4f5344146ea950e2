/*
 * Runs the club tutorial as a Util.Mode state machine: a chain of dialogs, then a wait for the
 * club button, then more dialogs. The shared count_ picks each dialog's text and texture and
 * decides when to switch states. On End, it stores a completion pref and destroys its own object.
 */
using UnityEngine;
using System.Text;

public class QUEST_TUTORIAL_100 : MonoBehaviour {
	public Texture2D[] textures_;

	// メンバ変数
	private GameObject mask2D_;
	private GameObject mask3D_;
	private GameObject point_;
	private TextTable textTable_;
	private int count_;
	
	// モード
	private enum State
	{
		Init,
		Message0,
		WaitClub,
		Message1,
		End,
	}


	private Util.Mode<QUEST_TUTORIAL_100, State> mode_;
	/// <summary>
	/// Must run before Start, because Start calls mode_.Set. The mask objects passed in are
	/// destroyed later by setMask(false).
	/// </summary>
	public void initialize(GameObject mask2D, GameObject mask3D)
	{
		mode_ = new Util.Mode<QUEST_TUTORIAL_100, State>(this);
		mode_.Init(State.Init);

		MainMenuCamera.LockCamera(true);

		mask2D_ = mask2D;
		mask3D_ = mask3D;
		mask2D_.transform.localPosition = new Vector3(-244.3132f, 0.0f, -18.0f);


		textTable_ = new TextTable();
		textTable_.load("club_text", 0);
	}


	/// <summary>
	/// With true, masks every menu except the club and places a pointer. With false, destroys the
	/// pointer and both mask objects.
	/// </summary>
	private void setMask(bool mask)
	{
		QuestMng.maskMenusExceptClub(mask);
		if (mask) {
			GameObject point = AssetBundleManager.ResourcesLoad("Tutorial/GUI/PointPrefab") as GameObject;
			if(null != point) {
				point_ = Instantiate(point) as GameObject;
				SceneRoot.addChild(point_);
				point_.transform.localPosition = new Vector3(360.0f, 170.0f, 0.0f);
				point_.transform.localRotation = Quaternion.Euler(0f,0f,320f);
			}
		} else {
			ObjectUtil.destroyGameObject(ref point_);
			ObjectUtil.destroyGameObject(ref mask2D_);
			ObjectUtil.destroyGameObject(ref mask3D_);
		}
	}

	void Start()
	{
		mode_.Set(State.Message0);
	}

	// Update is called once per frame
	void Update() 
	{
		mode_.Proc();
	}

	/// <summary>
	/// The text key is "text" plus the count. Dialogs 0 and 1 have two buttons, dialog 8 has
	/// "btnok", and all others have "btnnext". textures_ is indexed by count up to 8, so it needs
	/// at least 9 entries.
	/// </summary>
	private void createDialog(int count)
	{
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.AppendFormat("text{0}", count);
		string text = builder.ToString();
		switch(count) {
		case 0:
			CommonDialog.createInstance(true, true, false, string.Empty, textTable_.get(text), textTable_.get("btn00"), textTable_.get("btn01"), onClickDialog0,
			                            textures_[count], null, true, -22f);
			break;
		case 1:
			CommonDialog.createInstance(true, true, false, string.Empty, textTable_.get(text), textTable_.get("btn10"), textTable_.get("btn11"), onClickDialog0,
			                            textures_[count], null, true, -22f);
			break;
		case 8:
			CommonDialog.createInstance(false, true, false, string.Empty, textTable_.get(text), string.Empty, textTable_.get("btnok"), onClickDialog0,
			                            textures_[count], null, true, -22f);
			break;
		default:
			CommonDialog.createInstance(false, true, false, string.Empty, textTable_.get(text), string.Empty, textTable_.get("btnnext"), onClickDialog0,
			                            textures_[count], null, true, -22f);
			break;
		}
	}

	private void Message0_Init()
	{
		count_ = 0;
		createDialog(count_);
	}

	private void onClickDialog0(GameObject dialog, int buttonNo)
	{
		// Any non-negative button advances the count. For example, closing dialog 5 makes count_
		// 6, which masks the menus and waits for the club button. Closing dialog 8 makes it 9,
		// which ends the tutorial.
		if (0 <= buttonNo) {
			Destroy(dialog);
			count_++;
			if (count_ == 6) {
				setMask(true);
				mode_.Set(State.WaitClub);
			} else if (count_ == 9) {
				mode_.Set(State.End);
			} else {
				createDialog(count_);
			}
		}
	}

	private UIButton button_;
	private void WaitClub_Init()
	{
		button_ = QuestMng.findButton(QuestMng.MaskID._MapClub);
		// If the club button is not found, no delegate is attached and the state machine stays in
		// WaitClub.
		if(null != button_) {
			button_.AddValueChangedDelegate (onClickClubButton); // 押されたときの処理です。
		}
	}

	/// クラブボタンを触った
	private void onClickClubButton(IUIObject obj)
	{
		setMask(false);
		mode_.Set(State.Message1);
		if(null != button_) {
			// Removing the delegate keeps a later press from running this handler again.
			button_.RemoveValueChangedDelegate (onClickClubButton);
		}
	}


	private void Message1_Init()
	{
		// Resumes with dialog 6, since count_ was left at 6 when WaitClub began.
		createDialog(count_);
	}

	private void End_Init()
	{
		// Records completion before the object destroys itself.
		GameStatic.setPrefBool(GameStatic.PrefKey.ClubTutorial, true);
		Destroy(this.gameObject);
	}
}
