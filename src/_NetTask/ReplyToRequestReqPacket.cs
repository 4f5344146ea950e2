/*
 * Writes and reads a reply to a request message: the 8-byte mMessageID it answers, then a 4-byte
 * mReply, after the base packet bytes.
 */
using System.IO;
namespace _NetTask
{
	public class ReplyToRequestReqPacket : PacketBase
	{
		/// <summary>
		/// The payload is 8 + 4 = 12 bytes. The id is written before the reply value, and FromBR
		/// reads them in that order.
		/// </summary>
		public const int DATA_SIZE = 36;

		public ulong mMessageID;

		public uint mReply;

		public ReplyToRequestReqPacket() : base(PACKET_ID.PACKET_ID_REPLY_TO_REQUEST_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mMessageID);
			binaryWriter.Write(this.mReply);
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
			this.mMessageID = br.ReadUInt64();
			this.mReply = br.ReadUInt32();
		}
	}
}
