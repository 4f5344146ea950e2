/*
 * Attaches a click sound and a handler to a button that opens a web view. The web view URL comes
 * from GameContext.createClickHelpExample with "SpecialGift".
 */
using UnityEngine;

public class SpecialGiftButton : MonoBehaviour
{
	public UIButton buttonSpecialGift_;

	private void Start()
	{
		AudioDB instance = GameContext.instance.mAudioDB;
		AudioSource sound = instance.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonSpecialGift_.soundOnClick = sound;
		buttonSpecialGift_.SetValueChangedDelegate(onClickButtonSpecialGift);
	}

	private void onClickButtonSpecialGift(IUIObject obj)
	{
		string specialGiftURL = GameContext.createClickHelpExample(0, "SpecialGift");
		WebView.openWebView(specialGiftURL, false, false, null, null);
	}

	private void Update()
	{
	}
}
