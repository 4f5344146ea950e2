// Stands in for the EZ GUI plug-in: EZTransitionList, the transitions of a control or panel, one for each change.
public class EZTransitionList
{
	public EZTransition[] list;

	public EZTransitionList(EZTransition[] list)
	{
		this.list = list;
	}
}
