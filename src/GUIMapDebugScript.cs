/*
 * Inspector-driven tool for testing facility units. Each frame it compares hashID and
 * mBuildingLevelType with saved copies. A new type destroys the previous unit and creates one
 * through MapManagerScript with facility ID 999 at grade 1. A new grade writes level 1 to 5 into
 * the unit's FacilityUI and refreshes it.
 */
using UnityEngine;
using _NetTask;

public class GUIMapDebugScript : MonoBehaviour {
    public MapManagerScript mMapManagerScript;
	public OBJECT_TYPE		hashID;
	private OBJECT_TYPE		hashIDBak;
	
	public MapManagerScript.BuildLevelType mBuildingLevelType;
	private MapManagerScript.BuildLevelType mBuildingLevelTypeBak;
	
	
	private GameObject		unitObject;

	/// <summary>
	/// One FacilityData object is reused for every unit that is created.
	/// </summary>
	FacilityData			mFac=new FacilityData();

	// Use this for initialization
	void Start () {
		// Only hashID is saved here. mBuildingLevelTypeBak starts at its default value, so the
		// first Update may call setBuildLevel, which does nothing while there is no unit.
		hashIDBak = hashID;
	}
	
	// Update is called once per frame
	void Update () {
		if(hashIDBak != hashID){
			createFacility(hashID);
			hashIDBak=hashID;
			Debug.Log("unit change ");
		}
		
		if(mBuildingLevelType != mBuildingLevelTypeBak){
			mBuildingLevelTypeBak = mBuildingLevelType;
			setBuildLevel();
		}
	}

	private void createFacility(OBJECT_TYPE id){
		mFac.mType=(ushort)id;
		mFac.mFacID = 999;
		
		if(unitObject){
			Destroy(unitObject);
			unitObject=null;
		}
		
		unitObject = mMapManagerScript.CreateFacilityUnit( mFac );
		if(unitObject){
			
			// mBuildingLevelTypeBak is not updated here, so if it differs from _Grade01 the next
			// Update applies the level again.
			mBuildingLevelType = MapManagerScript.BuildLevelType._Grade01;
			setBuildLevel();
		}
	}
	
	private void setBuildLevel(){
		if(unitObject){
			byte lvl = 1;
			switch(mBuildingLevelType){
			// An unknown grade falls through to level 1.
			default:
			case(MapManagerScript.BuildLevelType._Grade01):
				lvl = 1;
				break;
			case(MapManagerScript.BuildLevelType._Grade02):
				lvl = 2;
				break;
			case(MapManagerScript.BuildLevelType._Grade03):
				lvl = 3;
				break;
			case(MapManagerScript.BuildLevelType._Grade04):
				lvl = 4;
				break;
			case(MapManagerScript.BuildLevelType._Grade05):
				lvl = 5;
				break;
			}
			
			// The created unit must have a FacilityUI; refreshBuildLevel reads the level just
			// written.
			FacilityUI fui=unitObject.GetComponent<FacilityUI>();
			fui.mFacilityData.mLevel = lvl;
			fui.refreshBuildLevel();
		}
	}
}
