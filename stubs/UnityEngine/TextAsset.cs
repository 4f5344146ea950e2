// Stands in for the Unity engine: UnityEngine.TextAsset, a text or binary file among the assets.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] mBytes = new byte[0];

		internal TextAsset()
		{
		}

		internal TextAsset(byte[] bytes)
		{
			mBytes = bytes;
		}

		public string text {
			get { return Encoding.UTF8.GetString(mBytes); }
		}

		public byte[] bytes {
			get { return mBytes; }
		}
	}
}
