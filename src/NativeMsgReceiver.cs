using UnityEngine;

/// <summary>
/// ネイティブのシステムダイアログの返答を受け取るオブジェクト。
/// Binding がダイアログを出すときに作り、ネイティブ側がボタンの番号 ("0" が 1 つ目) を
/// OnClick へ SendMessage する。返答を OnClickDelegate へ渡したら自分を消す
/// </summary>
public class NativeMsgReceiver : MonoBehaviour
{
	public const string TARGET_OBJECT_NAME = "NativeMsgReceiver";

	public delegate void OnClickDelegate(string msg);

	private OnClickDelegate onClickDelegate_;

	public void set(OnClickDelegate onClickDelegate)
	{
		onClickDelegate_ = onClickDelegate;
	}

	public void OnClick(string msg)
	{
		if (onClickDelegate_ != null) {
			onClickDelegate_(msg);
		}
		Destroy(gameObject);
	}
}
