// Stands in for the EZ GUI plug-in: IUIObject, what every control and list gives its callers (the object
// behind it, its data and its value-changed delegates).
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; set; }
	object Data { get; set; }
	void SetValueChangedDelegate(EZValueChangedDelegate del);
	void AddValueChangedDelegate(EZValueChangedDelegate del);
	void RemoveValueChangedDelegate(EZValueChangedDelegate del);
}
