using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// Holds a from/to time pair as two unsigned 64-bit values and serializes them as a 16-byte
	/// little-endian record, written by ToArray and read back in the same order by FromBR.
	/// </summary>
	public class VsBusInfo
	{
		public VsBusInfo()
		{
		}
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(VsBusInfo.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mTimeFrom);
			binaryWriter.Write(this.mTimeTwrd);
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
		/// Needs at least 16 bytes left in the reader, or BinaryReader throws EndOfStreamException.
		/// </summary>
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			this.mTimeFrom = br.ReadUInt64();
			this.mTimeTwrd = br.ReadUInt64();
		}
		public const int DATA_SIZE = 16;
		public ulong mTimeFrom;
		public ulong mTimeTwrd;
	}
}
