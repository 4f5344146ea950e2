/*
 * Converts a message header to and from a fixed-order binary record: two 64-bit IDs, two 32-bit
 * IDs, three fixed-width strings, date, flags, type, request ID and a trailing ObjectData block.
 * MessageBody places these bytes in front of its body text, so the offsets here set where the body
 * starts.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class MessageHeader
	{
		public ulong mMessageID;
		public ulong mReplyTo;
		public uint mTo;
		public uint mFrom;
		public String mFromUserName = String.Empty;
		public const Int32 mFromUserNameLen = 32;
		public String mTwitterID = String.Empty;
		public const Int32 mTwitterIDLen = 32;
		public String mSubject = String.Empty;
		public const Int32 mSubjectLen = 64;
		public ulong mDateTime;
		public uint mFlags;
		public MESSAGE_TYPE mMessageType;
		public ulong mRequestID;
		public ObjectData mObject = new ObjectData();

		/// <summary>
		/// 182 = 8 + 8 + 4 + 4 + 32 + 32 + 64 + 8 + 4 + 4 + 8, plus 6 bytes for the ObjectData
		/// block.
		/// </summary>
		public const int DATA_SIZE = 182;

		public MessageHeader() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mMessageID);
					bw.Write(this.mReplyTo);
					bw.Write(this.mTo);
					bw.Write(this.mFrom);
					bw.Write(ConvUtil.Conv.StringToByte(this.mFromUserName, mFromUserNameLen));
					bw.Write(ConvUtil.Conv.StringToByte(this.mTwitterID, mTwitterIDLen));
					bw.Write(ConvUtil.Conv.StringToByte(this.mSubject, mSubjectLen));
					bw.Write(this.mDateTime);
					bw.Write(this.mFlags);
					bw.Write((int)this.mMessageType);
					bw.Write(this.mRequestID);
					bw.Write(this.mObject.ToArray());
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
			mMessageID = br.ReadUInt64();
			mReplyTo = br.ReadUInt64();
			mTo = br.ReadUInt32();
			mFrom = br.ReadUInt32();
			// Each string uses its own Len constant as its width, matching ToArray.
			mFromUserName = ConvUtil.Conv.GetString(br, mFromUserNameLen);
			mTwitterID = ConvUtil.Conv.GetString(br, mTwitterIDLen);
			mSubject = ConvUtil.Conv.GetString(br, mSubjectLen);
			mDateTime = br.ReadUInt64();
			mFlags = br.ReadUInt32();
			// Stored as a 32-bit int; the cast accepts any value, named or not.
			mMessageType = (MESSAGE_TYPE)br.ReadInt32();
			mRequestID = br.ReadUInt64();
			mObject.FromBR(br);
		}
	}
}
