/*
 * EZ GUI contracts for doubly linked list items, a script-and-method picker, radio buttons, and
 * containers that add and remove child and subject objects while also being UI objects and
 * drag-drop targets.
 */
using UnityEngine;

public interface IEZLinkedListItem<T> {
	T prev { get; set; }
	T next { get; set; }
}

public interface IGUIScriptSelector {
	/// <summary>
	/// The method name is passed by ref so the picker can return the chosen method along with the
	/// script.
	/// </summary>
	MonoBehaviour DrawScriptSelection(MonoBehaviour script, ref string method);
}

public interface IRadioButton {
	bool Value { get; set; }
	string name { get; set; }
}

public interface IUIContainer : IUIObject, IEZDragDrop {
	void AddChild(GameObject go);
	void RemoveChild(GameObject go);
	void AddSubject(GameObject go);
	void RemoveSubject(GameObject go);
}
