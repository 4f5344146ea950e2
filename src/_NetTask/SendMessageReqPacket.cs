/*
 * Writes and reads a send-message request made of a MessageBody and an APOLLO_FRIEND_REQ_TYPE
 * after the base packet bytes.
 */
using System.IO;
namespace _NetTask
{
	public class SendMessageReqPacket : PacketBase
	{
		public const int DATA_SIZE = 690;

		public APOLLO_FRIEND_REQ_TYPE mFriendReqType;

		public MessageBody mMessageBody = new MessageBody();

		public SendMessageReqPacket() : base(PACKET_ID.PACKET_ID_SEND_MESSAGE_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			// On the wire the MessageBody comes before the request type, the reverse of the field
			// declarations. FromBR follows the wire order.
			binaryWriter.Write(this.mMessageBody.ToArray());
			// The enum is sent as a 4-byte int and cast back from ReadInt32.
			binaryWriter.Write((int)this.mFriendReqType);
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
			this.mMessageBody.FromBR(br);
			this.mFriendReqType = (APOLLO_FRIEND_REQ_TYPE)br.ReadInt32();
		}
	}
}
