/*
 * Reply written as base packet, PacketResult, a one-byte mix result, one ObjectData and a UInt32
 * count of ItemHorseData entries; FromBR reads them in that order.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class MixHorseRepPacket : PacketBase
	{
		public MixHorseRepPacket()
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
			// Wire order comes from these lines, not from the field declarations below, where
			// mHorseIDLen is declared before mServerResult.
			mWriter.Write(mMixHorseResult);
			mWriter.Write(mResultObject.ToArray());
			mWriter.Write(mHorseIDLen);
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
			mMixHorseResult = br.ReadByte();
			mResultObject.FromBR(br);
			mHorseIDLen = br.ReadUInt32();
		}


		public const int DATA_SIZE = (55);

		public Byte mMixHorseResult = new Byte();

		public UInt32 mHorseIDLen = new UInt32();

		public PacketResult mServerResult = new PacketResult();

		public ObjectData mResultObject = new ObjectData();

		public ItemHorseData[] mHorseID = new ItemHorseData[1];

	}
}
