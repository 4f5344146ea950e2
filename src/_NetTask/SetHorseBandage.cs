/*
 * Sends which bandage object to put on a horse and receives the server's result. The request
 * payload is 4+8+2 = 14 bytes: user ID, horse ID and bandage object ID, in that order. The reply
 * holds only a PacketResult, read after the base part.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	public class SetHorseBandageReqPacket : PacketBase
	{
		public const int DATA_SIZE = 4 + 8 + 2 + 24; // 38
		
		public uint		mUserID;	// u32
		public ulong	mHorseID;	// u64
		public ushort	mBandageObjID;

		public SetHorseBandageReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_SET_HORSE_BANDAGE_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(mHorseID);
			// The object ID is written as 2 bytes, and FromBR reads 2 bytes back with ReadUInt16,
			// keeping the two sides in step.
			bw.Write(mBandageObjID);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			// The reader must be positioned at the packet's start, because base.FromBR consumes
			// the base part before these fields.
			mUserID = br.ReadUInt32();
			mHorseID = br.ReadUInt64();
			mBandageObjID = br.ReadUInt16();
		}
	}

	public class SetHorseBandageRepPacket : PacketBase
	{
		public const int DATA_SIZE = 32;
		
		public PacketResult			mServerResult;		// PacketResult

		public SetHorseBandageRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_SET_HORSE_BANDAGE_REP, DATA_SIZE)
		{
			mServerResult = new PacketResult();
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
		}
	}
}
