/*
 * Ends a farm facility action at once: Start sets MODE_SUCCESS, whose first step moves to
 * MODE_WAIT, and MODE_SUCCESS_Term then sets isEnd. Update afterwards calls scriptEnd on this
 * object's FacilityUI. MODE_FARM and MODE_SEND_PACKET have empty steps, and nothing here enters
 * them; Awake hides the cursor and closes the map's script panel.
 */
using UnityEngine;

public class MapUnitFarmScript : MonoBehaviour {
	
	private enum MODE
	{
		MODE_WAIT = 0,
		MODE_FARM,
		MODE_SEND_PACKET,
		MODE_SUCCESS,
		MODE_CANCEL,
		MODE_ERR,
	};
	
	private MapManagerScript mMapManagerScript;

	private bool isEnd;

	private FacilityUI mFacilityUI;

	private Util.Mode<MapUnitFarmScript,MODE> m_st_mode;

	void Awake()
	{
		m_st_mode = new Util.Mode<MapUnitFarmScript, MODE> (this);
		m_st_mode.Set (MODE.MODE_WAIT);

		mMapManagerScript = GameObject.Find ("MapManagerPrefab").GetComponent<MapManagerScript> ();
		mMapManagerScript.isCursorDisp (false);

		isEnd = false;

		mMapManagerScript.CloseScriptPanel ();
	}
	
	void Start () {
		mFacilityUI = GetComponent<FacilityUI> ();
		m_st_mode.Set (MODE.MODE_SUCCESS);
	}
	
	void Update () {
		m_st_mode.Proc ();
		if (isEnd) {
			// Called on every frame once isEnd is set, not just once.
			mFacilityUI.scriptEnd ();
		}
	}
	
	public void MODE_WAIT_Init(){}
	public void MODE_WAIT_Proc(){}
	public void MODE_WAIT_Term(){}
	
	
	public void MODE_FARM_Init(){}
	public void MODE_FARM_Proc(){}
	public void MODE_FARM_Term(){}
	
	public void MODE_SEND_PACKET_Init(){}
	public void MODE_SEND_PACKET_Proc(){}
	public void MODE_SEND_PACKET_Term(){}
	
	public void MODE_SUCCESS_Init(){}
	public void MODE_SUCCESS_Proc()
	{
		m_st_mode.Set (MODE.MODE_WAIT);
	}
	public void MODE_SUCCESS_Term()
	{
		isEnd = true;
	}
	
	public void MODE_CANCEL_Init(){}
	public void MODE_CANCEL_Proc()
	{
		m_st_mode.Set (MODE.MODE_WAIT);
	}
	public void MODE_CANCEL_Term()
	{
		isEnd=true;
	}
	
	
	public void MODE_ERR_Init(){}
	public void MODE_ERR_Proc()
	{
		m_st_mode.Set (MODE.MODE_WAIT);
	}
	public void MODE_ERR_Term()
	{
		isEnd=true;
	}
}
