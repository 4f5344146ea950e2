/*
 * Encodes a club's league standing as a 44-byte record and decodes it in the same order: two enum
 * values stored as 32-bit ints, five 32-bit counters and two 64-bit values. ClubInfo embeds it by
 * calling ToArray and FromBR.
 */
using System.IO;

namespace _NetTask
{
	public class LeagueInfo
	{
		public CLUB_LEAGUE mLeague;
		public uint mPoint;
		public uint mRank;
		public uint mAllNum;
		public CLUB_LEAGUE mPrevLeague;
		public uint mPrevRank;
		public uint mCurrRound;
		public ulong mLastCalcDate;
		public ulong mNextRoundDate;

		/// <summary>
		/// 44 = 4 × 7 + 8 × 2; ClubInfo.DATA_SIZE counts this whole block.
		/// </summary>
		public const int DATA_SIZE = 44;

		public LeagueInfo() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write((int)this.mLeague);
					bw.Write(this.mPoint);
					bw.Write(this.mRank);
					bw.Write(this.mAllNum);
					bw.Write((int)this.mPrevLeague);
					bw.Write(this.mPrevRank);
					bw.Write(this.mCurrRound);
					bw.Write(this.mLastCalcDate);
					bw.Write(this.mNextRoundDate);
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
			// The enums are cast straight from the int, so unknown league values pass through
			// unchecked.
			mLeague = (CLUB_LEAGUE)br.ReadInt32();
			mPoint = br.ReadUInt32();
			mRank = br.ReadUInt32();
			mAllNum = br.ReadUInt32();
			mPrevLeague = (CLUB_LEAGUE)br.ReadInt32();
			mPrevRank = br.ReadUInt32();
			mCurrRound = br.ReadUInt32();
			mLastCalcDate = br.ReadUInt64();
			mNextRoundDate = br.ReadUInt64();
		}
	}
}
