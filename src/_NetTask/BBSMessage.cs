/*
 * Holds one board message and converts it to and from a 644-byte binary record. ToArray writes an
 * 8-byte date, a 4-byte user ID, then the name and the comment as fixed-length string fields, and
 * FromBR reads them back in the same order.
 */
using ConvUtil;

namespace _NetTask
{
	public class BBSMessage
	{
		public BBSMessage()
		{
		}
		/// <summary>
		/// Values are written little-endian in wire order. DATA_SIZE only presizes the stream, and
		/// the returned array holds exactly the bytes written.
		/// </summary>
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(BBSMessage.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mDate);
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(Conv.StringToByte(this.mUserName, BBSMessage.mUserNameLen));
			binaryWriter.Write(Conv.StringToByte(this.mComment, BBSMessage.mCommentLen));
			return memoryStream.ToArray();
		}
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			this.mDate = br.ReadUInt64();
			this.mUserID = br.ReadUInt32();
			this.mUserName = Conv.GetString(br, BBSMessage.mUserNameLen);
			this.mComment = Conv.GetString(br, BBSMessage.mCommentLen);
		}
		/// <summary>
		/// 644 = 8 + 4 + 32 + 600, which counts each string at its fixed length.
		/// </summary>
		public const int DATA_SIZE = 644;
		public ulong mDate;
		public uint mUserID;
		public const int mUserNameLen = 32;
		public const int mCommentLen = 600;
		public string mUserName = string.Empty;
		public string mComment = string.Empty;
	}
}
