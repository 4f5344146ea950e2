// Stands in for the EZ GUI plug-in: AutoSpriteControlBase, the base of its controls (buttons, toggles, bars,
// text fields): a sprite that keeps its label, data and delegates and takes pointer events.
// Tap() is what a touch pressed and released on the control does: the input delegates get PRESS and then TAP
// (and may swallow either by setting evt to NO_CHANGE), then the control acts on the tap (OnTap): a button calls
// its value-changed delegates and scriptWithMethodToInvoke's methodToInvoke.
using System.Reflection;
using UnityEngine;

public abstract class AutoSpriteControlBase : AutoSpriteBase, IUIObject, IEZDragDrop
{
	public SpriteText spriteText;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public object data;

	protected bool m_controlIsEnabled = true;
	protected EZValueChangedDelegate changeDelegate;
	protected EZInputDelegate inputDelegate;
	protected EZDragDropDelegate dragDropDelegate;
	string mText = "";
	bool mDropHandled;

	public object Data {
		get { return data; }
		set { data = value; }
	}

	public virtual bool controlIsEnabled {
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	// The label: its SpriteText's text, or kept here when the control has none.
	public virtual string Text {
		get { return spriteText != null ? spriteText.Text : mText; }
		set {
			mText = value;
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

	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	public void RemoveInputDelegate(EZInputDelegate del)
	{
		inputDelegate -= del;
	}

	public void SetDragDropDelegate(EZDragDropDelegate del)
	{
		dragDropDelegate = del;
	}

	// Whether a touch reaches the control now.
	protected virtual bool TakesInput {
		get { return m_controlIsEnabled && gameObject.activeInHierarchy && !(UIManager.Exists() && UIManager.instance.blockInput); }
	}

	// Presses and releases the control as a touch would; false when it takes no touch now (inactive, disabled,
	// or the UI's input locked).
	public bool Tap()
	{
		if (!TakesInput) {
			return false;
		}
		Ray ray = new Ray(transform.position - Vector3.forward, Vector3.forward);
		Pointer(POINTER_INFO.INPUT_EVENT.PRESS, ray);
		Pointer(POINTER_INFO.INPUT_EVENT.TAP, ray);
		return true;
	}

	// A pointer's event on the control, along the pointer's ray (the UI manager's touches come here too).
	internal void Pointer(POINTER_INFO.INPUT_EVENT evt, Ray ray)
	{
		Pointer(evt, ray, ray, Vector3.zero);
	}

	// The same, with the pointer's ray at the last event and how far (on the screen) it moved since then.
	internal void Pointer(POINTER_INFO.INPUT_EVENT evt, Ray ray, Ray prevRay, Vector3 inputDelta)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.ray = ray;
		ptr.prevRay = prevRay;
		ptr.inputDelta = inputDelta;
		ptr.evt = evt;
		OnInput(ref ptr);
	}

	// A drag of the control that ends along the ray: one with a drag-and-drop delegate is dropped there (Dropped; a
	// drop that the delegate cancels, or handles, leaves it to the delegate). False when it is no drag-and-drop object.
	internal bool Dragged(Ray ray)
	{
		if (dragDropDelegate == null) {
			return false;
		}
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.ray = ray;
		ptr.prevRay = ray;
		ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
		dragDropDelegate(new EZDragDropParams(EZDragDropEvent.Dropped, gameObject, ptr));
		return true;
	}

	// A finger dragged over the control from one ray to the next (lifted at the last): a control of a list's item
	// that is no drag-and-drop object scrolls its list with the finger, and the list snaps where it lifts.
	internal void DragList(Ray from, Ray to, bool lifted)
	{
		Transform item = transform.parent;
		if (dragDropDelegate != null || item == null || item.parent == null || item.gameObject.GetComponents<UIListItemContainer>().Length == 0) {
			return;
		}
		foreach (UIScrollList list in item.parent.gameObject.GetComponents<UIScrollList>()) {
			list.Dragged(to.origin - from.origin, lifted);
		}
	}

	protected void OnInput(ref POINTER_INFO ptr)
	{
		if (inputDelegate != null) {
			inputDelegate(ref ptr);
		}
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			OnPress();
		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			OnTap();
		}
	}

	protected virtual void OnPress()
	{
	}

	protected virtual void OnTap()
	{
		ValueChanged();
	}

	// Tells the value-changed delegates, then calls the method named in methodToInvoke on scriptWithMethodToInvoke.
	protected void ValueChanged()
	{
		if (changeDelegate != null) {
			changeDelegate(this);
		}
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke)) {
			for (System.Type t = scriptWithMethodToInvoke.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
				if (m != null) {
					m.Invoke(scriptWithMethodToInvoke, null);
					break;
				}
			}
		}
	}

	protected static void PlaySound(AudioSource sound)
	{
		if (sound != null) {
			sound.Play();
		}
	}

	public override void Copy(SpriteRoot s)
	{
		base.Copy(s);
		AutoSpriteControlBase c = s as AutoSpriteControlBase;
		if (c != null) {
			scriptWithMethodToInvoke = c.scriptWithMethodToInvoke;
			methodToInvoke = c.methodToInvoke;
			data = c.data;
			controlIsEnabled = c.controlIsEnabled;
		}
	}
}
