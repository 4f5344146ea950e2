/*
 * Serializes a block of ten point counters, nine 32-bit and one 64-bit, in a fixed little-endian
 * order and restores them from bytes or from an open BinaryReader.
 */
using System.IO;

namespace _NetTask
{
	public class GamePoint
	{
		public uint mDP;
		public uint mCP;
		public uint mEXP;
		public uint mAP;
		public uint mAPMax;
		public uint mAPRecoverCount;
		public ulong mAPRecoverTime;
		public uint mExAP;
		public uint mGP;
		public uint mCPFree;

		/// <summary>
		/// 44 = 6 × 4 + 8 + 3 × 4; the 64-bit mAPRecoverTime sits at offset 24, between
		/// mAPRecoverCount and mExAP, with no padding.
		/// </summary>
		public const int DATA_SIZE = 44;

		public GamePoint() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mDP);
					bw.Write(this.mCP);
					bw.Write(this.mEXP);
					bw.Write(this.mAP);
					bw.Write(this.mAPMax);
					bw.Write(this.mAPRecoverCount);
					// Written as eight bytes because the field is ulong; changing its type would
					// shift all later offsets.
					bw.Write(this.mAPRecoverTime);
					bw.Write(this.mExAP);
					bw.Write(this.mGP);
					bw.Write(this.mCPFree);
				}
				return ms.ToArray();
			}
		}

		// 配列からメンバに値を読み込み
		public virtual void FromArray(byte[] data)
		{
			using(MemoryStream ms = new MemoryStream(data)) {
				using(BinaryReader br = new BinaryReader(ms)) {
					FromBR(br);
				}
			}
		}

		// BinaryReaderから直接メンバに値を読み込み
		public virtual void FromBR(BinaryReader br)
		{
			mDP = br.ReadUInt32();			// uint
			mCP = br.ReadUInt32();			// uint
			mEXP = br.ReadUInt32();			// uint
			mAP = br.ReadUInt32();			// uint
			mAPMax = br.ReadUInt32();		// uint
			mAPRecoverCount = br.ReadUInt32();	// uint
			mAPRecoverTime = br.ReadUInt64();	// ulong
			mExAP = br.ReadUInt32();		// uint
			mGP = br.ReadUInt32();			// uint
			mCPFree = br.ReadUInt32();		// uint
		}
	}
}
