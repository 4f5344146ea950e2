// Stands in for the EZ GUI plug-in: UIPanelManager, which shows one of its panels (the UIPanels below it) at a
// time: bringing one in dismisses the one shown before.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	UIPanel mCurrentPanel;

	public UIPanel CurrentPanel {
		get { return mCurrentPanel; }
	}

	public void BringIn(int panelIndex)
	{
		foreach (UIPanel panel in GetComponentsInChildren<UIPanel>(true)) {
			if (panel.index == panelIndex) {
				BringIn(panel);
				return;
			}
		}
	}

	public void BringIn(UIPanel panel)
	{
		if (panel == mCurrentPanel) {
			return;
		}
		if (mCurrentPanel != null) {
			mCurrentPanel.Dismiss();
		}
		mCurrentPanel = panel;
		panel.BringIn();
	}
}
