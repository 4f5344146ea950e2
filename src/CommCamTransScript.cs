/*
 * Drives the on-screen panels of a communication screen and passes left and right button presses
 * to the CommCamScript on camObj. Each frame, positions ease toward targets. One shared offset
 * moves the state panel up, the menu panel down twice as far, and the menu text up. The watch and
 * gauge slide toward a height of 240 or 500. isHowToDisp switches between the shown and hidden
 * layouts, and when hiding it leaves the icon active for 30 more frames so its slide-out animation
 * can play.
 */
using UnityEngine;

public class CommCamTransScript : MonoBehaviour {

	public GameObject camObj;
	CommCamScript scrpt;

	public GameObject IconObj;
    public GameObject HeartObj;
    public GameObject CursorObj;
	public GameObject StatePanelObj;
	public GameObject CommPanelObj;
	public GameObject CommPanelTextObj;

	public GameObject WatchObj;
	public GameObject GaugeObj;

	public AudioSource se_heart_out_;

	private Vector3 statePanelPos, menuPanelPos, menuTextPos;
	private Vector3 GaugePos,WatchPos;
	private Vector3 GaugeTPos,WatchTPos;

	private float statePos,stateTgtPos;
	bool mIsDisp= true;
	int mCount;

	public UIProgressBar progress_;

	public textImport2SpriteTextList PanelTextStart;
	public textImport2SpriteTextList PanelTextOver;

	void Awake()
	{
		scrpt = camObj.GetComponent<CommCamScript>();

		WatchPos = WatchObj.transform.position;
		GaugePos = GaugeObj.transform.position;
		// Both widgets start parked at height 500, and their targets copy these positions, so
		// nothing moves until isWatchAndGaugeDisp changes a target.
		WatchPos.y=500.0f;
		GaugePos.y=500.0f;
		WatchTPos = WatchPos;
		GaugeTPos = GaugePos;
	}

	// Use this for initialization
	void Start () {
		statePanelPos = StatePanelObj.transform.position;
		menuPanelPos = CommPanelObj.transform.position;
		menuTextPos = CommPanelTextObj.transform.position;
		statePos = 0.0f;
		stateTgtPos=statePos;
		mIsDisp= true;

		PanelTextStart.setupText();
	}
	
	// Update is called once per frame
	void Update () {

		// Each frame closes 10% of the remaining gap: going from 0 toward 130 gives 13, then 24.7,
		// approaching 130 without overshooting.
		statePos +=(stateTgtPos-statePos)*0.1f;
		StatePanelObj.transform.position = new Vector3(statePanelPos.x,statePanelPos.y + statePos*1.0f,statePanelPos.z);
		// The menu panel moves opposite to the state panel and twice as far, so an offset of 130
		// puts it 260 units below its start.
		CommPanelObj.transform.position = new Vector3(menuPanelPos.x,menuPanelPos.y + statePos*-2.0f,menuPanelPos.z);
		CommPanelTextObj.transform.position = new Vector3(menuTextPos.x,menuTextPos.y + statePos*1.0f,menuTextPos.z);

		if (false == mIsDisp) {
			// The post-increment compares before counting, so with mCount reset to 0 the icon is
			// deactivated on the 31st frame after hiding; mCount keeps rising afterwards, so
			// SetActive is not repeated.
			if(mCount++ == 30)
				IconObj.SetActive(false);
		}

		WatchPos +=(WatchTPos-WatchPos)*0.1f;
		WatchObj.transform.position = WatchPos;
		GaugePos +=(GaugeTPos-GaugePos)*0.1f;
		GaugeObj.transform.position = GaugePos;
	}

	public void isLeftButton(){
		scrpt.isLeftButton();
	}
	
	public void isRightButton(){
		scrpt.isRightButton();
	}

	public void setValue(float value)
	{
		progress_.Value = value;
	}

	public void disableATUpdate()
	{
		var progress = StatePanelObj.GetComponentInChildren<MainMenuATProgress>();
		if (null != progress) {
			progress.disableUpdate ();
		}
	}

	public void isHowToDisp(bool isDisp)
	{
		mIsDisp = isDisp;
		if (true == isDisp) {
			IconObj.SetActive(true);
			IconObj.GetComponent<Animation>().Play("IconSlideInAnimation");
			stateTgtPos=0.0f;

			var progress = StatePanelObj.GetComponentInChildren<MainMenuATProgress>();
			if (null != progress) {
				progress.unlockHide ();
			}
		}
		else {
			IconObj.GetComponent<Animation>().Play("IconSlideOutAnimation");
			stateTgtPos=130.0f;
			mCount = 0;

			var progress = StatePanelObj.GetComponentInChildren<MainMenuATProgress>();
			if (null != progress) {
				progress.forceHide();
			}
		}
	}
	public void isWatchAndGaugeDisp(bool isDisp)
	{
		// 240 brings the widget on screen, and 500 returns it to the parked height set in Awake.
		WatchTPos.y = (true==isDisp)?240.0f:500.0f;
		GaugeTPos.y = (true==isDisp)?240.0f:500.0f;
	}

	public void setFinish()
	{
		PanelTextOver.setupText();
		// Finishing restores the shown layout and slides the icon and panels back in.
		isHowToDisp(true);
		CursorObj.SetActive(false);
	}

	public void heartGet(int n){
		var Obj = Instantiate(HeartObj) as GameObject;
		Obj.GetComponent<HeartWakeupScript>().setCount(120);
		// Each heart n sits 32 units further right and 1 unit further along z; for example, n = 2
		// gives x 344 and z -8.
		Obj.transform.position = new Vector3(280.0f+32*n,240.0f,-10.0f+n);
		var se = se_heart_out_;
		if (se) {
			se.Play();
		}
	}
}
