/*
 * Awake unloads assets, and Start begins the wipe-out and binds three buttons with their click
 * sounds. Mail opens a mail with no recipient, the invite subject, and the invite body followed on
 * a new line by the user's invite page URL. Present hides the content and creates the
 * ProfilePresent list as a child, with this screen as its parent_. Close changes to the Main
 * scene.
 */
using UnityEngine;

// 招待画面。招待メールを開き、招待特典の一覧（ProfilePresent）を出す
public class Scene_Invite : MonoBehaviour
{
	public GameObject content_;

	public UIButton buttonMail_;

	public UIButton buttonPresent_;

	public UIButton buttonClose_;

	public GameObject presentPrefab_;

	private void Awake()
	{
		GameContext.unloadAssets();
	}

	private void Start()
	{
		LevelLoader.startWipeOut();
		buttonMail_.SetValueChangedDelegate(OnClickMail);
		buttonPresent_.SetValueChangedDelegate(OnClickPresent);
		buttonClose_.SetValueChangedDelegate(OnClickClose);
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		AudioSource audioSource = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonMail_.soundOnClick = audioSource;
		buttonPresent_.soundOnClick = audioSource;
		// The close button gets the window-close sound; the other two share the ok sound.
		buttonClose_.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
	}

	// 特典一覧を出している間は招待画面を隠す
	public void setActivate(bool active)
	{
		content_.SetActive(active);
	}

	private void OnClickMail(IUIObject obj)
	{
		_NetTask.InviteData mInviteData = GameContext.instance.mUserData.mInviteData;
		Binding.OpenMail(string.Empty, GameStatic.InviteMailSubject, GameStatic.InviteBody + "\n" + mInviteData.mInvitePageURL);
	}

	private void OnClickPresent(IUIObject obj)
	{
		setActivate(false);
		GameObject present = Object.Instantiate(presentPrefab_);
		present.transform.parent = base.transform;
		present.GetComponent<ProfilePresent>().parent_ = this;
	}

	private void OnClickClose(IUIObject obj)
	{
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}
}
