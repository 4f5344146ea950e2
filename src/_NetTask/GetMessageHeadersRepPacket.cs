/*
 * Encodes the reply to a message-header query as a result, a CLUB_ROLL value and an unsigned
 * mHeadersLen, written and read in that order after the base packet bytes.
 */
using System.IO;
namespace _NetTask
{
	public class GetMessageHeadersRepPacket : PacketBase
	{
		public const int DATA_SIZE = 222;

		public PacketResult mServerResult = new PacketResult();

		public CLUB_ROLL mRoll;

		public MessageHeader[] mHeaders = new MessageHeader[1];

		public uint mHeadersLen;

		/// <summary>
		/// No id or size is passed to PacketBase here, so PacketBase's parameterless constructor
		/// runs.
		/// </summary>
		public GetMessageHeadersRepPacket()
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mServerResult.ToArray());
			// The enum is cast to int and takes 4 bytes. FromBR casts the Int32 it reads back to
			// CLUB_ROLL, keeping the value even if CLUB_ROLL names no member for it.
			binaryWriter.Write((int)this.mRoll);
			binaryWriter.Write(this.mHeadersLen);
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
			this.mRoll = (CLUB_ROLL)br.ReadInt32();
			this.mHeadersLen = br.ReadUInt32();
		}
	}
}
