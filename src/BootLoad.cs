/*
 * Runs the boot sequence up to the first level. Start sizes the GUI camera, initializes the asset
 * bundle manager and billing, and hides the progress widgets. It then either reports a missing
 * archive or starts cleanResources, which frees memory and chains into initBundle and the
 * loadBunlde coroutine. Update polls state_ each frame, and once loadBunlde sets Start it calls
 * end, which loads the first level. Every failure goes through setError, whose dialog callback
 * quits the application.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class BootLoad : MonoBehaviour
{
	/// <summary>
	/// Update acts only on LoadBundle and Start; every other value leaves it idle for that frame.
	/// </summary>
	private enum State
	{
		None,
		LoadFromDummyServer, // In case level istalled from web
		Download, // In case level istalled from web
		LoadResources, // 全アプリ共通リソースを読み込む
		LoadScenes, // シーンファイルを読み込む
		LoadBundle, // Loading an assetBundle from WWW
		Start,
		Error,
		End,
		Wait,
	}
	
	public const string ErrorMessage_FileCorruption = "データが破損しています。\nゲームを終了します。";
	public const string ErrorMessage_FileNotFound = "ゲームデータが見つかりませんでした。\nゲームを終了します。";
	public const string DownloadingMessage = "ゲームデータのダウンロード中";
	public const string InitializingMessage = "ゲームデータのインストール中";

	public Camera GUICamera_ = null;
	public SpriteText message_ = null;
	public SpriteText textProgress_ = null;
	public SimpleSprite progressBar_ = null;
	private State state_ = State.None;
	
	private StringBuilder builder_ = new StringBuilder();
	/// <summary>
	/// Phase in seconds for the pulsing message colour; setColor wraps it back into 0 to 2π.
	/// </summary>
	private float count_ = 0f;
	
	private const int RetryCount = 3;
	const int MaxResources = 1;
	/// <summary>
	/// Archive request from initBundle; disposeWWW releases and nulls it, so it is non-null only
	/// while the load is pending.
	/// </summary>
	private WWW www_ = null;
	
	private void adjustCamera()
	{
		// Skipping zero sizes avoids dividing by zero in the aspect ratio.
		if( Screen.height <= 0 || Screen.width <= 0 ) {
			return;
		}
		
		float aspect = (float)Screen.width / (float)Screen.height;
		// Example: 960x640 gives aspect 1.5, so the size stays 320; 800x600 gives about 1.333 and
		// a size of 480/1.333 = 360, so narrower screens get a larger half-height.
		float orthoSiz = (aspect < 1.5f) ? (480f / aspect) : 320f;
		GUICamera_.orthographicSize = orthoSiz;
	}

	private void setProgress(float progress, int num, int maxNum, string msg)
	{
		// Example: progress 0.456 shows "45%", because FloorToInt truncates 45.6, and 0.456 is
		// passed to TruncateRight.
		builder_.Length = 0;
		builder_.Append(msg);
		message_.Text = builder_.ToString();
		builder_.Length = 0;
		builder_.AppendFormat("{0}%", Mathf.FloorToInt(100f * progress));
		textProgress_.Text = builder_.ToString();
		progressBar_.TruncateRight(progress);
	}
	private void setProgress(float progress, string msg)
	{
		message_.Text = msg;
		builder_.Length = 0;
		builder_.AppendFormat("{0}%", Mathf.FloorToInt(100f * progress));
		textProgress_.Text = builder_.ToString();
		progressBar_.TruncateRight(progress);
	}
	private void setMessage(string msg)
	{
		message_.Text = msg;
	}
	private void setColor()
	{
		count_ += Time.deltaTime;
		// 8·2π is a whole number of sine periods, so wrapping at 2π leaves the pulse continuous.
		if( count_ > 2 * Mathf.PI ) {
			count_ -= 2 * Mathf.PI;
		}
		// Sine in -1..1 gives a brightness of 0.6 to 0.9, with a period of 2π/8, about 0.79 s.
		float colRate = Mathf.Sin(count_ * 8f) * 0.15f + 0.75f;
		Color color = Color.white * colRate;
		message_.Color = color;
	}
	private void setError(string msg)
	{
		// The dialog's only callback quits the app, and the Error state keeps Update from
		// advancing.
		Binding.ShowSystemDialog2Button(string.Empty, msg, "OK", string.Empty, OnClickDialogOnError);
		state_ = State.Error;
	}
	
	private void disposeWWW()
	{
		// Callers must only reach this while www_ is non-null.
		www_.Dispose();
		www_ = null;
	}
	
	private IEnumerator cleanResources()
	{
		AssetBundleManager assetBundleManager = AssetBundleManager.instance();
		assetBundleManager.cleanOldCaches();
		// Each yield defers the next cleanup step to a later frame.
		yield return 0;
		
		System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
		yield return 0;
		System.GC.WaitForPendingFinalizers();
		yield return 0;
		Resources.UnloadUnusedAssets();
		yield return 0;
		Binding.utilClass_.CallStatic("gc");
		
		// The archive load starts only after the cleanup steps have run.
		initBundle();
	}
	
	private void initBundle()
	{
		AssetBundleManager assetBundleManager = AssetBundleManager.instance();
		// archive file check
		if (assetBundleManager.isExist()) {
			// A null request from loadOBB is reported as corruption rather than as a missing file.
			www_ = assetBundleManager.loadOBB();
			if( www_ == null ) {
				setError(ErrorMessage_FileCorruption);
			}
			else {
				state_ = State.LoadScenes;
				StartCoroutine(loadBunlde());
			}
		}
		else {
			setError(ErrorMessage_FileNotFound);
		}
	}
	
	private IEnumerator loadBunlde()
	{
		// Yielding the WWW suspends this coroutine until the load finishes.
		yield return www_;

		// The error text is read before disposeWWW, because disposing also nulls www_.
		if (string.IsNullOrEmpty (www_.error)) {
			disposeWWW ();
			setProgress (1f, 1, 1, InitializingMessage);
			state_ = State.Start;
		} else {
			disposeWWW ();
			setError (ErrorMessage_FileCorruption);
		}
	}
	
	private void OnClickDialogOnError(string msg)
	{
		// ダイアログを消す代わりに…ゲームを終了させる
		Application.Quit();
	}

	private void Start()
	{
		adjustCamera();
		AssetBundleManager assetBundleManager = AssetBundleManager.instance();
		assetBundleManager.initialize();
		InAppBilling.initialize();

		message_.gameObject.SetActive(false);
		textProgress_.gameObject.SetActive(false);
		progressBar_.gameObject.SetActive(false);
		
		if (! assetBundleManager.isExist()) {
			setError(ErrorMessage_FileNotFound);
		} else {
			//while old resources are cached, new can't be cached, then clean old
			StartCoroutine(cleanResources());
		}
	}
	
	private void Update()
	{
		switch (state_) {
		case State.LoadFromDummyServer:
		case State.Download:
			break;
			
		case State.LoadBundle:
			if (www_ != null) {
				setProgress(www_.progress, 1, 1, InitializingMessage);
				setColor();
			}
			break;
			
		case State.Start:
			// end runs once, because the state moves to End straight away and End does nothing.
			end();
			state_ = State.End;
			break;
			
		case State.Error:
			break;

		case State.End:
			break;
		}
	}
	
	private void end()
	{
		// Memory is freed and the native indicator is shown before the level is requested.
		System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
		progressBar_.gameObject.SetActive(false);
		Resources.UnloadUnusedAssets();
		Binding.StartIndicator(GameStatic.IndicatorSize);
		UnityEngine.SceneManagement.SceneManager.LoadScene(GameContext.LevelName[0]);
	}
}
