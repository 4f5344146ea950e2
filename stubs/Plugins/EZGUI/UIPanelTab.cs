// Stands in for the EZ GUI plug-in: UIPanelTab, a radio button that brings in its panel when turned on.
public class UIPanelTab : UIRadioBtn
{
	public UIPanelManager panelManager;
	public UIPanel panel;

	public override bool Value {
		get { return base.Value; }
		set {
			base.Value = value;
			if (value && panel != null) {
				UIPanelManager manager = panelManager;
				if (manager == null && panel.transform.parent != null) {
					manager = panel.transform.parent.GetComponent<UIPanelManager>();
				}
				if (manager != null) {
					manager.BringIn(panel);
				} else {
					panel.BringIn();
				}
			}
		}
	}
}
