/*
 * Encodes the reply to a message-body fetch: a result, the MessageBody, a one-byte mDeleted flag,
 * and the ObjectData and ItemHorseData that go with it. FromBR decodes them in the same order.
 */
using System.IO;
namespace _NetTask
{
	public class GetMessageBodyRepPacket : PacketBase
	{
		public const int DATA_SIZE = 713;

		public PacketResult mServerResult = new PacketResult();

		public MessageBody mMessageBody = new MessageBody();

		/// <summary>
		/// A single raw byte on the wire. Its value is not checked here, so any value from 0 to 255
		/// that is read is stored as it is.
		/// </summary>
		public byte mDeleted;

		public ObjectData mObjectData = new ObjectData();

		public ItemHorseData mItemHorse = new ItemHorseData();

		public GetMessageBodyRepPacket() : base(PACKET_ID.PACKET_ID_GET_MESSAGE_BODY_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mServerResult.ToArray());
			binaryWriter.Write(this.mMessageBody.ToArray());
			// Written as exactly one byte because the field is a byte, which keeps mObjectData
			// placed directly after it.
			binaryWriter.Write(this.mDeleted);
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
			this.mMessageBody.FromBR(br);
			this.mDeleted = br.ReadByte();
			this.mObjectData.FromBR(br);
			this.mItemHorse.FromBR(br);
		}
	}
}
