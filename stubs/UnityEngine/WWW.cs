// Stands in for the Unity engine: UnityEngine.WWW, a download: http(s) over HttpClient, file:// from the file.
// A coroutine that yields it resumes when isDone. Images are not decoded (nothing is drawn): texture is a
// blank texture, LoadImageIntoTexture leaves the texture as it is; assetBundle is a blank AssetBundle.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient sClient = new HttpClient();

		readonly Task mTask;
		byte[] mBytes = new byte[0];
		string mError;
		AssetBundle mBundle;

		public WWW(string url) : this(url, false)
		{
		}

		// An asset bundle file (an OBB) that is not on this machine loads as a blank bundle, not an error.
		WWW(string url, bool bundle)
		{
			mTask = Fetch(url, bundle);
		}

		async Task Fetch(string url, bool bundle)
		{
			try {
				if (url.StartsWith("file://")) {
					string path = new Uri(url).LocalPath;
					if (bundle && !File.Exists(path)) {
						return;
					}
					mBytes = await File.ReadAllBytesAsync(path);
				} else {
					using (HttpResponseMessage reply = await sClient.GetAsync(url)) {
						mBytes = await reply.Content.ReadAsByteArrayAsync();
						if (!reply.IsSuccessStatusCode) {
							mError = (int)reply.StatusCode + " " + reply.ReasonPhrase;
						}
					}
				}
			} catch (Exception e) {
				mError = e.Message;
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, true);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			return new WWW(url, true);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			return System.Web.HttpUtility.UrlEncode(s, e);
		}

		public override bool keepWaiting {
			get { return !isDone; }
		}

		public bool isDone {
			get { return mTask.IsCompleted; }
		}

		public float progress {
			get { return isDone ? 1f : 0f; }
		}

		public string error {
			get { return isDone ? mError : null; }
		}

		public string text {
			get { return isDone ? Encoding.UTF8.GetString(mBytes) : ""; }
		}

		public Texture2D texture {
			get { return new Texture2D(); }
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
		}

		public AssetBundle assetBundle {
			get {
				if (mBundle == null && isDone && mError == null) {
					mBundle = new AssetBundle();
				}
				return mBundle;
			}
		}

		public void Dispose()
		{
		}
	}
}
