/*
 * Holds up to three depot item objects in a row under this column, and lets a used item be
 * refreshed or removed by matching its object type.
 */
using UnityEngine;


public class DepotItemColumn : ItemColumnBase
{
	public DepotItemColumn()
	{
	}


	public void set(int index, GameObject item)
	{
		// Slots sit 200 units apart: index 0 at x -200, index 1 at 0 and index 2 at 200, slightly
		// forward on z.
		Vector3 offset = new Vector3(-200f+200f*index, 0f, -0.1f);
		this.items_[index] = item;
		this.items_[index].transform.parent = base.transform;
		this.items_[index].transform.localPosition = offset;

		base.GetComponent<UIListItemContainer>().ScanChildren();
	}

	public bool useItem(_NetTask.ObjectData obj)
	{
		for (int i=0; i<3; i++)
		{
			if( null != items_[i] )
			{
				DepotItem item = items_[i].GetComponent<DepotItem>();
				if( obj.mObjectType == item.Data.mObjectType )
				{
					if (item.Data.mNum <= 0) {
						items_[i].transform.parent = null;
						GameObject.Destroy(items_[i]);
						items_[i] = null;
						--numItems_;
					} else {
						item.reset();
					}
					return true;
				}
			}
		}

		return false;
	}

}
