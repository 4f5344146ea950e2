/**
 * @file  ShopGatchaColumn.cs
 */
using UnityEngine;

/// <summary>
/// Lays out the given objects in one horizontal row under this column, spacing them by a fixed
/// step.
/// </summary>
public class ShopGatchaColumn : MonoBehaviour
{
	// --------------------------------------------------
	// public variable

	public const float GatchaOffset = 2.0f;
	public const float DataCenterOffset = 1.5f;

	// --------------------------------------------------
	// private variable

	private int numItems_;
	private GameObject[] items_;

	/// <summary>
	/// One gacha slot step is ItemWidth plus ItemPadding, which is 180.8 units.
	/// </summary>
	private const float ItemWidth = 172.8f;
	private const float ItemPadding = 8.0f;

	private const float DCItemWidth = 145.152f;
	private const float DCItemPadding = 6.4f;

	// --------------------------------------------------
	// MonoBehaviour methods

	public void setGatchaItem(GameObject[] items, int num)
	{
		items_ = new GameObject[num];

		Vector3 position = gameObject.transform.position;
		// The row starts two steps left of the column. With five items the x offsets are -361.6,
		// -180.8, 0, 180.8 and 361.6, centred on the column; null entries still take up their
		// slot.
		position.x -= (ItemWidth + ItemPadding) * 2.0f;
		numItems_ = num;
		for (int i = 0; i < numItems_; i++)
		{
			if (items[i] == null)
			{
				position.x += (ItemWidth + ItemPadding);
				continue;
			}

			items_[i] = items[i];
			items_[i].transform.position = position;
			items_[i].transform.parent = gameObject.transform;
			// The caller's array slot is cleared once its item is moved under this column.
			items[i] = null;
			position.x += (ItemWidth + ItemPadding);
		}
	}

	public void setDataCenter(GameObject[] items, int num)
	{
		items_ = new GameObject[num];

		Vector3 position = gameObject.transform.position;
		// The step is 151.552, and the row starts 1.5 steps to the left, so four entries sit at
		// -227.328, -75.776, 75.776 and 227.328. This method leaves the caller's array as it was
		// passed.
		position.x -= (DCItemWidth + DCItemPadding) * DataCenterOffset;
		numItems_ = num;
		for (int i = 0; i < numItems_; i++)
		{
			if (items[i] == null)
			{
				position.x += (DCItemWidth + DCItemPadding);
				continue;
			}

			items_[i] = items[i];
			items_[i].transform.position = position;
			items_[i].transform.parent = gameObject.transform;
			position.x += (DCItemWidth + DCItemPadding);
		}
	}
}
