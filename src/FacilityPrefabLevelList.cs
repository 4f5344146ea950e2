/*
 * Inspector-editable per-level layout for a facility prefab: 2D offset and size, a collision mesh,
 * and a board offset and scale.
 */
using UnityEngine;

[System.Serializable]
public class FacilityPrefabLevelList
{
    public Vector2 offset;
    public float width;
    public float height;
	public Mesh       collision;
	// 施設情報選択ボード調整相当
	public Vector3    boardOffset;
	public float      boardScale = 1.0f;
}
