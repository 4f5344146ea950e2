/*
 * Writes and reads the reply to a remove-message request, which holds only a PacketResult after
 * the base packet bytes. ToArray and FromBR handle the two parts in the same order.
 */
using System.IO;
namespace _NetTask
{
	public class RemoveMessageRepPacket : PacketBase
	{
		public const int DATA_SIZE = 32;

		public PacketResult mServerResult = new PacketResult();

		public RemoveMessageRepPacket() : base(PACKET_ID.PACKET_ID_REMOVE_MESSAGE_REP, DATA_SIZE)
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
			base.FromBR(br);
			// mServerResult is created along with the packet and filled in place, so it is never
			// null here.
			this.mServerResult.FromBR(br);
		}
	}
}
