// Stands in for the Unity engine: UnityEngine.Networking.DownloadHandler, the received body of a UnityWebRequest.
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] mData;

		public byte[] data {
			get { return mData; }
		}

		public string text {
			get { return mData != null ? Encoding.UTF8.GetString(mData) : null; }
		}
	}
}
