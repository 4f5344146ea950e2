// Stands in for the Unity engine: UnityEngine.WWWForm, a form to post: multipart/form-data, built for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly string mBoundary = "----UnityForm" + Guid.NewGuid().ToString("N");
		readonly MemoryStream mBody = new MemoryStream();

		public void AddField(string fieldName, string value)
		{
			Part("Content-Disposition: form-data; name=\"" + fieldName + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n", Encoding.UTF8.GetBytes(value));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			Part("Content-Disposition: form-data; name=\"" + fieldName + "\"; filename=\"" + fileName + "\"\r\nContent-Type: " + mimeType + "\r\n\r\n", contents);
		}

		void Part(string head, byte[] contents)
		{
			Write("--" + mBoundary + "\r\n" + head);
			mBody.Write(contents, 0, contents.Length);
			Write("\r\n");
		}

		void Write(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			mBody.Write(b, 0, b.Length);
		}

		/// <summary>
		/// The form is multipart here even with fields only, while Unity sends a form url-encoded
		/// until AddBinaryData adds a file.
		/// </summary>
		public Dictionary<string, string> headers {
			get {
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = "multipart/form-data; boundary=\"" + mBoundary + "\"";
				return h;
			}
		}

		public byte[] data {
			get {
				MemoryStream all = new MemoryStream();
				mBody.WriteTo(all);
				byte[] end = Encoding.UTF8.GetBytes("--" + mBoundary + "--\r\n");
				all.Write(end, 0, end.Length);
				return all.ToArray();
			}
		}
	}
}
