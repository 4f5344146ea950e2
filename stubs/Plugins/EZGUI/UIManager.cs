// Stands in for the EZ GUI plug-in: UIManager, the UI's one manager: its cameras and the input lock. LockInput
// blocks the UI's input until the next UnlockInput, however many locks came before it (a scene locks at its start
// and its first task's indicator lets go; blockInput tells whether it is blocked; a control's Tap does nothing then). It is made when first asked for and lives through scene changes.
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public enum CameraID
	{
		Event = 1,
	}

	public EZCameraSettings[] uiCameras = { new EZCameraSettings(), new EZCameraSettings() };

	static UIManager sInstance;

	bool mLocked;

	public static UIManager instance {
		get {
			if (sInstance == null) {
				GameObject go = new GameObject("UIManager");
				DontDestroyOnLoad(go);
				sInstance = go.AddComponent<UIManager>();
			}
			return sInstance;
		}
	}

	public static bool Exists()
	{
		return sInstance != null;
	}

	public bool blockInput {
		get { return mLocked; }
	}

	void Awake()
	{
		if (sInstance == null) {
			sInstance = this;
		}
		OnLevelWasLoaded(0);
	}

	void OnDestroy()
	{
		if (sInstance == this) {
			sInstance = null;
		}
	}

	// A touch goes, as EZ GUI's input does, through the UI cameras in turn (each reaching its mask's layers) to the
	// control whose collider the ray through the touch strikes first: PRESS when the finger comes down, TAP when it
	// lifts on the same control. Nothing while the input is locked.
	AutoSpriteControlBase mPressed;

	void Update()
	{
		if (Input.touchCount == 0 || mLocked) {
			return;
		}
		Touch touch = Input.GetTouch(0);
		Ray ray;
		AutoSpriteControlBase control = Struck(touch.position, out ray);
		if (touch.phase == TouchPhase.Began) {
			mPressed = control;
			if (control != null) {
				control.Pointer(POINTER_INFO.INPUT_EVENT.PRESS, ray);
			}
		} else if (touch.phase == TouchPhase.Ended) {
			if (control != null && control == mPressed) {
				control.Pointer(POINTER_INFO.INPUT_EVENT.TAP, ray);
			}
			mPressed = null;
		}
	}

	AutoSpriteControlBase Struck(Vector2 position, out Ray ray)
	{
		ray = new Ray();
		foreach (EZCameraSettings settings in uiCameras) {
			RaycastHit hit;
			if (settings == null || settings.camera == null || !settings.camera.gameObject.activeInHierarchy) {
				continue;
			}
			ray = settings.camera.ScreenPointToRay(position);
			if (Physics.Raycast(ray, out hit, settings.camera.farClipPlane, settings.mask)) {
				AutoSpriteControlBase control = hit.collider.GetComponent<AutoSpriteControlBase>();
				return control != null && control.controlIsEnabled ? control : null;
			}
		}
		return null;
	}

	public void LockInput()
	{
		mLocked = true;
	}

	public void UnlockInput()
	{
		mLocked = false;
	}

	public void ReplaceCamera(int index, Camera cam)
	{
		if (index >= uiCameras.Length) {
			System.Array.Resize(ref uiCameras, index + 1);
		}
		if (uiCameras[index] == null) {
			uiCameras[index] = new EZCameraSettings();
		}
		uiCameras[index].camera = cam;
	}

	// After a scene loads, a camera slot left empty (or whose camera went with the last scene) takes the main camera.
	public void OnLevelWasLoaded(int level)
	{
		for (int i = 0; i < uiCameras.Length; i++) {
			if (uiCameras[i] == null) {
				uiCameras[i] = new EZCameraSettings();
			}
			if (uiCameras[i].camera == null) {
				uiCameras[i].camera = Camera.main;
			}
		}
	}
}
