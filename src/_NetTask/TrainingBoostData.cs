/*
 * Records a training boost as horse unique ID, horse item ID and limit time in a fixed 20-byte
 * layout. ToArray and FromBR use the same field order, and FromArray wraps a byte array for
 * FromBR.
 */
using System.IO;

namespace _NetTask
{
	public class TrainingBoostData
	{
		/// <summary>
		/// 8 + 4 + 8 = 20. In ToArray this value only sets the stream's initial capacity.
		/// </summary>
		public const int DATA_SIZE =
			8 + // ulong	mHorseUniqueID;
			4 + // uint	mHorseItemID;
			8;	// ulong	mLimitTime;

		public ulong		mHorseUniqueID = 0;
		public uint			mHorseItemID = 0;
		public ulong		mLimitTime = 0;

		public TrainingBoostData()
		{ }

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(mHorseUniqueID);
			bw.Write(mHorseItemID);
			bw.Write(mLimitTime);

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
			mHorseUniqueID = br.ReadUInt64();
			mHorseItemID = br.ReadUInt32();
			mLimitTime = br.ReadUInt64();
		}
	}
}
