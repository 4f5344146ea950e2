/*
 * Serializes a message as its header block followed by a fixed-width body string, and parses it in
 * that order.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class MessageBody
	{
		public MessageHeader mHeader = new MessageHeader();
		public String mBody = String.Empty;
		public const Int32 mBodyLen = 480;

		/// <summary>
		/// 662 = MessageHeader.DATA_SIZE 182 + mBodyLen 480.
		/// </summary>
		public const int DATA_SIZE = 662;

		public MessageBody() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mHeader.ToArray());
					bw.Write(ConvUtil.Conv.StringToByte(this.mBody, mBodyLen));
				}
				return ms.ToArray();
			}
		}

		// 配列からメンバに値を読み込み
		public virtual void FromArray(byte[] data)
		{
			using(MemoryStream ms = new MemoryStream(data)) {
				using(BinaryReader br = new BinaryReader(ms)) {
					FromBR(br);
				}
			}
		}

		// BinaryReaderから直接メンバに値を読み込み
		public virtual void FromBR(BinaryReader br)
		{
			// The header reads first and leaves the reader at the start of the body bytes.
			mHeader.FromBR(br);
			mBody = ConvUtil.Conv.GetString(br, mBodyLen);
		}
	}
}
