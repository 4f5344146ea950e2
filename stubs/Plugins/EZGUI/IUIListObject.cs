// Stands in for the EZ GUI plug-in: IUIListObject, an item of a UIScrollList, which knows its place in the list.
public interface IUIListObject : IUIObject
{
	int Index { get; set; }
}
