/*
 * setupSP places at most one ItemSP, in slot 0, and only when menuSet is not null. With a null
 * menuSet it returns null and numItems_ stays 0. The list container is rescanned in both cases so
 * it registers whatever children the column now has.
 */
using UnityEngine;

public class ItemColumn : ItemColumnBase
{
	public ItemSP setupSP(_NetTask.ShoppingMenu[] menuSet, GameObject itemPrefab, int shopLevelBreedingItem, int shopLevelFeed, int shopLevelLand, bool isInTutorial, CategoryIconHolder iconHolder, Item.OnBuyDelegate onBuyDelegate, ItemSP.OnBuySetDelegate onBuySetDelegate, Item.OnShowInfoDelegate onShowInfoDelegate, ItemSP.OnShowInfoSetDelegate onShowInfoSetDelegate, GameObject trainDoublesIconPrefab, _NetTask.ObjectData omake)
	{
		ItemSP sp = null;

		numItems_ = 0;

		if (menuSet != null)
		{
			numItems_++;

			items_[0] = Instantiate(itemPrefab);
			sp = (ItemSP)items_[0].GetComponent<ItemSP>();
			sp.setup(menuSet, shopLevelBreedingItem, shopLevelFeed, shopLevelLand, isInTutorial, iconHolder, onBuyDelegate, onBuySetDelegate, onShowInfoDelegate, onShowInfoSetDelegate, trainDoublesIconPrefab, omake);

            //　テキストを手前に持ってくる
            Vector3 pos = new Vector3(0.0f, 0.0f, -0.2f);

            // Placing it at z -0.2 puts it nearer than items that add and set place at z -0.1.
            items_[0].transform.parent = transform;
            items_[0].transform.localPosition = pos;
		}

		GetComponent<UIListItemContainer>().ScanChildren();

		return sp;
	}
}
