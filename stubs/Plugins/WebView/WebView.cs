// Stands in for the in-game web view plug-in: WebView. There is no browser here: opening a page logs its
// URL, and the view counts as failed and closed at once (onError, then onClose, when given), and no view object is made.
using UnityEngine;

public class WebView
{
	public delegate void OnCloseDelegate();

	public static GameObject openWebView(string url, bool showIndicator = false, bool isPortraitFix = false, OnCloseDelegate onClose = null, OnCloseDelegate onError = null)
	{
		Debug.Log("[WebView] open " + url + ": not done (no web view)");
		if (onError != null)
		{
			onError();
		}
		if (onClose != null)
		{
			onClose();
		}
		return null;
	}
}
