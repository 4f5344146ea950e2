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
