// Stands in for UnityHTTP: HTTP.Response, the status, headers and body of a Request's answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace HTTP
{
	public class Response
	{
		readonly MemoryStream mBody = new MemoryStream();
		readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		long mTaken;

		public int status { get; private set; }

		/// <summary>
		/// The whole body read so far.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				lock (mBody)
				{
					return mBody.ToArray();
				}
			}
		}

		public string Text
		{
			get { return Encoding.UTF8.GetString(Bytes); }
		}

		/// <summary>
		/// The header's value, or an empty string when the answer has none.
		/// </summary>
		public string GetHeader(string name)
		{
			lock (mHeaders)
			{
				string value;
				return mHeaders.TryGetValue(name, out value) ? value : string.Empty;
			}
		}

		/// <summary>
		/// Writes the body bytes come in since the last call to the stream.
		/// </summary>
		public void takeBytes(MemoryStream output)
		{
			lock (mBody)
			{
				byte[] all = mBody.GetBuffer();
				output.Write(all, (int)mTaken, (int)(mBody.Length - mTaken));
				mTaken = mBody.Length;
			}
		}

		internal void SetHead(int statusCode, HttpResponseMessage reply)
		{
			status = statusCode;
			lock (mHeaders)
			{
				foreach (var h in reply.Headers)
				{
					mHeaders[h.Key] = string.Join(", ", h.Value);
				}
				foreach (var h in reply.Content.Headers)
				{
					mHeaders[h.Key] = string.Join(", ", h.Value);
				}
			}
		}

		internal void Append(byte[] buffer, int count)
		{
			lock (mBody)
			{
				mBody.Write(buffer, 0, count);
			}
		}
	}
}
