/*
 * Encodes the large reply to a race result submission as one sequence: result, horse, reward and
 * point data, reward money, last race result, weekly earning and ranking, play data, jockey
 * levels, a ghost id, club ids and points, league info, club point rewards, two bonus objects and
 * a final 2-byte counter. Nested types are written by their own ToArray and read by their own
 * FromBR, while plain numbers are written inline. FromBR must mirror ToArray field for field,
 * because one mismatched width shifts everything after it.
 */
using System.IO;
namespace _NetTask
{
	public class SendRaceResultRepPacket : PacketBase
	{
		public const int DATA_SIZE = 10442;

		public PacketResult mServerResult = new PacketResult();

		public HorseData mHorseData = new HorseData();

		public RaceReward mRaceReward = new RaceReward();

		public GamePoint mGamePoint = new GamePoint();

		/// <summary>
		/// Fixed at 16 entries by the loops in both methods, so it takes 16 × 4 = 64 bytes on the
		/// wire. mRewardClubPoint uses the same layout.
		/// </summary>
		public uint[] mRewardMoney = new uint[16];

		public LastRaceResult mLastRaceResult = new LastRaceResult();

		public uint mWeekEarning;

		public uint mWeekRanking;

		public PlayData mPlayData = new PlayData();

		public uint mPresentBoxNum;

		public uint mUpdateQuest;

		public uint mLastJockeyLevel;

		public uint mCurrentJockeyLevel;

		public ulong mGhostID;

		/// <summary>
		/// mClubID and mClubPoint are written as two separate pairs, not interleaved: ID0, ID1,
		/// then point0, point1.
		/// </summary>
		public uint[] mClubID = new uint[2];

		/// <summary>
		/// Signed and read with ReadInt32, so negative club points round-trip.
		/// </summary>
		public int[] mClubPoint = new int[2];

		public LeagueInfo mLeagueInfo = new LeagueInfo();

		public uint[] mRewardClubPoint = new uint[16];

		public uint mWinRewardClubPoint;

		public uint mWinClubID;

		public ObjectData[] mBonusObj = new ObjectData[2];

		public ushort mMatchRewardRemain;

		public SendRaceResultRepPacket() : base(PACKET_ID.PACKET_ID_SEND_RACE_RESULT_REP, DATA_SIZE)
		{
			// Only mBonusObj needs filling here. The other object fields are created by their
			// initializers, and the number arrays start at zero.
			for (int i = 0; i < 2; i++)
			{
				this.mBonusObj[i] = new ObjectData();
			}
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mServerResult.ToArray());
			binaryWriter.Write(this.mHorseData.ToArray());
			binaryWriter.Write(this.mRaceReward.ToArray());
			binaryWriter.Write(this.mGamePoint.ToArray());
			for (int i = 0; i < 16; i++)
			{
				binaryWriter.Write(this.mRewardMoney[i]);
			}
			binaryWriter.Write(this.mLastRaceResult.ToArray());
			binaryWriter.Write(this.mWeekEarning);
			binaryWriter.Write(this.mWeekRanking);
			binaryWriter.Write(this.mPlayData.ToArray());
			binaryWriter.Write(this.mPresentBoxNum);
			binaryWriter.Write(this.mUpdateQuest);
			binaryWriter.Write(this.mLastJockeyLevel);
			binaryWriter.Write(this.mCurrentJockeyLevel);
			// The 8-byte ghost id follows four 4-byte values, so the block from mPresentBoxNum
			// through mGhostID spans 16 + 8 = 24 bytes.
			binaryWriter.Write(this.mGhostID);
			for (int j = 0; j < 2; j++)
			{
				binaryWriter.Write(this.mClubID[j]);
			}
			for (int k = 0; k < 2; k++)
			{
				binaryWriter.Write(this.mClubPoint[k]);
			}
			binaryWriter.Write(this.mLeagueInfo.ToArray());
			for (int l = 0; l < 16; l++)
			{
				binaryWriter.Write(this.mRewardClubPoint[l]);
			}
			binaryWriter.Write(this.mWinRewardClubPoint);
			binaryWriter.Write(this.mWinClubID);
			for (int m = 0; m < 2; m++)
			{
				binaryWriter.Write(this.mBonusObj[m].ToArray());
			}
			// The last field is only 2 bytes. FromBR ends on ReadUInt16 and leaves any extra bytes
			// in the buffer unread.
			binaryWriter.Write(this.mMatchRewardRemain);
			return memoryStream.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mHorseData.FromBR(br);
			this.mRaceReward.FromBR(br);
			this.mGamePoint.FromBR(br);
			for (int i = 0; i < 16; i++)
			{
				this.mRewardMoney[i] = br.ReadUInt32();
			}
			this.mLastRaceResult.FromBR(br);
			this.mWeekEarning = br.ReadUInt32();
			this.mWeekRanking = br.ReadUInt32();
			this.mPlayData.FromBR(br);
			this.mPresentBoxNum = br.ReadUInt32();
			this.mUpdateQuest = br.ReadUInt32();
			this.mLastJockeyLevel = br.ReadUInt32();
			this.mCurrentJockeyLevel = br.ReadUInt32();
			this.mGhostID = br.ReadUInt64();
			for (int j = 0; j < 2; j++)
			{
				this.mClubID[j] = br.ReadUInt32();
			}
			for (int k = 0; k < 2; k++)
			{
				this.mClubPoint[k] = br.ReadInt32();
			}
			this.mLeagueInfo.FromBR(br);
			for (int l = 0; l < 16; l++)
			{
				this.mRewardClubPoint[l] = br.ReadUInt32();
			}
			this.mWinRewardClubPoint = br.ReadUInt32();
			this.mWinClubID = br.ReadUInt32();
			for (int m = 0; m < 2; m++)
			{
				this.mBonusObj[m].FromBR(br);
			}
			this.mMatchRewardRemain = br.ReadUInt16();
		}
	}
}
