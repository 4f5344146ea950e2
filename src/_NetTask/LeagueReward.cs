/*
 * Builds a nested table of ObjectData rewards and the record that carries it. LeagueRewardByRank
 * wraps one ObjectData, and LeagueRewardByLeague holds five of those. ClubLegueRewardInfo holds
 * five LeagueRewardByLeague entries in mLeague followed by five in mMaster, and
 * ClubLeagueRewardReceivedInfo wraps that table between its own date, rank and enum fields. At
 * each level ToArray concatenates the children's bytes and FromBR hands the same reader down, so
 * child order in both methods defines the byte layout.
 */
using System.IO;

namespace _NetTask
{
	public class LeagueRewardByRank
	{
		public ObjectData mReward = new ObjectData();

		/// <summary>
		/// 6 is the byte count this type assigns to its one ObjectData; the sizes of the containers
		/// below are multiplied from it.
		/// </summary>
		public const int DATA_SIZE = 6;

		public LeagueRewardByRank() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mReward.ToArray());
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
			mReward.FromBR(br);
		}
	}

	public class LeagueRewardByLeague
	{
		/// <summary>
		/// The count 5 appears in the array length, DATA_SIZE and three loops; all of them must
		/// change together.
		/// </summary>
		public LeagueRewardByRank[] mRank = new LeagueRewardByRank[5];

		public const int DATA_SIZE = LeagueRewardByRank.DATA_SIZE * 5;

		public LeagueRewardByLeague() 
		{
			// Slots are filled here because FromBR reads into existing objects and would throw
			// NullReferenceException on an empty slot.
			for(int i = 0; i < 5; i++) mRank[i] = new LeagueRewardByRank();
		}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					for(int i = 0; i < 5; i++) bw.Write(this.mRank[i].ToArray());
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
			for(int i = 0; i < 5; i++) this.mRank[i].FromBR(br);
		}
	}

	public class ClubLegueRewardInfo
	{
		/// <summary>
		/// mLeague and mMaster are laid out one after the other: 5 × 30 bytes of mLeague, then 5 ×
		/// 30 bytes of mMaster.
		/// </summary>
		public LeagueRewardByLeague[] mLeague = new LeagueRewardByLeague[5];
		public LeagueRewardByLeague[] mMaster = new LeagueRewardByLeague[5];

		/// <summary>
		/// 30 × 5 × 2 = 300 bytes.
		/// </summary>
		public const int DATA_SIZE = LeagueRewardByLeague.DATA_SIZE * 5 * 2;

		public ClubLegueRewardInfo() 
		{
			for(int i = 0; i < 5; i++) mLeague[i] = new LeagueRewardByLeague();
			for(int i = 0; i < 5; i++) mMaster[i] = new LeagueRewardByLeague();
		}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					for(int i = 0; i < 5; i++) bw.Write(this.mLeague[i].ToArray());
					for(int i = 0; i < 5; i++) bw.Write(this.mMaster[i].ToArray());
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
			for(int i = 0; i < 5; i++) this.mLeague[i].FromBR(br);
			for(int i = 0; i < 5; i++) this.mMaster[i].FromBR(br);
		}
	}

	public class ClubLeagueRewardReceivedInfo
	{
		public ulong mDateStart;
		public ulong mDateEnd;
		public uint mLeagueRoundID;
		public uint mLeagueRank;
		public uint mLeagueAllNum;
		public CLUB_LEAGUE mLeague;
		public CLUB_LEAGUE mLeagueNew;
		public ClubLegueRewardInfo mRewardInfo = new ClubLegueRewardInfo();
		public OWNER_GRADE mOwnerGrade;
		public uint mReceivedBefore;

		/// <summary>
		/// 16 bytes for the two 64-bit dates and 28 for the seven 32-bit fields, including the
		/// three enums, plus the 300-byte reward table: 344 in all.
		/// </summary>
		public const int DATA_SIZE = (8 * 2) + (4 * 7) + ClubLegueRewardInfo.DATA_SIZE;

		public ClubLeagueRewardReceivedInfo() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mDateStart);
					bw.Write(this.mDateEnd);
					bw.Write(this.mLeagueRoundID);
					bw.Write(this.mLeagueRank);
					bw.Write(this.mLeagueAllNum);
					bw.Write((int)this.mLeague);
					bw.Write((int)this.mLeagueNew);
					// The reward table sits between mLeagueNew and mOwnerGrade in the byte stream,
					// not at the end, so FromBR must read it at the same point.
					bw.Write(this.mRewardInfo.ToArray());
					bw.Write((int)this.mOwnerGrade);
					bw.Write(this.mReceivedBefore);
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
			this.mDateStart = br.ReadUInt64();
			this.mDateEnd = br.ReadUInt64();
			this.mLeagueRoundID = br.ReadUInt32();
			this.mLeagueRank = br.ReadUInt32();
			this.mLeagueAllNum = br.ReadUInt32();
			this.mLeague = (CLUB_LEAGUE)br.ReadInt32();
			this.mLeagueNew = (CLUB_LEAGUE)br.ReadInt32();
			this.mRewardInfo.FromBR(br);
			this.mOwnerGrade = (OWNER_GRADE)br.ReadInt32();
			this.mReceivedBefore = br.ReadUInt32();
		}
	}
}
