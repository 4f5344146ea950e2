/*
 * Writes and reads the reply to a reply-to-request call, which holds only a PacketResult after the
 * base packet bytes.
 */
using System.IO;
namespace _NetTask
{
	public class ReplyToRequestRepPacket : PacketBase
	{
		public const int DATA_SIZE = 32;

		public PacketResult mServerResult = new PacketResult();

		public ReplyToRequestRepPacket() : base(PACKET_ID.PACKET_ID_REPLY_TO_REQUEST_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mServerResult.ToArray());
			return memoryStream.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			// The base header must be consumed first so that the reader is positioned at the start
			// of the PacketResult.
			base.FromBR(br);
			this.mServerResult.FromBR(br);
		}
	}
}
