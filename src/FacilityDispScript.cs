/*
 * Places a facility on the map grid. It turns X_index, Z_index and the height from
 * MapManagerScript into a world position through the shared mMatrix, and lifts the object one unit
 * while it is selected.
 */
using UnityEngine;

public class FacilityDispScript : MonoBehaviour {

	public int X_index;
	public int Z_index;

    /// <summary>
    /// Vertical lift of 0 or 1 that is added each time the position is set.
    /// </summary>
    private float mSelectingTgtPos;
    private Vector3 mPos = new Vector3(0.0f, 0.0f, 0.0f);
    //-------------------------------------------------------------------------
	/*!
     *	@brief	スタート
     */
    //-------------------------------------------------------------------------
	void Start () {
		refreshIndex();
        transform.position = new Vector3(mPos.x, mPos.y + mSelectingTgtPos, mPos.z);
        transform.eulerAngles = new Vector3(0.2f, 0.0f, 0.0f);
	}

    public void isSelecting(bool isSelect) {
        mSelectingTgtPos = isSelect ? 1.000f : 0.000f;
        transform.position = new Vector3(mPos.x, mPos.y + mSelectingTgtPos, mPos.z);
    }

	public void setIndex(int x,int z){
		X_index = x;
		Z_index = z;
		refreshIndex();
	}

	/// <summary>
	/// Takes the grid column, the terrain height for that cell and the row, and maps them to world
	/// space with mMatrix; refreshIndex must run again after the matrix or the indices change.
	/// </summary>
	public void refreshIndex(){
		float height = MapManagerScript.calcHeight(X_index,Z_index);
		Matrix4x4 mat=new Matrix4x4();

        Vector3 baseP = new Vector3((float)X_index, height, (float)Z_index);
        mat = MapManagerScript.mMatrix;
		mPos = mat.MultiplyPoint(baseP);
        transform.position = new Vector3(mPos.x, mPos.y + mSelectingTgtPos, mPos.z);
	}
}
