/*
 * Lays out a row of up to three item objects under a UIListItemContainer. Slots are UnitWidth
 * (200) apart, centred on the column, and numItems_ counts how many are filled.
 */
using UnityEngine;

public class ItemColumnBase : MonoBehaviour
{
	protected int numItems_;
	protected const float ItemWidth = 180.0f;
	protected const float ItemPadding = 20.0f;
	protected const float UnitWidth = ItemWidth + ItemPadding;
	protected GameObject[] items_ = new GameObject[3];

	public int NumItems
	{
		get {return numItems_;}
	}

	public GameObject get(int index)
	{
		return items_[index];
	}

	public void add(GameObject item)
	{
		// The x position is -200 plus the index times 200, which gives -200, 0 and 200 for slots 0
		// to 2. A fourth call to add exceeds the three-slot array and throws.
		Vector3 pos = new Vector3(-UnitWidth + numItems_ * UnitWidth, 0.0f, -0.1f);

		items_[numItems_] = item;
		items_[numItems_].transform.parent = transform;
		items_[numItems_].transform.localPosition = pos;

		numItems_++;
	}

	public void scanChildren()
	{
		GetComponent<UIListItemContainer>().ScanChildren();
	}

	public void set(GameObject item0, GameObject item1, GameObject item2)
	{
		Vector3 pos = new Vector3(-UnitWidth, 0.0f, -0.1f);

		numItems_ = 0;

		if (item0 != null)
		{
			item0.SetActive(true);

			numItems_++;
			items_[0] = item0;

			items_[0].transform.parent = transform;
			items_[0].transform.localPosition = pos;
		}

		if (item1 != null)
		{
			item1.SetActive(true);

			items_[numItems_] = item1;

			// Null items are skipped and later items move left to fill the gap. If only item1 and
			// item2 are given, they land at x -200 and 0.
			pos.x = -UnitWidth + numItems_ * UnitWidth;
			items_[numItems_].transform.parent = transform;
			items_[numItems_].transform.localPosition = pos;
			numItems_++;
		}

		if (item2 != null)
		{
			item2.SetActive(true);

			items_[numItems_] = item2;

			pos.x = -UnitWidth + numItems_ * UnitWidth;
			items_[numItems_].transform.parent = transform;
			items_[numItems_].transform.localPosition = pos;
			numItems_++;
		}

		GetComponent<UIListItemContainer>().ScanChildren();
	}

    public void set(GameObject item0)
    {
        // Unlike the three-item overload, this one does not reset numItems_ and does not rescan
        // the container.
        Vector3 pos = new Vector3(-UnitWidth, 0.0f, -0.1f);
        if (item0 != null)
        {
            item0.SetActive(true);
            items_[0] = item0;
            items_[0].transform.parent = transform;
            items_[0].transform.localPosition = pos;
        }

        return;
    }
}
