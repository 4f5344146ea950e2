/*
 * Writes and reads the reply to a send-message request. A PacketResult, ObjectData and
 * ItemHorseData are appended in turn after the base packet bytes and read back in the same
 * sequence.
 */
using System.IO;
namespace _NetTask
{
	public class SendMessageRepPacket : PacketBase
	{
		public const int DATA_SIZE = 50;

		public PacketResult mServerResult = new PacketResult();

		public ObjectData mObjectData = new ObjectData();

		public ItemHorseData mItemHorse = new ItemHorseData();

		public SendMessageRepPacket() : base(PACKET_ID.PACKET_ID_SEND_MESSAGE_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mServerResult.ToArray());
			// mObjectData must stay ahead of mItemHorse both here and in FromBR. Swapping the
			// order on one side alone makes each part decode the other's bytes.
			binaryWriter.Write(this.mObjectData.ToArray());
			binaryWriter.Write(this.mItemHorse.ToArray());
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
			this.mServerResult.FromBR(br);
			this.mObjectData.FromBR(br);
			this.mItemHorse.FromBR(br);
		}
	}
}
