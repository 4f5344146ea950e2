/*
 * Holds a panel's facility ID and text list, loads the text on Start, and moves the panel in x and
 * y while keeping its depth.
 */
using UnityEngine;

public class UnitActionPanelScript : MonoBehaviour {

	// 表示テキスト
	public textImport2SpriteTextList PanelTextstring;


	// ユニットの設置位置
	public int mFacilityID = -1;


	void Start () {
		// PanelTextstring にテキストを読み込んで代入
		PanelTextstring.setupText();
	}
	void Update () {
	}

	public void setPosition ( Vector2 p ) {
		transform.position = new Vector3 ( p.x, p.y, transform.position.z );
	}

	public void setFacilityID ( int id ) {
		mFacilityID = id;
	}
	public int getFacilityID () {
		return mFacilityID;
	}
}
