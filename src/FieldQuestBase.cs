/*
 * Shows and hides a map mask over the field quest: makeMask clones mMapUnitMaskObj once under this
 * object, setMask() caches its MapUnitMaskScript, and the other methods size, place and toggle it.
 * The two _Enter handlers cover the whole map or clear the mask, and then send "ok".
 */
using UnityEngine;
using _NetTask;

public class FieldQuestBase : QuestBase
{

	public GameObject	mMapUnitMaskObj;				// マスクオブジェクト

	// プレハブ・スクリプト
	private GameObject				mMapUnitMaskPrefab		= null;
	private MapUnitMaskScript		mMapUnitMaskScript		= null;

	// マスク処理

	public void	makeMask()
	{
		if (null != mMapUnitMaskPrefab)
		{
			return;
		}

		if (null == mMapUnitMaskObj)
		{
			return;
		}

		// Runs only once, since later calls return while the clone exists, and nothing happens
		// without a source object.
		mMapUnitMaskPrefab = (GameObject)Instantiate(mMapUnitMaskObj);
		mMapUnitMaskPrefab.transform.parent = transform;
	}

	public void	deleteMask()
	{
		ObjectUtil.destroyGameObject(ref mMapUnitMaskPrefab);
	}

	public void	setMask()
	{
		if (null != mMapUnitMaskScript)
		{
			return;
		}

		if (null == mMapUnitMaskPrefab)
		{
			return;
		}

		mMapUnitMaskScript = mMapUnitMaskPrefab.GetComponent<MapUnitMaskScript>();
	}

	public void activeMask(bool isActive)
	{
		setMask();
		if (mMapUnitMaskPrefab != null)
		{
			mMapUnitMaskPrefab.SetActive(isActive);
		}

		// The camera is locked whenever isActive is true, even if no mask object exists.
		MainMenuCamera.LockCamera(isActive);	// マップ操作を不可にする
	}

	public void	setMask(Int2 index, Int2 size)
	{
		setMask();

		if (null == mMapUnitMaskScript)
		{
			return;
		}

		mMapUnitMaskPrefab.SetActive(true);
		mMapUnitMaskScript.setPanelSize(size);
		mMapUnitMaskScript.setIndex(index);
	}

	public void allMask(bool isActive)
	{
		setMask(new Int2(0, 0), new Int2(0, 0));
		activeMask(isActive);
	}

	public void FieldMaskOn_Enter()
	{
		allMask(true);
		send("ok");
	}

	public void FieldMaskOff_Enter()
	{
		allMask(false);
		send("ok");
	}
}
