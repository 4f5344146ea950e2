// Stands in for the EZ GUI plug-in: UIPanel, a panel that a UIPanelManager brings in by its index.
public class UIPanel : UIPanelBase
{
}
