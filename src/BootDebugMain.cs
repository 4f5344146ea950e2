/*
 * A debug dialog that edits four stored server endpoint preferences as one set. Start wires every
 * button's value-changed delegate and copies the saved values into the four text fields. The
 * preset buttons only overwrite those fields on screen. Only OK writes the fields back to
 * preferences and saves them before destroying the dialog; close and cancel destroy it without
 * writing, so any unsaved preset choice is discarded.
 */
using UnityEngine;

public class BootDebugMain : MonoBehaviour {

	public UIButton	closeButton_;
	public UIButton	cancelButton_;
	public UIButton	okButton_;
	public UIButton	releaseButton_;
	public UIButton	releaseTestButton_;
	public UIButton	islandReleaseTestButton_;
	public UIButton	lanvaniaDevelopmentButton_;
	public UIButton	developmentButton_;
	public UIButton	localDevBtn_;

	public UITextField	serverAddrText_;
	public UITextField	webServerURLText_;
	public UITextField	iconServerURLText_;
	public UITextField	moveAccountURLText_;

	// Use this for initialization
	void Start () {
		// Close and cancel share one handler, so both dismiss the dialog with the same discard
		// behavior.
		closeButton_.SetValueChangedDelegate( OnClickClose );
		cancelButton_.SetValueChangedDelegate( OnClickClose );

		okButton_.SetValueChangedDelegate( OnClickOk );

		releaseButton_.SetValueChangedDelegate( OnClickRelease );
		releaseTestButton_.SetValueChangedDelegate( OnClickReleaseTest );
		islandReleaseTestButton_.SetValueChangedDelegate( OnClickIslandReleaseTest );
		lanvaniaDevelopmentButton_.SetValueChangedDelegate( OnClickLanvaniaDevelopment );
		developmentButton_.SetValueChangedDelegate( OnClickDevelopment );

		localDevBtn_.SetValueChangedDelegate( OnClickLocalDev );

		// The fields start from the saved debug preferences, so reopening the dialog shows the
		// values last stored by OK rather than any preset.
		serverAddrText_.Text = GameStatic.getPrefString( GameStatic.PrefKey.DebugServerAddr );
		webServerURLText_.Text = GameStatic.getPrefString( GameStatic.PrefKey.DebugWebServerURL );
		iconServerURLText_.Text = GameStatic.getPrefString( GameStatic.PrefKey.DebugIconServerURL );
		moveAccountURLText_.Text = GameStatic.getPrefString( GameStatic.PrefKey.DebugMoveAccountURL );

	}

	void
	OnClickClose(
		IUIObject	obj
	)
	{
		Object.Destroy(gameObject);
	}
	void
	OnClickOk(
		IUIObject	obj
	)
	{
		// Each field goes to its own key, and all four are set before the single save call so they
		// persist together.
		GameStatic.setPrefString( GameStatic.PrefKey.DebugServerAddr, serverAddrText_.Text );
		GameStatic.setPrefString( GameStatic.PrefKey.DebugWebServerURL, webServerURLText_.Text );
		GameStatic.setPrefString( GameStatic.PrefKey.DebugIconServerURL, iconServerURLText_.Text );
		GameStatic.setPrefString( GameStatic.PrefKey.DebugMoveAccountURL, moveAccountURLText_.Text );
		GameStatic.savePrefs();

		// The whole GameObject is destroyed only after the values have been written and saved.
		Object.Destroy(gameObject);
	}

	// 本番サーバー
	void
	OnClickRelease(
		IUIObject	obj
	)
	{
		// Each preset fills all four fields at once, so nothing from an earlier preset is left
		// behind; none of it is kept until OK is pressed.
		serverAddrText_.Text     = "game.game-portal.example";
		webServerURLText_.Text		 = "https://event.game-portal.example";
		iconServerURLText_.Text      = "https://avatar.game-portal.example";
		moveAccountURLText_.Text     = "https://avatar.game-portal.example";
	}

	// 本番テストサーバー
	void
	OnClickReleaseTest(
		IUIObject	obj
	)
	{
		serverAddrText_.Text     = "stg-chk.game-portal.example";
		webServerURLText_.Text       = "https://stg-chk.game-portal.example";
		iconServerURLText_.Text      = "https://stg-chk.game-portal.example";
		moveAccountURLText_.Text     = "https://stg-chk.game-portal.example";
	}
  
	// AppleStore本番テストサーバー
	void
	OnClickIslandReleaseTest(
		IUIObject	obj
	)
	{
		serverAddrText_.Text     = "applereview.game-portal.example";
		webServerURLText_.Text       = "https://applereview.game-portal.example";
		iconServerURLText_.Text      = "https://applereview.game-portal.example";
		moveAccountURLText_.Text     = "https://applereview.game-portal.example";
	}

	// SGN開発サーバー
	void
	OnClickLanvaniaDevelopment(
		IUIObject	obj
	)
	{
		// The server address field holds a bare host with no scheme, unlike the three URL fields.
		serverAddrText_.Text     = "203.0.113.10";
		webServerURLText_.Text       = "https://dev1.event.game-portal.example";
		iconServerURLText_.Text      = "https://dev1.event.game-portal.example";
		moveAccountURLText_.Text     = "https://dev1.event.game-portal.example";
	}

	// 開発サーバー
	void
	OnClickDevelopment(
		IUIObject	obj
	)
	{
		// This preset and the local one use plain http for the three URL fields, while every other
		// preset uses https.
		serverAddrText_.Text     = "192.168.3.193";
		webServerURLText_.Text       = "http://192.168.3.193";
		iconServerURLText_.Text      = "http://192.168.3.193";
		moveAccountURLText_.Text     = "http://192.168.3.193";
	}

	// ローカル(VPS)開発サーバー 190314
	void
	OnClickLocalDev(
		IUIObject	obj
	)
	{
		serverAddrText_.Text     = "192.168.3.60";
		webServerURLText_.Text       = "http://192.168.3.60";
		iconServerURLText_.Text      = "http://192.168.3.60";
		moveAccountURLText_.Text     = "http://192.168.3.60";
	}
}
