/*
 * Describes one passport entry as a 140-byte record: a 4-byte ID, a 128-byte name, two single-byte
 * fields, a 2-byte interval and the 4-byte mOmakeID. ToArray and FromBR must keep these mixed
 * field widths in step.
 */
using ConvUtil;

namespace _NetTask
{
	public class PassportInfo
	{
		public PassportInfo()
		{
		}
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(PassportInfo.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mPassportID);
			binaryWriter.Write(Conv.StringToByte(this.mPassportName, PassportInfo.mPassportNameLen));
			// mPassportType and mDays are bytes, so each takes one byte and holds 0 to 255;
			// mPurchaseInterval is a ushort and takes two bytes.
			binaryWriter.Write(this.mPassportType);
			binaryWriter.Write(this.mDays);
			binaryWriter.Write(this.mPurchaseInterval);
			binaryWriter.Write(this.mOmakeID);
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
			this.mPassportName = Conv.GetString(br, PassportInfo.mPassportNameLen);
			this.mPassportType = br.ReadByte();
			this.mDays = br.ReadByte();
			this.mPurchaseInterval = br.ReadUInt16();
			this.mOmakeID = br.ReadUInt32();
		}
		public const int DATA_SIZE = 140;
		public uint mPassportID;
		public const int mPassportNameLen = 128;
		public byte mPassportType;
		public byte mDays;
		public ushort mPurchaseInterval;
		public uint mOmakeID;
		public string mPassportName = string.Empty;
	}
}
