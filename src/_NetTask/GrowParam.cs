/*
 * Stores growth tuning data as 236 little-endian bytes: four 9-entry point tables, a 16-entry
 * level table, three counters and a time window. ToArray and FromBR loop over the tables in the
 * same order and with the same fixed counts, then handle the scalars. As a result, the wire order
 * differs from the field declaration order below.
 */
using ConvUtil;

namespace _NetTask
{
	public class GrowParam
	{
		public GrowParam()
		{
		}
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(GrowParam.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			// The loop bounds, not the array lengths, decide how many entries are written, so each
			// table must hold at least that many values or indexing throws.
			for (int i = 0; i < 9; i++)
			{
				binaryWriter.Write(this.mTrainingHorseLongPointTbl[i]);
			}
			for (int i = 0; i < 9; i++)
			{
				binaryWriter.Write(this.mTrainingHorseShortPointTbl[i]);
			}
			for (int i = 0; i < 9; i++)
			{
				binaryWriter.Write(this.mBreedingHorsePointTbl[i]);
			}
			for (int i = 0; i < 9; i++)
			{
				binaryWriter.Write(this.mFoodPointTbl[i]);
			}
			for (int i = 0; i < 16; i++)
			{
				binaryWriter.Write(this.mLevelTbl[i]);
			}
			binaryWriter.Write(this.mCompleteCount);
			binaryWriter.Write(this.mMagRate);
			binaryWriter.Write(this.mFinishCostCP);
			binaryWriter.Write(this.mTimeFrom);
			binaryWriter.Write(this.mTimeTwrd);
			return memoryStream.ToArray();
		}
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}
		/// <summary>
		/// Fills the existing arrays in place rather than allocating new ones; the bounds 9 and 16
		/// must match those in ToArray.
		/// </summary>
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			for (int i = 0; i < 9; i++)
			{
				this.mTrainingHorseLongPointTbl[i] = br.ReadUInt32();
			}
			for (int i = 0; i < 9; i++)
			{
				this.mTrainingHorseShortPointTbl[i] = br.ReadUInt32();
			}
			for (int i = 0; i < 9; i++)
			{
				this.mBreedingHorsePointTbl[i] = br.ReadUInt32();
			}
			for (int i = 0; i < 9; i++)
			{
				this.mFoodPointTbl[i] = br.ReadUInt32();
			}
			for (int i = 0; i < 16; i++)
			{
				this.mLevelTbl[i] = br.ReadUInt32();
			}
			this.mCompleteCount = br.ReadUInt32();
			this.mMagRate = br.ReadUInt32();
			this.mFinishCostCP = br.ReadUInt32();
			this.mTimeFrom = br.ReadUInt64();
			this.mTimeTwrd = br.ReadUInt64();
		}
		/// <summary>
		/// 236 = 4 × 9 × 4 + 16 × 4 + 3 × 4 + 2 × 8, that is 144 + 64 + 12 + 16.
		/// </summary>
		public const int DATA_SIZE = 236;
		public uint mCompleteCount;
		public uint mMagRate;
		public uint mFinishCostCP;
		public ulong mTimeFrom;
		public ulong mTimeTwrd;
		public uint[] mTrainingHorseLongPointTbl = new uint[9];
		public uint[] mTrainingHorseShortPointTbl = new uint[9];
		public uint[] mBreedingHorsePointTbl = new uint[9];
		public uint[] mFoodPointTbl = new uint[9];
		public uint[] mLevelTbl = new uint[16];
	}
}
