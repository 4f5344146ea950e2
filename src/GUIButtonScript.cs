/*
 * Draws an IMGUI panel at a fixed point on the main camera's viewport with a "Build?" button. A
 * click instantiates mBuildPrefab and has its MapUnitBuildScript create a facility from a
 * ShoppingMenu.
 */
using UnityEngine;
using _NetTask;

public class GUIButtonScript : MonoBehaviour {
    public Texture2D bgImage;
	public GUIStyle st;
	public GameObject mBuildPrefab;
	public OBJECT_TYPE facilityType;
	public int mLevel;

	public int mPosX;
	public int mPosZ;


    /// <summary>
    /// Viewport coordinates (0 to 1) of the panel's corner, turned into screen pixels on each OnGUI
    /// call.
    /// </summary>
    Vector3 v = new Vector3(0.01f, 0.09f, 0.0f);

	// Use this for initialization
	void Start () {
		// Start sets facilityType to turf, replacing any value set in the inspector.
		facilityType=OBJECT_TYPE.OBJECT_FACILITY_TURF;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
	    if (Camera.main != null)
	    {
            Vector2 vv = Camera.main.ViewportToScreenPoint( v );
		    GUI.BeginGroup(new Rect(vv.x, vv.y, vv.x + 165, vv.y + 55));
		    GUI.Box(new Rect(0,0,165,55), bgImage, st);
		    if (GUI.Button(new Rect(10,20,60,30), "Build?"))
		    {

				GameObject prefab=(GameObject)Instantiate(mBuildPrefab);
				if(prefab != null){
					ShoppingMenu sm=new ShoppingMenu();
					sm.mBuy.mObjectType=(ushort)facilityType;
					sm.mShoppingMenuID=104;	//	設備拡張になる
					// The prefab must carry a MapUnitBuildScript, which receives the menu that
					// describes the purchase.
					MapUnitBuildScript mubs = prefab.GetComponent<MapUnitBuildScript>();

					mubs.createFacility(sm);

				}
		    }
		    GUI.EndGroup();
	    }
    }
}
