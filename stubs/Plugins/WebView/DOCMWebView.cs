// Stands in for the game's own Android web view, the Java class com.dorbetor.docm.DOCMWebView that the scripts reach
// through AndroidJavaObject (which gives its calls to this class). There is no browser here: a page opened can't be
// shown, so it is closed as a user closes it: the next frame its object hears onClose, as the Java side would send it.
using UnityEngine;

namespace com.dorbetor.docm
{
	public class DOCMWebView
	{
		public void open(string name, string url)
		{
			new GameObject("DOCMWebView").AddComponent<Closing>().receiver_ = name;
		}

		class Closing : MonoBehaviour
		{
			public string receiver_;

			void Update()
			{
				GameObject receiver = GameObject.Find(receiver_);
				if (receiver != null) {
					receiver.SendMessage("onClose", string.Empty);
				}
				Destroy(gameObject);
			}
		}
	}
}
