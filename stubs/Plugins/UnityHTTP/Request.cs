// Stands in for UnityHTTP: HTTP.Request, an HTTP request sent in the background over HttpClient. Its
// response fills while the body comes in; isDone turns true when it is all read or the request failed
// (exception then holds why).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace HTTP
{
	public class Request
	{
		static HttpClient sClient;
		static readonly object sClientLock = new object();

		readonly string mMethod;
		readonly string mUri;
		readonly byte[] mBytes;
		readonly List<KeyValuePair<string, string>> mHeaders = new List<KeyValuePair<string, string>>();

		public Response response { get; private set; }
		public Exception exception { get; private set; }
		public RequestState state { get; private set; }

		volatile bool mIsDone;

		public Request(string method, string uri)
		{
			mMethod = method;
			mUri = uri;
			response = new Response();
		}

		/// <summary>
		/// useCache is taken and not acted on: nothing is cached.
		/// </summary>
		public Request(string method, string uri, bool useCache)
			: this(method, uri)
		{
		}

		public Request(string method, string uri, byte[] bytes)
			: this(method, uri)
		{
			mBytes = bytes;
		}

		public bool isDone
		{
			get { return mIsDone; }
		}

		public void AddHeader(string name, string value)
		{
			mHeaders.Add(new KeyValuePair<string, string>(name, value));
		}

		public void SetHeader(string name, string value)
		{
			mHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
			AddHeader(name, value);
		}

		/// <summary>
		/// Drops the kept-alive connections; the next request opens new ones.
		/// </summary>
		public static void clearActiveConnections()
		{
			lock (sClientLock)
			{
				if (sClient != null)
				{
					sClient.Dispose();
					sClient = null;
				}
			}
		}

		public void Send()
		{
			state = RequestState.Waiting;
			HttpClient client;
			lock (sClientLock)
			{
				if (sClient == null)
				{
					sClient = new HttpClient();
				}
				client = sClient;
			}
			Task.Run(() => Run(client));
		}

		async Task Run(HttpClient client)
		{
			try
			{
				HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(mMethod), mUri);
				if (mBytes != null)
				{
					message.Content = new ByteArrayContent(mBytes);
				}
				foreach (KeyValuePair<string, string> h in mHeaders)
				{
					if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
					{
						message.Content.Headers.Remove(h.Key);
						message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				using (HttpResponseMessage reply = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead))
				{
					response.SetHead((int)reply.StatusCode, reply);
					state = RequestState.Reading;
					using (Stream body = await reply.Content.ReadAsStreamAsync())
					{
						byte[] buffer = new byte[8192];
						int n;
						while ((n = await body.ReadAsync(buffer, 0, buffer.Length)) > 0)
						{
							response.Append(buffer, n);
						}
					}
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			state = RequestState.Done;
			mIsDone = true;
		}
	}
}
