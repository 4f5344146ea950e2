/**
 * @file  ShopGetMulti.cs
 */
using UnityEngine;
using _NetTask;

/// <summary>
/// Shows several purchased rewards, items first and then item horses, adding one animated entry at
/// a time through ItemGetMultiBase.
/// </summary>
public class ShopGetMulti : ItemGetMultiBase
{
	// --------------------------------------------------
	// private variable

	private ObjectData[] items_;
    private ItemHorseData[] itemHorses_;
	private int itemCount_ = 0;
    private int horseCount_ = 0;

	// --------------------------------------------------
	// public methods

	protected override void Awake()
	{
		base.Awake();

		// This object itself serves as the category icon object.
		categoryIconObject_ = gameObject;
	}

	/// <summary>
	/// The arrays are kept by reference for createAnimObject to walk, and total is passed to the
	/// base init.
	/// </summary>
	public void set(ObjectData[] items, ItemHorseData[] itemHorses, int total, OnClickButton onClick)
	{
		items_ = items;
        itemHorses_ = itemHorses;

		title_.Text = "以下のアイテムを入手しました";

		init(total, onClick);
	}

	// --------------------------------------------------
	// private methods

	private void createItem(ObjectData objData)
	{
		GameObject prefab = GameObject.Instantiate(shopGatchaItemPrefab_) as GameObject;
		prefab.GetComponent<ShopGatchaItem>().set(objData, this);

		prefab.transform.parent = transform;
		prefab.transform.localPosition = position_;
		// Each entry starts at zero scale at position_, and pushAnim then plays it with 0.9 for
		// items or 1.0 for horses; state_ becomes Proc.
		prefab.transform.localScale = ItemGetMultiBase.ZeroScale;
		pushAnim(prefab, 0.9f);

		updatePosition();
		state_ = State.Proc;
	}

    private void createHorse(HorseData horseData)
    {
        GameObject prefab = GameObject.Instantiate(shopGatchaSRAPrefab_) as GameObject;
        prefab.GetComponent<ShopGatchaItem>().set(horseData, this);

        prefab.transform.parent = transform;
        prefab.transform.localPosition = position_;
        prefab.transform.localScale = ItemGetMultiBase.ZeroScale;
        pushAnim(prefab, 1.0f);

        updatePosition();
        state_ = State.Proc;
    }

	/// <summary>
	/// Returns false while four or more animations are pending. Otherwise it creates at most one
	/// entry per call, resuming from itemCount_ and then horseCount_, and skips NONE items, zero
	/// horse IDs and horses missing from the item-horse table.
	/// </summary>
	protected override bool createAnimObject()
	{
		if (numAnimObjects_ >= 4)
			return(false);

		for (;itemCount_ < items_.Length; itemCount_++)
		{
			if (items_[itemCount_].mObjectType == (int) OBJECT_TYPE.NONE)
			{
				continue;
			}

			createItem (items_[itemCount_]);
			// The return skips the loop's own increment, so the counter is advanced here to resume
			// at the next entry on the following call.
			itemCount_++;
			return(true);
		}

        ItemHorseDataParam ihdp = GameContext.instance.mItemHorseDataParam;
        for (;horseCount_ < itemHorses_.Length; horseCount_++)
        {
            if (itemHorses_[horseCount_].mItemHorseID == 0u)
            {
                continue;
            }

            HorseData horseData;
            if(!ihdp.TryGetItemHorseData (itemHorses_[horseCount_].mItemHorseID, out horseData))
            {
                continue;
            }

            createHorse (horseData);
            horseCount_++;
            return (true);
        }

		// Once both arrays are used up, a null entry is pushed and true is returned.
		pushAnim(null, 1.0f);
		return(true);
	}
}
