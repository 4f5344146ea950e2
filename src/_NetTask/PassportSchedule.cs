/*
 * Pairs a passport ID with a from/to date range and a payment ObjectData, written as 26 bytes (4 +
 * 8 + 8 + 6) in the order ToArray lists them.
 */
using ConvUtil;

namespace _NetTask
{
	public class PassportSchedule
	{
		public PassportSchedule()
		{
		}
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(PassportSchedule.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mPassportID);
			binaryWriter.Write(this.mDateFrom);
			binaryWriter.Write(this.mDateTwrd);
			binaryWriter.Write(this.mPayObj.ToArray());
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
			this.mPassportID = br.ReadUInt32();
			this.mDateFrom = br.ReadUInt64();
			this.mDateTwrd = br.ReadUInt64();
			// The nested ObjectData reads its own bytes from the same reader, so it must come last
			// here, as it does in ToArray.
			this.mPayObj.FromBR(br);
		}
		public const int DATA_SIZE = 26;
		public uint mPassportID;
		public ulong mDateFrom;
		public ulong mDateTwrd;
		public ObjectData mPayObj = new ObjectData();
	}
}
