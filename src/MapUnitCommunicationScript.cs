/*
 * Shows a notice dialog and, after a short delay, switches to the scene passed to chengeScene,
 * with input locked meanwhile. chengeScene picks the dialog text and, for Communication and
 * Stable, starts a coroutine that plays the horse call; Update switches once 1.25 seconds have
 * passed, the call has finished and a scene is pending.
 */
using UnityEngine;
using System.Collections;

public class MapUnitCommunicationScript : MonoBehaviour {
	private MapManagerScript mMapManagerScript;

	private GameObject dialog_;
	private bool isDestroy = false;
	private bool isLoadEnd = true;
	private float countDown = 1.25f;
	/// <summary>
	/// Scene.Num means no scene is pending.
	/// </summary>
	private GameContext.Scene mScene = GameContext.Scene.Num;
	private string mss = string.Empty;

	// Use this for initialization
	void Awake()
	{
		mMapManagerScript = MapManagerScript.getInstance ();

		mMapManagerScript.isCursorDisp (false);
		mMapManagerScript.isMapCollisionUP (true);

		UIManager.instance.LockInput();
	}

	void Start () {
		// The dialog reads mss here, so text set by chengeScene only appears if it runs before
		// Start.
		dialog_ = CommonDialog.createInstance( null, mss, -10f );
	}

	void OnDestroy(){
		ObjectUtil.destroyGameObject (ref dialog_);
	}

	void setText(string txt)
	{
		mss = GameStatic.instance.getTable(GameStatic.TableID.Text).get (txt);
	}

	public void setScene(int id)
	{
	}

	public void chengeScene(GameContext.Scene sceneID, bool destFlag)
	{
		mScene = sceneID;
		// Scenes without a case get no text but still switch once the delay ends.
		switch(sceneID)
		{
		case GameContext.Scene.Communication:
			StartCoroutine( gotoCommunication() );
			setText("attention_wood");
			break;
		case GameContext.Scene.DataCenter:
			setText("attention_data");
			break;
		case GameContext.Scene.TutorialRoom:
			setText("attention_tutor");
			break;
		case GameContext.Scene.AutoTrain:
			setText("attention_autotrain");
			break;
		case GameContext.Scene.SpeedTrain:
			setText("attention_speedtrain");
			break;
		case GameContext.Scene.Ranking:
			setText("attention_ranking");
			break;
		case GameContext.Scene.Stable:
			StartCoroutine( gotoCommunication() );
			setText("attention_stable");
			break;
		}
		isDestroy = destFlag;
	}

	// Update is called once per frame
	void Update ()
	{
		countDown -= Time.deltaTime;
		if (0 > countDown && isLoadEnd && mScene != GameContext.Scene.Num)
		{
			var context = GameContext.instance;
			context.ChangeScene (mScene);
			// Reset to Num so the scene change, unlock and scriptEnd run only once.
			mScene = GameContext.Scene.Num;
			UIManager.instance.UnlockInput();
			FacilityUI facility = GetComponent<FacilityUI> ();
			if (null != facility) {
				facility.scriptEnd ();
			}

			if( isDestroy ){
				Destroy (gameObject);
			}
		}	
	}

	private IEnumerator gotoCommunication()
	{
		isLoadEnd = false;

		AudioSource call = mMapManagerScript.getHorseCall();
		call.Play ();
		// Yields frame by frame until the call stops; isLoadEnd holds Update back until then.
		while(call.isPlaying){
			yield return 0;
		}
		call.Stop ();

		isLoadEnd = true;
	}
}
