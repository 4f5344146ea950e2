// Stands in for the EZ GUI plug-in: IEZDragDrop, an object that can be dragged and dropped.
public interface IEZDragDrop
{
	bool DropHandled { get; set; }
	void SetDragDropDelegate(EZDragDropDelegate del);
}
