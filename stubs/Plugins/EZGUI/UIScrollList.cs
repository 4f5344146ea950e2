// Stands in for the EZ GUI plug-in: UIScrollList, a list of items laid out one after another (down, or across
// when Horizontal) under the list's object and scrolled through its viewable area. Each item takes the length of
// its widest (or tallest) sprite plus itemSpacing. ScrollPosition runs from 0 (first item at the start) to 1 (the
// end of the content at the end of the area). Scrolling to an item snaps it: it becomes SnappedItem and the
// item-snapped delegates are told. Scrolling moves at once; a finger drags the items, and snaps one where it lifts.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour, IUIObject
{
	public enum ScrollOrientation
	{
		Horizontal,
		Vertical,
	}

	public delegate void ItemSnappedDelegate(IUIListObject item);

	public ScrollOrientation orientation = ScrollOrientation.Vertical;
	public Vector2 viewableArea;
	public float itemSpacing;
	public bool touchScroll = true;
	public bool activateWhenAdding = true;
	public UISlider slider;
	public GameObject[] sceneItems = new GameObject[0];

	readonly List<IUIListObject> mItems = new List<IUIListObject>();
	float mScrollPos;
	IUIListObject mSnappedItem;
	IUIListObject mSelectedItem;
	bool mControlIsEnabled = true;
	bool mSnapping;
	object mData;
	ItemSnappedDelegate itemSnappedDelegate;
	EZValueChangedDelegate changeDelegate;

	public int Count {
		get { return mItems.Count; }
	}

	public object Data {
		get { return mData; }
		set { mData = value; }
	}

	public bool controlIsEnabled {
		get { return mControlIsEnabled; }
		set { mControlIsEnabled = value; }
	}

	public IUIListObject SnappedItem {
		get { return mSnappedItem; }
	}

	public IUIListObject SelectedItem {
		get { return mSelectedItem; }
	}

	// The length of all the items one after another.
	public float ContentExtents {
		get {
			float length = 0f;
			foreach (IUIListObject item in mItems) {
				length += ItemLength(item);
			}
			return length;
		}
	}

	public float ScrollPosition {
		get { return mScrollPos; }
		set {
			mScrollPos = Mathf.Clamp01(value);
			RepositionItems();
		}
	}

	// The viewable area in world space.
	public Rect3D ClientClippingRect {
		get {
			float w = viewableArea.x * 0.5f;
			float h = viewableArea.y * 0.5f;
			return Rect3D.MultFast(new Rect3D(new Vector3(-w, h), new Vector3(w, h), new Vector3(-w, -h)), transform.localToWorldMatrix);
		}
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate += del;
	}

	public void RemoveValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate -= del;
	}

	public void AddItemSnappedDelegate(ItemSnappedDelegate del)
	{
		itemSnappedDelegate += del;
	}

	public void RemoveItemSnappedDelegate(ItemSnappedDelegate del)
	{
		itemSnappedDelegate -= del;
	}

	public void OnEnable()
	{
		RepositionItems();
	}

	// Adds an object as the last item; an object with no list item component gets a UIListItemContainer (a
	// placeholder, standing for a scene's list item, gives its blank one).
	public void AddItem(GameObject itemGO)
	{
		IUIListObject item = itemGO.GetComponent(typeof(IUIListObject)) as IUIListObject;
		if (item == null) {
			item = itemGO.GetComponent<UIListItemContainer>() ?? itemGO.AddComponent<UIListItemContainer>();
		}
		AddItem(item);
	}

	public void AddItem(IUIListObject item)
	{
		InsertItem(item, mItems.Count);
	}

	public void InsertItem(IUIListObject item, int position)
	{
		InsertItem(item, position, false);
	}

	// doEasing (moving the other items over frames) is not done: they move at once. With activateWhenAdding
	// the item's object is made active.
	public void InsertItem(IUIListObject item, int position, bool doEasing)
	{
		item.transform.parent = transform;
		if (activateWhenAdding) {
			item.gameObject.SetActive(true);
		}
		mItems.Insert(Mathf.Clamp(position, 0, mItems.Count), item);
		RepositionItems();
	}

	public IUIListObject GetItem(int index)
	{
		return index >= 0 && index < mItems.Count ? mItems[index] : null;
	}

	public void RemoveItem(int index, bool destroy)
	{
		RemoveItem(index, destroy, false);
	}

	public void RemoveItem(int index, bool destroy, bool doEasing)
	{
		if (index < 0 || index >= mItems.Count) {
			return;
		}
		IUIListObject item = mItems[index];
		mItems.RemoveAt(index);
		if (item == mSnappedItem) {
			mSnappedItem = null;
		}
		if (item == mSelectedItem) {
			mSelectedItem = null;
		}
		if (destroy) {
			Destroy(item.gameObject);
		}
		RepositionItems();
	}

	public void RemoveItem(IUIListObject item, bool destroy)
	{
		RemoveItem(mItems.IndexOf(item), destroy, false);
	}

	public void ClearList(bool destroy)
	{
		while (mItems.Count > 0) {
			RemoveItem(mItems.Count - 1, destroy, false);
		}
		mScrollPos = 0f;
	}

	public void SetSelectedItem(int index)
	{
		mSelectedItem = GetItem(index);
	}

	public void ScrollListTo(float pos)
	{
		ScrollPosition = pos;
	}

	// Scrolls the item to the start of the viewable area (as far as the list scrolls) and snaps it.
	public void ScrollToItem(int index, float scrollTime)
	{
		IUIListObject item = GetItem(index);
		if (item != null) {
			ScrollToItem(item, scrollTime);
		}
	}

	public void ScrollToItem(IUIListObject item, float scrollTime)
	{
		int index = mItems.IndexOf(item);
		if (index < 0) {
			return;
		}
		float start = 0f;
		for (int i = 0; i < index; i++) {
			start += ItemLength(mItems[i]);
		}
		float range = ContentExtents - ViewLength;
		ScrollPosition = range > 0f ? start / range : 0f;
		mSnappedItem = item;
		if (itemSnappedDelegate != null && !mSnapping) {
			mSnapping = true;
			try {
				itemSnappedDelegate(item);
			} finally {
				mSnapping = false;
			}
		}
	}

	// A finger dragged over an item by a distance (in the world): the items move with it as far as the list
	// scrolls (touchScroll); where it lifts, the list snaps to the item whose start is nearest the area's start.
	internal void Dragged(Vector3 moved, bool lifted)
	{
		float range = ContentExtents - ViewLength;
		if (touchScroll && range > 0f) {
			ScrollPosition += (orientation == ScrollOrientation.Horizontal ? -moved.x : moved.y) / range;
		}
		if (!lifted || mItems.Count == 0) {
			return;
		}
		float at = mScrollPos * Mathf.Max(0f, range), start = 0f, nearest = float.MaxValue;
		IUIListObject snapped = null;
		foreach (IUIListObject item in mItems) {
			if (Mathf.Abs(start - at) < nearest) {
				nearest = Mathf.Abs(start - at);
				snapped = item;
			}
			start += ItemLength(item);
		}
		ScrollToItem(snapped, 0f);
	}

	// Lays the items out one after another from the start of the viewable area, moved by the scroll position, on
	// the list's middle line, and numbers them.
	public void RepositionItems()
	{
		float range = Mathf.Max(0f, ContentExtents - ViewLength);
		float at = -mScrollPos * range;
		for (int i = 0; i < mItems.Count; i++) {
			IUIListObject item = mItems[i];
			item.Index = i;
			float length = ItemLength(item);
			Vector3 pos = item.transform.localPosition;
			if (orientation == ScrollOrientation.Horizontal) {
				pos.x = -viewableArea.x * 0.5f + at + length * 0.5f;
				pos.y = 0f;
			} else {
				pos.x = 0f;
				pos.y = viewableArea.y * 0.5f - at - length * 0.5f;
			}
			item.transform.localPosition = pos;
			at += length;
		}
	}

	float ViewLength {
		get { return orientation == ScrollOrientation.Horizontal ? viewableArea.x : viewableArea.y; }
	}

	float ItemLength(IUIListObject item)
	{
		float length = 0f;
		foreach (SpriteRoot s in item.gameObject.GetComponentsInChildren<SpriteRoot>(true)) {
			length = Mathf.Max(length, orientation == ScrollOrientation.Horizontal ? s.width : s.height);
		}
		return length + itemSpacing;
	}
}
