/*
 * Shows the panel that appears when a facility unit is tapped. It follows the facility on screen
 * each frame and passes left or right taps to the parent FacilityUI along with mActionType. init
 * must run after the object is parented under a FacilityUI, because it caches that script, which
 * positionRefresh relies on. init also sets the title and hides the panel. isPanelActive toggles
 * the panel together with its bouquet, comment and action button.
 */
using UnityEngine;

public class UnitTapPanelScript : MonoBehaviour {
	
	// ユニットと会話をした際のパネルの表示場所
	private static readonly Vector3 panelBias = new Vector3 ( -38.0f , -64.0f ,22.0f );

	private FacilityUI	FacUIScript;

	public textImport2SpriteTextList PanelTextstring;

	// タイトル
	public GameObject	TitleObj;

	public GameObject	BouquetObj;			// 花束画像
	public GameObject	CommentObj;			// 吹き出し
	public GameObject	ActionButton;		// アクションボタン

	public void init () {
		FacUIScript = transform.parent.GetComponent<FacilityUI>();

		SpriteText _spriteText = TitleObj.GetComponent<SpriteText> ();
		_spriteText.Text = FacUIScript.mFacilityName;
		isPanelActive(false);

		if ( transform.childCount > 0 ) {
			Transform _retTrans = transform.GetChild( 0 );
			_retTrans.localPosition = panelBias;
		}
	}

	void Awake() {
		BouquetActive (false);
		CommentActive (false);
	}

	void Start () {
		// PanelTextstring にテキストを読み込んで代入
		PanelTextstring.setupText();
	}
	void Update () {
		positionRefresh();
	}

	private void positionRefresh () {

		Vector3	FacCenter = FacUIScript.getCenterPosition ();
		// Projects the facility centre to screen space through the main camera, then back into
		// world space through the first UI camera, so the panel sits over the facility in the UI
		// layer.
		Vector3	posV = Camera.main.WorldToScreenPoint ( FacCenter );
		Camera cameraCache = UIManager.instance.uiCameras [0].camera;
		Vector3 pos = cameraCache.ScreenToWorldPoint( posV );
		transform.position = new Vector3 ( pos.x, pos.y, 0f );
	}


	public FacilityUI.UNIT_ACTION_TYPE mActionType = FacilityUI.UNIT_ACTION_TYPE.UAT_NO_ACTION;
	public void tapLeft () {
		FacUIScript.setTapAction ( mActionType, FacilityUI.UNIT_ACTION_TYPE.BUTTON_L );
		this.isPanelActive(false);
	}
	public void tapRight () {
		FacUIScript.setTapAction ( mActionType, FacilityUI.UNIT_ACTION_TYPE.BUTTON_R );
		this.isPanelActive(false);
	}
	public void isPanelActive ( bool isActive ) {
		gameObject.SetActive(isActive);
		// When showing, each sub-object keeps the active state it already had; when hiding, all of
		// them are turned off.
		bool showBouquet = BouquetObj ? BouquetObj.activeSelf : false;
		if (isActive == false) {
			showBouquet = false;
		}
		BouquetActive (showBouquet);
		bool showComment = CommentObj ? CommentObj.activeSelf : false;
		if (isActive == false) {
			showComment = false;
		}
		CommentActive(showComment);
		bool showActionButton = ActionButton ? ActionButton.activeSelf : false;
		if (isActive == false) {
			showActionButton = false;
		}
		ActionButtonActive(showActionButton);
		positionRefresh();
	}
	
	public void BouquetActive ( bool isActive ) {
		if ( BouquetObj )
			BouquetObj.SetActive ( isActive );
	}
	public void CommentActive ( bool isActive ) {
		if ( CommentObj )
			CommentObj.SetActive ( isActive );
	}
	public void CommentActive ( bool isActive, string mss ) {
		CommentActive ( isActive );
		CommentObj.GetComponent<SpriteText>().Text = mss;
	}
	public void ActionButtonActive ( bool isActive ) {
		if ( ActionButton )
			ActionButton.SetActive ( isActive );
	}
}
