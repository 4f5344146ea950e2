/*
 * Puts the counting game in in-game mode. Only when a GameContext already exists does it start the
 * wipe-out, register the camera, mute its listener and show a close button. That button unloads
 * assets and returns to the main scene.
 */
using UnityEngine;

public class Scene_MiniGame : MonoBehaviour 
{
	public UIButton buttonClose_;
	public Camera mainCamera_;
	public CountMania countMania_;

	private void Start()
	{
		countMania_.mode_ = CountMania.Mode.InGame;

		// メインシーンから動くとこんな感じになる
		if (GameContext.Exists()) {
			LevelLoader.startWipeOut();

			GameContext.instance.setMainCamera(mainCamera_);
			buttonClose_.gameObject.SetActive(true);
			buttonClose_.SetValueChangedDelegate(onClickClose);
			buttonClose_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
			mainCamera_.GetComponent<AudioListener>().enabled = false;
		}
	}

	private void onClickClose(IUIObject obj) {
		GameContext.unloadAssets();
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}
}
