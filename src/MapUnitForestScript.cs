/*
 * Waits a fixed number of frames after a forest facility is chosen, then switches to the race
 * selection scene. Awake hides the cursor and raises map collision, which OnDestroy lowers. Start
 * enters MODE_SUCCESS, whose Proc counts mCount down and then moves to MODE_WAIT; leaving
 * MODE_SUCCESS runs its Term, which sets isEnd so Update calls scriptEnd.
 */
using UnityEngine;

public class MapUnitForestScript : MonoBehaviour
{

    private enum MODE
    {
        MODE_WAIT = 0,
        MODE_FOREST,
        MODE_SEND_PACKET,
        MODE_SUCCESS,
        MODE_CANCEL,
        MODE_ERR,
    };

    private MapManagerScript mMapManagerScript;
    private int mCount = 120;
	private bool isEnd;
	private FacilityUI mFacilityUI;
	private Util.Mode<MapUnitForestScript, MODE> m_st_mode;
	
	void Awake()
	{
		m_st_mode = new Util.Mode<MapUnitForestScript, MODE> (this);
		m_st_mode.Set (MODE.MODE_WAIT);

        mMapManagerScript = GameObject.Find ("MapManagerPrefab").GetComponent<MapManagerScript> ();
		mMapManagerScript.isCursorDisp (false);
		mMapManagerScript.isMapCollisionUP (true);

        isEnd = false;
    }
	
	void OnDestroy()
	{
		mMapManagerScript.isMapCollisionUP (false);
	}

    // Use this for initialization
    void Start ()
	{
		mFacilityUI = GetComponent<FacilityUI> ();
		m_st_mode.Set (MODE.MODE_SUCCESS);
    }
	
	// Update is called once per frame
	void Update ()
	{
		m_st_mode.Proc ();
		// scriptEnd is called on every frame once isEnd is set.
		if (isEnd) {
			mFacilityUI.scriptEnd ();
		}
	}
	
	public void MODE_WAIT_Init(){}
	public void MODE_WAIT_Proc(){}
	public void MODE_WAIT_Term(){}
	
	
	public void MODE_FOREST_Init(){}
	public void MODE_FOREST_Proc(){}
	public void MODE_FOREST_Term(){}
	
	public void MODE_SEND_PACKET_Init(){
	}
	public void MODE_SEND_PACKET_Proc()
	{
	}
	public void MODE_SEND_PACKET_Term()
	{
	}
	
	public void MODE_SUCCESS_Init()
	{
		mCount = 120;
	}
	public void MODE_SUCCESS_Proc()
	{
		// Post-decrement test: the values 120 down to 0 fail and the step that sees -1 passes, so
		// the scene changes on the 122nd step after MODE_SUCCESS_Init.
		if( 0 > mCount-- ){
			m_st_mode.Set (MODE.MODE_WAIT);
			GameContext.instance.ChangeScene (GameContext.Scene.RaceSelect);
		}
	}
	public void MODE_SUCCESS_Term()
	{
		isEnd = true;
	}
	
	public void MODE_CANCEL_Init()
	{}
	public void MODE_CANCEL_Proc()
	{
		m_st_mode.Set (MODE.MODE_WAIT);
	}
	public void MODE_CANCEL_Term()
	{		
		isEnd=true;
	}
	
	
	public void MODE_ERR_Init()
	{}
	public void MODE_ERR_Proc()
	{
		m_st_mode.Set (MODE.MODE_WAIT);
	}
	public void MODE_ERR_Term()
	{		
		isEnd=true;
	}
}
