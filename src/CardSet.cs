/*
 * Builds a display-only card for a scrolling list from one object record. Objects in the horse
 * category use depotHorsePrefab, filled through DepotItem.set with horse data looked up from the
 * object type. Other objects use depotItemPrefab, filled through setCardSet. Afterwards, child
 * controls found by their instance names are hidden or rescaled. The second overload also parents
 * the card and hides its active icon.
 */
using System;
using UnityEngine;

public class CardSet : Scene_Item {
	public GameObject depotItemPrefab;
	public GameObject depotHorsePrefab;

	/// <summary>
	/// Hold the card built most recently; each call overwrites them.
	/// </summary>
	private _NetTask.HorseData horse;
	private DepotItem card;

	public GameObject testparent;

	public GameObject setScrollPrefab(_NetTask.ObjectData item)
	{
		ObjectParam.ObjectInfo info;
		_NetTask.OBJECT_TYPE t = (_NetTask.OBJECT_TYPE)item.mObjectType;
		// The result of TryGetObjectInfo is not checked. Only info's category decides which prefab
		// is used.
		GameContext.instance.mObjectParam.TryGetObjectInfo(t, out info);

		GameObject obj = null;
		if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE) {
			horse = ObjectUtil.getHorseDataFromItemID(item.mObjectType);
			obj = UnityEngine.Object.Instantiate(depotHorsePrefab) as GameObject;
			card = obj.GetComponent<DepotItem>();

			

			// Sets the inherited scroll-check delegate to a no-op before the card is filled.
			checkScrollDelegate_ = checkScrollDummy;

			card.set(horse, 0, this);
			// Children are matched by their exact instance names, so a renamed child is left
			// untouched. The rescaled icons copy this object's local scale.
			foreach (Transform trans in obj.transform) {
				if (trans.name == "DepoSellButtonPrefab(Clone)") {
					trans.gameObject.SetActive(false);
				}
				else if (trans.name == "ShopSRARetireIcon(Clone)") {
					trans.transform.localScale = base.gameObject.transform.localScale;
				}
				else if (trans.name == "ShopSRARealIcon(Clone)") {
					trans.transform.localScale = base.gameObject.transform.localScale;
				}
			}
		}
		else {
			obj = UnityEngine.Object.Instantiate(depotItemPrefab) as GameObject;
			card = obj.GetComponent<DepotItem>();

			checkScrollDelegate_ = checkScrollDummy;

			card.setCardSet(item, this);
			foreach (Transform trans in obj.transform) {
				if (trans.name == "DepoSellButtonPrefab(Clone)") {
					trans.gameObject.SetActive(false);
				}
				else if (trans.name == "ShopParamObject(Clone)") {
					trans.gameObject.SetActive(false);
				}
				else if (trans.name == "Num") {
					// The Num label is enlarged three times and moved to a fixed world position.
					trans.transform.localScale = new Vector3(3f, 3f, 1f);
					trans.transform.position = new Vector3(0f, -30f, -5f);	
				}
				else if (trans.name == "DepoUseButtonPrefab(Clone)") {
					trans.gameObject.SetActive(false);
				}
			}
		}
		return obj;
	}

	public GameObject setScrollPrefab(_NetTask.ObjectData item ,Transform parent)
	{
		ObjectParam.ObjectInfo info;
		_NetTask.OBJECT_TYPE t = (_NetTask.OBJECT_TYPE)item.mObjectType;
		GameContext.instance.mObjectParam.TryGetObjectInfo(t, out info);

		GameObject obj = null;
		if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE) {
			horse = ObjectUtil.getHorseDataFromItemID(item.mObjectType);
			obj = UnityEngine.Object.Instantiate(depotHorsePrefab) as GameObject;
			// The card is parented before it is filled, so DepotItem works on an object that
			// already sits under the parent.
			obj.transform.SetParent(parent);
			card = obj.GetComponent<DepotItem>();



			checkScrollDelegate_ = checkScrollDummy;

			card.set(horse, 0, this);
			foreach (Transform trans in obj.transform) {
				if (trans.name == "DepoSellButtonPrefab(Clone)") {
					trans.gameObject.SetActive(false);
				}
				else if (trans.name == "ShopSRARetireIcon(Clone)") {
					trans.transform.localScale = base.gameObject.transform.localScale;
				}
				else if (trans.name == "ShopSRARealIcon(Clone)") {
					trans.transform.localScale = base.gameObject.transform.localScale;
				}
				else if (trans.name == "ShopSRAActiveIcon(Clone)") {
					trans.transform.localScale = base.gameObject.transform.localScale;
					trans.gameObject.SetActive(false);
				}
			}
		}
		else {
			obj = UnityEngine.Object.Instantiate(depotItemPrefab) as GameObject;
			obj.transform.SetParent(parent);
			card = obj.GetComponent<DepotItem>();

			checkScrollDelegate_ = checkScrollDummy;

			card.setCardSet(item, this);
			foreach (Transform trans in obj.transform) {
				if (trans.name == "DepoSellButtonPrefab(Clone)") {
					trans.gameObject.SetActive(false);
				}
				else if (trans.name == "ShopParamObject(Clone)") {
					trans.gameObject.SetActive(false);
				}
				else if (trans.name == "Num") {
					trans.transform.localScale = new Vector3(3f, 3f, 1f);
					trans.transform.position = new Vector3(0f, -30f, -5f);
				}
				else if (trans.name == "DepoUseButtonPrefab(Clone)") {
					trans.gameObject.SetActive(false);
				}
			}
		}
		return obj;
	}
	private void checkScrollDummy()
	{
		return;
	}
}
