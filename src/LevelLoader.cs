/*
 * The loading curtain between two screens. createInstance puts one up: it wipes in, loads the
 * given level and then waits at WaitWipeOut. The screen that comes up calls startWipeOut when it
 * is ready; a call made while the level still loads is kept and done once it has loaded. With no
 * level (an empty name, as when the race select turns to the auto race or an auto race is run
 * before its scene) no screen comes up to call it: the curtain opens again by itself. The curtain then
 * wipes out and removes itself, so exist() turns false. startWipeOut with no curtain up does
 * nothing. The states only go forward, so callers compare them with < and >=.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
	public delegate void OnLoadedDelegate();

	public enum State
	{
		BEGININ,		// 幕を閉じている
		LOAD,			// レベル読込中
		WaitWipeOut,	// 幕を開けるのを待つ
		BEGINOUT,		// 幕を開けている
		Finish,
	}

	private const float WipeTime = 0.3f;

	private static LevelLoader instance_ = null;

	private State state_ = State.BEGININ;
	private float time_ = 0f;
	private string levelName_;
	private bool additive_;
	private bool unloadAssets_;
	private bool wipeOutRequest_ = false;
	private OnLoadedDelegate onLoaded_;

	public static bool exist()
	{
		return null != instance_;
	}

	public static State getState {
		get { return (null != instance_) ? instance_.state_ : State.Finish; }
	}

	public static LevelLoader createInstance(string levelName, bool additive, bool unloadAssets, OnLoadedDelegate onLoaded)
	{
		if (null == instance_) {
			GameObject obj = new GameObject("LevelLoader");
			DontDestroyOnLoad(obj);
			instance_ = obj.AddComponent<LevelLoader>();
		}
		instance_.levelName_ = levelName;
		instance_.additive_ = additive;
		instance_.unloadAssets_ = unloadAssets;
		instance_.onLoaded_ = onLoaded;
		instance_.wipeOutRequest_ = false;
		instance_.setState(State.BEGININ);
		return instance_;
	}

	public static void startWipeOut()
	{
		if (null == instance_) {
			return;
		}
		if (State.WaitWipeOut == instance_.state_) {
			instance_.setState(State.BEGINOUT);
		} else if (instance_.state_ < State.WaitWipeOut) {
			instance_.wipeOutRequest_ = true;
		}
	}

	void Update()
	{
		time_ += Time.deltaTime;
		switch (state_) {
		case State.BEGININ:
			if (WipeTime <= time_) {
				setState(State.LOAD);
				load();
			}
			break;
		case State.BEGINOUT:
			if (WipeTime <= time_) {
				setState(State.Finish);
				Destroy(gameObject);
			}
			break;
		}
	}

	void OnDestroy()
	{
		if (this == instance_) {
			instance_ = null;
		}
	}

	private void setState(State state)
	{
		state_ = state;
		time_ = 0f;
	}

	private void load()
	{
		if (!string.IsNullOrEmpty(levelName_)) {
			SceneManager.LoadScene(levelName_, additive_ ? LoadSceneMode.Additive : LoadSceneMode.Single);
		} else {
			wipeOutRequest_ = true;
		}
		if (unloadAssets_) {
			GameContext.unloadAssets();
		}
		if (null != onLoaded_) {
			onLoaded_();
		}
		setState(State.WaitWipeOut);
		if (wipeOutRequest_) {
			wipeOutRequest_ = false;
			setState(State.BEGINOUT);
		}
	}
}
