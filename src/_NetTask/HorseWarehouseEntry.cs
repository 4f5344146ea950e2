/*
 * Holds a warehouse entry made of box ID, horse item ID, sell DP and sell mileage in a fixed
 * 20-byte layout. ToArray and FromBR use the same field order, and FromArray wraps a byte array
 * for FromBR.
 */
using System.IO;

namespace _NetTask
{
	public class HorseWarehouseEntry
	{
		public const int DATA_SIZE =
			8 + // ulong	mBoxID;
			4 + // uint	mHorseItemID;
			4 + // uint	mSellDP;
			4;	// uint	mSellMileage;

		public ulong	mBoxID = 0;
		public uint		mHorseItemID = 0;
		public uint		mSellDP = 0;
		public uint		mSellMileage = 0;

		public HorseWarehouseEntry()
		{}

		public virtual byte[] ToArray()
		{
			// DATA_SIZE is 8 + 4 + 4 + 4 = 20 and only sets the initial capacity here.
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(mBoxID);
			bw.Write(mHorseItemID);
			bw.Write(mSellDP);
			bw.Write(mSellMileage);

			return ms.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			mBoxID = br.ReadUInt64();
			mHorseItemID = br.ReadUInt32();
			mSellDP = br.ReadUInt32();
			mSellMileage = br.ReadUInt32();
		}
	}
}
