// Stands in for the Unity engine: UnityEngine.Networking.UnityWebRequest, an HTTP request over HttpClient.
// Send starts it and gives an AsyncOperation that is done when the reply (or the failure) is in.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient sClient = new HttpClient();

		readonly string mUrl;
		readonly DownloadHandler mDownload = new DownloadHandler();
		long mCode;
		string mError;

		UnityWebRequest(string url)
		{
			mUrl = url;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri);
		}

		public AsyncOperation Send()
		{
			WebOperation op = new WebOperation();
			op.mTask = Run();
			return op;
		}

		async Task Run()
		{
			try {
				using (HttpResponseMessage reply = await sClient.GetAsync(mUrl)) {
					mCode = (long)reply.StatusCode;
					mDownload.mData = await reply.Content.ReadAsByteArrayAsync();
				}
			} catch (Exception e) {
				mError = e.Message;
			}
		}

		sealed class WebOperation : AsyncOperation
		{
			internal Task mTask;

			internal override bool Finished {
				get { return mTask.IsCompleted; }
			}
		}

		// A failure to reach the server or read the reply; an HTTP error code is not one.
		public bool isError {
			get { return mError != null; }
		}

		public string error {
			get { return mError; }
		}

		public long responseCode {
			get { return mCode; }
		}

		public DownloadHandler downloadHandler {
			get { return mDownload; }
		}

		// Unity releases the request's native buffers here; the reply is held in managed memory.
		public void Dispose()
		{
		}
	}
}
