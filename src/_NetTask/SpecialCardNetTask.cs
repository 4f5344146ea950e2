/*
 * Special card request and reply packets. The request serializes the header and a user ID. The
 * reply serializes the header, a PacketResult and a uint count. FromArray on either class wraps
 * the bytes in a BinaryReader and hands them to FromBR, which reads the fields in the order
 * ToArray writes them.
 */
namespace _NetTask
{
	using System.IO;

	public class specialCardReqPacket : PacketBase
	{
		/// <summary>
		/// 28 is the size shared by the other requests whose only field is a uint user ID.
		/// </summary>
		public const int DATA_SIZE = 28;

		public uint mUserID;

		public specialCardReqPacket() : base(PACKET_ID.PACKET_ID_SPECIAL_CARD_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID = br.ReadUInt32();
		}
	}

	public class specialCardRepPacket : PacketBase
	{
		public uint mSpecialCardDataLen;

		public PacketResult mServerResult = new PacketResult();

		public SpecialCardData[] mSpecialCardData = new SpecialCardData[1];

		public const int DATA_SIZE = 42;

		/// <summary>
		/// Like the other count-carrying replies, this constructor uses the parameterless base
		/// constructor.
		/// </summary>
		public specialCardRepPacket()
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			// Only the count follows the result, and FromBR reads it back as a 4-byte uint at the
			// same position.
			bw.Write(this.mSpecialCardDataLen);
			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mSpecialCardDataLen = br.ReadUInt32();
		}
	}
}
