/*
 * Tags a panel button with one of four action IDs; it has no behaviour of its own.
 */
using UnityEngine;

public class UnitPanelButtonScript : MonoBehaviour {

	public BUTTON_ID mButtonID;

	public enum BUTTON_ID {
		_OK,
		_CANCEL,
		_LEFT,
		_RIGHT,
	};


	void Awake() {
	}

	void Start () {
	}
	void Update () {
	}
}
