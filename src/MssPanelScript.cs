/*
 * Shows a modal message dialog and locks input for as long as this object lives. It can destroy
 * itself after dispSec seconds; zero or below keeps it until it is destroyed elsewhere.
 */
using UnityEngine;

public class MssPanelScript : MonoBehaviour {

	GameObject dialog_;

	public string mss = "日本語でおｋ";
	public float dispSec = -1f;

	void Start () {

		dialog_ = CommonDialog.createInstance(false, false, false, null, mss, null, null, null, false, -10f, true);

		UIManager.instance.LockInput();
	}

	void OnDestroy () {
		if ( dialog_ ) {
			GameObject.Destroy ( dialog_ );
			dialog_ = null;
		}

		UIManager.instance.UnlockInput();
	}

	public void setText ( string txt ) {
		// Looks the text up in the text table by key. It only reaches the dialog if called before
		// Start builds it.
		mss = GameStatic.instance.getTable(GameStatic.TableID.Text).get (txt);
	}

	public void setDispSec ( float s ) {
		dispSec = s;
	}
	void Update () {

		if ( 0 < dispSec ) {
			dispSec -= Time.deltaTime;
			if ( 0 >= dispSec ) {
				GameObject.Destroy ( dialog_ );
				dialog_ = null;
				GameObject.Destroy ( gameObject );
			}
		}
	}
}
