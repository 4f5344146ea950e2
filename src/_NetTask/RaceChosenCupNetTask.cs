/*
 * Packets for a club-versus-club race. The client sends its race data and asks for a race's result
 * by a 64-bit race number. The server replies with a bare result to the data and with a large
 * result record for the outcome. ToArray appends nested structures through their own ToArray and
 * fixed-length arrays one element at a time. FromBR reads them in exactly that sequence, calling
 * FromBR on nested objects the class has already created, with the array lengths repeated as loop
 * bounds.
 */
namespace _NetTask
{
	using System.IO;

	public class CvcRaceDataReqPacket : PacketBase
	{
		public RaceResult mRaceResult = new RaceResult();

		public LastRaceResultEntry mLastResult = new LastRaceResultEntry();

		public ObjectData[] mHelperItem = new ObjectData[4];

		public int mUid;

		public uint mIsMasterClient;

		public uint mClubID;

		/// <summary>
		/// Both object arrays are filled in the constructor because serialization calls a method on
		/// every element.
		/// </summary>
		public UserWhipData[] mUserWhipData = new UserWhipData[16];

		public byte mMasterClientSwitchCount;

		/// <summary>
		/// 4479 is odd because the packet ends with the single byte mMasterClientSwitchCount.
		/// </summary>
		public const int DATA_SIZE = 4479;

		public CvcRaceDataReqPacket() : base(PACKET_ID.PACKET_ID_CVC_RACE_DATA_REQ, DATA_SIZE)
		{
			for (int i = 0; i < 4; i++)
			{
				this.mHelperItem[i] = new ObjectData();
			}
			for (int j = 0; j < 16; j++)
			{
				this.mUserWhipData[j] = new UserWhipData();
			}
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mRaceResult.ToArray());
			bw.Write(this.mLastResult.ToArray());
			for (int i = 0; i < 4; i++)
			{
				bw.Write(this.mHelperItem[i].ToArray());
			}
			// mUid is signed, written with Write(int) and read with ReadInt32; the two IDs after
			// it are unsigned.
			bw.Write(this.mUid);
			bw.Write(this.mIsMasterClient);
			bw.Write(this.mClubID);
			for (int j = 0; j < 16; j++)
			{
				bw.Write(this.mUserWhipData[j].ToArray());
			}
			bw.Write(this.mMasterClientSwitchCount);
			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		/// <summary>
		/// Each read mirrors a write in ToArray. A new field must go at the same position in both
		/// methods, or everything after it shifts.
		/// </summary>
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mRaceResult.FromBR(br);
			this.mLastResult.FromBR(br);
			for (int i = 0; i < 4; i++)
			{
				this.mHelperItem[i].FromBR(br);
			}
			this.mUid = br.ReadInt32();
			this.mIsMasterClient = br.ReadUInt32();
			this.mClubID = br.ReadUInt32();
			for (int j = 0; j < 16; j++)
			{
				this.mUserWhipData[j].FromBR(br);
			}
			this.mMasterClientSwitchCount = br.ReadByte();
		}
	}

	public class CvcRaceDataRepPacket : PacketBase
	{
		/// <summary>
		/// This class carries only the header and mServerResult.
		/// </summary>
		public const int DATA_SIZE = 32;

		public PacketResult mServerResult = new PacketResult();

		public CvcRaceDataRepPacket() : base(PACKET_ID.PACKET_ID_CVC_RACE_DATA_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
		}
	}

	public class CvcRaceResultReqPacket : PacketBase
	{
		public const int DATA_SIZE = 36;

		public uint mUserID;

		public ulong mUniqueRaceNumber;

		/// <summary>
		/// The race number takes 8 bytes, so DATA_SIZE 36 is the 28 of a user-ID-only request plus
		/// 8.
		/// </summary>
		public CvcRaceResultReqPacket() : base(PACKET_ID.PACKET_ID_CVC_RACE_RESULT_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mUniqueRaceNumber);
			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID = br.ReadUInt32();
			this.mUniqueRaceNumber = br.ReadUInt64();
		}
	}

	public class CvcRaceResultRepPacket : PacketBase
	{
		public PacketResult mServerResult = new PacketResult();

		public HorseData mHorseData = new HorseData();

		public RaceReward mRaceReward = new RaceReward();

		public GamePoint mGamePoint = new GamePoint();

		public uint[] mRewardMoney = new uint[16];

		public LastRaceResult mLastRaceResult = new LastRaceResult();

		public uint mWeekEarning;

		public uint mWeekRanking;

		public PlayData mPlayData = new PlayData();

		public uint mPresentBoxNum;

		public uint mUpdateQuest;

		public uint mLastJockeyLevel;

		public uint mCurrentJockeyLevel;

		public uint[] mClubID = new uint[2];

		public int[] mClubPoint = new int[2];

		public LeagueInfo mLeagueInfo = new LeagueInfo();

		public uint[] mRewardClubPoint = new uint[16];

		public uint mWinRewardClubPoint;

		public uint mWinClubID;

		public byte mIsNotReplayRegistered;

		/// <summary>
		/// This is only the starting capacity of the stream in ToArray. The real length is whatever
		/// the nested ToArray calls and field writes produce.
		/// </summary>
		public const int DATA_SIZE = 10421;

		/// <summary>
		/// Nothing needs filling here, because field initializers create the nested objects and the
		/// arrays hold value types that start at zero.
		/// </summary>
		public CvcRaceResultRepPacket() : base(PACKET_ID.PACKET_ID_CVC_RACE_RESULT_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(this.mHorseData.ToArray());
			bw.Write(this.mRaceReward.ToArray());
			bw.Write(this.mGamePoint.ToArray());
			// The bounds 16 and 2 in these loops must match the array lengths in the field
			// initializers, and the same bounds are used in FromBR.
			for (int i = 0; i < 16; i++)
			{
				bw.Write(this.mRewardMoney[i]);
			}
			bw.Write(this.mLastRaceResult.ToArray());
			bw.Write(this.mWeekEarning);
			bw.Write(this.mWeekRanking);
			bw.Write(this.mPlayData.ToArray());
			bw.Write(this.mPresentBoxNum);
			bw.Write(this.mUpdateQuest);
			bw.Write(this.mLastJockeyLevel);
			bw.Write(this.mCurrentJockeyLevel);
			for (int j = 0; j < 2; j++)
			{
				bw.Write(this.mClubID[j]);
			}
			for (int k = 0; k < 2; k++)
			{
				// mClubPoint is signed, written with Write(int) and read with ReadInt32, while
				// mClubID and mRewardClubPoint are unsigned. The read type must match the write
				// type for negative values to come back intact.
				bw.Write(this.mClubPoint[k]);
			}
			bw.Write(this.mLeagueInfo.ToArray());
			for (int l = 0; l < 16; l++)
			{
				bw.Write(this.mRewardClubPoint[l]);
			}
			bw.Write(this.mWinRewardClubPoint);
			bw.Write(this.mWinClubID);
			bw.Write(this.mIsNotReplayRegistered);
			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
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
			// This final single byte is read with ReadByte to match Write(byte) in ToArray.
			this.mIsNotReplayRegistered = br.ReadByte();
		}
	}
}
