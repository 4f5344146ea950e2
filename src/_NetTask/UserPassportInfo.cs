using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// Records one user's passport state as 65 bytes: two IDs, a date window, two single-byte
	/// receive counters, two 8-byte timestamps and a nested PassportItem in mNextItem.
	/// </summary>
	public class UserPassportInfo
	{
		public UserPassportInfo()
		{
		}
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(UserPassportInfo.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(this.mPassportID);
			binaryWriter.Write(this.mDateFrom);
			binaryWriter.Write(this.mDateTwrd);
			binaryWriter.Write(this.mMaxReceiveCount);
			binaryWriter.Write(this.mLastReceivedDay);
			binaryWriter.Write(this.mLastReceivedDatetime);
			binaryWriter.Write(this.mNextPurchaseDate);
			// The nested item's bytes are appended raw, with no length prefix, so the reader must
			// know its size from the layout.
			binaryWriter.Write(this.mNextItem.ToArray());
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
			this.mUserID = br.ReadUInt32();
			this.mPassportID = br.ReadUInt32();
			this.mDateFrom = br.ReadUInt64();
			this.mDateTwrd = br.ReadUInt64();
			this.mMaxReceiveCount = br.ReadByte();
			this.mLastReceivedDay = br.ReadByte();
			this.mLastReceivedDatetime = br.ReadUInt64();
			this.mNextPurchaseDate = br.ReadUInt64();
			// mNextItem reads its own 23 bytes in place from the shared reader.
			this.mNextItem.FromBR(br);
		}
		/// <summary>
		/// 65 = 4 + 4 + 8 + 8 + 1 + 1 + 8 + 8 + 23, where 23 is PassportItem.DATA_SIZE.
		/// </summary>
		public const int DATA_SIZE = 65;
		public uint mUserID;
		public uint mPassportID;
		public ulong mDateFrom;
		public ulong mDateTwrd;
		public byte mMaxReceiveCount;
		public byte mLastReceivedDay;
		public ulong mLastReceivedDatetime;
		public ulong mNextPurchaseDate;
		public PassportItem mNextItem = new PassportItem();
	}
}
