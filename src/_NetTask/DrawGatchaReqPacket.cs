/*
 * Writes and reads a gatcha draw request: the base packet bytes, then mUserID and mGatchaCategory
 * as two 4-byte unsigned values, for an 8-byte payload.
 */
using System.IO;
namespace _NetTask
{
	public class DrawGatchaReqPacket : PacketBase
	{
		public const int DATA_SIZE = 32;

		public uint mUserID;

		public uint mGatchaCategory;

		public DrawGatchaReqPacket() : base(PACKET_ID.PACKET_ID_DRAW_GATCHA_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(this.mGatchaCategory);
			return memoryStream.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			// The using block disposes the reader, which also closes the MemoryStream over data.
			// Too few bytes make the reads throw EndOfStreamException.
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID = br.ReadUInt32();
			this.mGatchaCategory = br.ReadUInt32();
		}
	}
}
