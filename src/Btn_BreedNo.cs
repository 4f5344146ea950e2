/*
 * Forwards a tap on the attached UIButton to the ParentSelectDlg on its parent object, invoking
 * that dialog's OnClickNo handler with the parent GameObject.
 */
using UnityEngine;

public class Btn_BreedNo : MonoBehaviour {
	// Use this for initialization
	void Start () {
		UIButton btn = GetComponent< UIButton >();
		btn.AddInputDelegate(MyInputDelegate);
	}

	void MyInputDelegate (ref POINTER_INFO ptr)
	{
		switch(ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			Tapped();
			break;
		}
	}

	void Tapped()
	{
		GameObject obj = this.transform.parent.gameObject;
		ParentSelectDlg parentSelectDlg = obj.GetComponent< ParentSelectDlg >();

		parentSelectDlg.OnClickNo(obj);
	}
}
