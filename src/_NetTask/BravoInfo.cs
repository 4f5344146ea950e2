using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// Carries three unsigned 32-bit counts packed into a 12-byte little-endian record; ToArray
	/// writes them and FromBR reads them back in the same order.
	/// </summary>
	public class BravoInfo
	{
		public BravoInfo()
		{
		}
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(BravoInfo.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mGPNum);
			binaryWriter.Write(this.mUserNum);
			binaryWriter.Write(this.mMsgNum);
			return memoryStream.ToArray();
		}
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}
		/// <summary>
		/// Reads exactly 12 bytes. If the input is shorter, BinaryReader throws
		/// EndOfStreamException partway, and any fields read before that point have already been
		/// overwritten.
		/// </summary>
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			this.mGPNum = br.ReadUInt32();
			this.mUserNum = br.ReadUInt32();
			this.mMsgNum = br.ReadUInt32();
		}
		public const int DATA_SIZE = 12;
		public uint mGPNum;
		public uint mUserNum;
		public uint mMsgNum;
	}
}
