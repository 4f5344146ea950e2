// Stands in for the EZ GUI plug-in: UIListItemContainer, an item of a UIScrollList made of other objects (its
// children: sprites, texts, buttons), which it keeps.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores a list item's index, data, text (read through spriteText, empty when there is none) and
/// child and subject lists that skip null and duplicates; Unclip unclips every sprite under its
/// children, inactive ones included.
/// </summary>
public class UIListItemContainer : MonoBehaviour, IUIListObject, IUIContainer
{
	public SpriteText spriteText;

	int mIndex = -1;
	object mData;
	readonly List<GameObject> mChildren = new List<GameObject>();
	readonly List<GameObject> mSubjects = new List<GameObject>();
	EZValueChangedDelegate changeDelegate;
	EZDragDropDelegate dragDropDelegate;
	bool mDropHandled;

	public int Index {
		get { return mIndex; }
		set { mIndex = value; }
	}

	public object Data {
		get { return mData; }
		set { mData = value; }
	}

	public string Text {
		get { return spriteText != null ? spriteText.Text : ""; }
		set {
			if (spriteText != null) {
				spriteText.Text = value;
			}
		}
	}

	public bool DropHandled {
		get { return mDropHandled; }
		set { mDropHandled = value; }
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

	public void SetDragDropDelegate(EZDragDropDelegate del)
	{
		dragDropDelegate = del;
	}

	// Takes the objects below it as its children again.
	public void ScanChildren()
	{
		mChildren.Clear();
		foreach (Transform child in transform) {
			mChildren.Add(child.gameObject);
		}
	}

	public void AddChild(GameObject go)
	{
		if (go != null && !mChildren.Contains(go)) {
			mChildren.Add(go);
		}
	}

	public void RemoveChild(GameObject go)
	{
		mChildren.Remove(go);
	}

	public void AddSubject(GameObject go)
	{
		if (go != null && !mSubjects.Contains(go)) {
			mSubjects.Add(go);
		}
	}

	public void RemoveSubject(GameObject go)
	{
		mSubjects.Remove(go);
	}

	public void Unclip()
	{
		foreach (GameObject child in mChildren) {
			if (child == null) {
				continue;
			}
			foreach (SpriteRoot s in child.GetComponentsInChildren<SpriteRoot>(true)) {
				s.Unclip();
			}
		}
	}
}
