/*
 * Reply laid out as base packet, PacketResult, a 64-bit mDay, five DMatchPointInfo records and a
 * UInt32 semifinalist count, written and read in exactly that order.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class GetRewardFixRepPacket : PacketBase
	{
		public GetRewardFixRepPacket()
		  : base(PACKET_ID.PACKET_ID_GET_REWARD_FIX_REP, DATA_SIZE)
		{
			// All five records must exist before any serialization, since both loops call into
			// each element.
			for (int _I = 0; _I < 5; _I++)
				this.mPointInfo[_I] = new DMatchPointInfo();
		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
			mWriter.Write(mDay);
			for (int _I = 0; _I < 5; _I++)
				mWriter.Write(mPointInfo[_I].ToArray());
			mWriter.Write(mSemifinalistNum);
			return mStream.ToArray();
		}

		override public void FromArray(byte[] data)
		{
			using (BinaryReader mReader = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(mReader);
			}
		}

		override public void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			mServerResult.FromBR(br);
			// Eight bytes, as UInt64; reading it as a narrower type would shift the five records
			// and the count that follow.
			mDay = br.ReadUInt64();
			for (int _I = 0; _I < 5; _I++)
				mPointInfo[_I].FromBR(br);
			mSemifinalistNum = br.ReadUInt32();
		}


		public const int DATA_SIZE = (274);

		public PacketResult mServerResult = new PacketResult();

		public UInt64 mDay = new UInt64();

		public DMatchPointInfo[] mPointInfo = new DMatchPointInfo[5];

		public UInt32 mSemifinalistNum = new UInt32();

	}
}
