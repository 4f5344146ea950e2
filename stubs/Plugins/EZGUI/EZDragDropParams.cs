// Stands in for the EZ GUI plug-in: EZDragDropParams, what a drag-and-drop delegate gets. A delegate may change
// evt (e.g. to Cancelled) to tell the dragged object what became of the drop.
using UnityEngine;

public class EZDragDropParams
{
	public EZDragDropEvent evt;
	public GameObject dragObj;
	public POINTER_INFO ptr;

	public EZDragDropParams(EZDragDropEvent evt, GameObject dragObj, POINTER_INFO ptr)
	{
		this.evt = evt;
		this.dragObj = dragObj;
		this.ptr = ptr;
	}
}
