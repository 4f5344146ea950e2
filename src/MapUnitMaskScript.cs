/*
 * Places a facility footprint mask on the map. setIndex puts this object at a grid cell's bottom
 * corner and collisionPlus at the opposite top corner, both mapped through
 * MapManagerScript.mMatrix at height mSort.
 */
using UnityEngine;

public class MapUnitMaskScript : MonoBehaviour {
    public GameObject collisionPlus;
    public int sizex;
    public int sizey;

    Vector3 topPos;
    Vector3 bottomPos;

    Int2 maskSize = new Int2 (1, 1);

    // 配置する高さ(Y値)
    public float mSort = 15.0f;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        sizex = maskSize.x;
        sizey = maskSize.y;
	}

    // パネルのサイズを設定する
    public void setPanelSize(Int2 size) {
        maskSize = size;
    }

    // 位置をもらったら設置をする
    public void setIndex(Int2 pos) {
        Matrix4x4 matrix = new Matrix4x4();

        // 施設の上の部分と下の部分の位置になるよ
        topPos = new Vector3(pos.x - maskSize.x, mSort, pos.y + maskSize.y);
        // Example: with size (2,3) and pos (4,6), the bottom corner is (4,15,6) and the top corner
        // is (2,15,9). setPanelSize must run first, or the 1x1 default is used.
        bottomPos = new Vector3(pos.x, mSort, pos.y);

        // マップマネージャーからマトリックスをもらうよ
        matrix = MapManagerScript.mMatrix;

        // 移動配置先はマトリックスとかけることで決まる
        this.transform.position = matrix.MultiplyPoint(bottomPos);

        // 当たり判定の先端部を配置する
        collisionPlus.transform.position = matrix.MultiplyPoint(topPos);
    }
}
