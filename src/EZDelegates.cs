/// <summary>
/// Delegate signatures for EZ GUI asset loading and path lookup, drag-and-drop, pointer input,
/// keyboard commits and value changes, plus the stages of a drag-drop event.
/// </summary>
public delegate UnityEngine.Object AssetLoaderDelegate(string path, System.Type type);

public delegate string GUIDFromPathDelegate(string guid);

public delegate string GetAssetPathDelegate(UnityEngine.Object asset);

public delegate void EZDragDropDelegate(EZDragDropParams parms);

/// <summary>
/// The pointer info is passed by ref, so a handler's changes to it are visible to the caller.
/// </summary>
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public delegate void EZValueChangedDelegate(IUIObject obj);

/// <summary>
/// Stages run from Begin through Update and enter or exit to either Dropped or Cancelled and
/// CancelDone.
/// </summary>
public enum EZDragDropEvent {
	Begin = 0,
	Update = 1,
	DragEnter = 2,
	DragExit = 3,
	Cancelled = 4,
	CancelDone = 5,
	Dropped = 6,
}
