/*
 * Defines records for quests, missions, races and race results, each able to turn itself into a
 * byte array and back. ToArray writes the fields in a set order through a BinaryWriter, and FromBR
 * reads them in that same order, so the two must always be edited together. FromArray only wraps a
 * byte array in a reader and hands it to FromBR. Larger records nest smaller ones and call their
 * ToArray and FromBR in place, so one reader walks the whole nested layout from start to end.
 * DATA_SIZE is used only as the starting capacity of each MemoryStream.
 */
using System.IO;

namespace _NetTask
{
	public class QuestData
	{
		public const int DATA_SIZE = 60;

		public QUEST_ID mQuestID;

		public ObjectData[] mObject = new ObjectData[4];

		public uint[] mValue = new uint[4];

		public ulong mStartDateTime;

		public uint mCleared;

		public uint mCompleted;

		/// <summary>
		/// The four ObjectData slots are created here because FromBR fills them in place through
		/// mObject[i].FromBR; an unallocated slot would throw NullReferenceException on the first
		/// read.
		/// </summary>
		public QuestData()
		{
			for (int i = 0; i < 4; i++)
			{
				this.mObject[i] = new ObjectData();
			}
		}

		public virtual byte[] ToArray()
		{
			// DATA_SIZE only sets the stream's initial capacity; MemoryStream.ToArray returns just
			// the bytes actually written, so a wrong constant changes no output.
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			// The enum goes out as a 4-byte int, and FromBR reads it back with ReadInt32 and a
			// cast, which accepts any value without checking that it names a defined member.
			binaryWriter.Write((int)this.mQuestID);
			for (int i = 0; i < 4; i++)
			{
				binaryWriter.Write(this.mObject[i].ToArray());
			}
			for (int j = 0; j < 4; j++)
			{
				binaryWriter.Write(this.mValue[j]);
			}
			// The order is ID, four objects, four values, start time, cleared, completed; FromBR
			// must read in exactly this order, or every later field shifts.
			binaryWriter.Write(this.mStartDateTime);
			binaryWriter.Write(this.mCleared);
			binaryWriter.Write(this.mCompleted);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			// Disposing the reader also disposes the MemoryStream wrapped around data. Input
			// shorter than the layout throws EndOfStreamException partway through, leaving the
			// fields read before the break already overwritten; bytes past the layout are ignored.
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		/// <summary>
		/// Reads from the reader's current position and leaves it just past this record, which lets
		/// container records call it in sequence on one shared reader.
		/// </summary>
		public virtual void FromBR(BinaryReader br)
		{
			this.mQuestID = (QUEST_ID)br.ReadInt32();
			for (int i = 0; i < 4; i++)
			{
				this.mObject[i].FromBR(br);
			}
			for (int j = 0; j < 4; j++)
			{
				this.mValue[j] = br.ReadUInt32();
			}
			this.mStartDateTime = br.ReadUInt64();
			this.mCleared = br.ReadUInt32();
			this.mCompleted = br.ReadUInt32();
		}
	}

	public class QuestInfo
	{
		/// <summary>
		/// 262 is 4 (ID) + 4 (type) + 48 + 150 + 16 (name, text and prefab, each counted at its
		/// declared length) + 10 × 4 (params).
		/// </summary>
		public const int DATA_SIZE = 262;

		public QUEST_ID mQuestID;

		public QUEST_TYPE mQuestType;

		public const int mNameLen = 48;

		public const int mTextLen = 150;

		public const int mPrefabLen = 16;

		public string mName = string.Empty;

		public string mText = string.Empty;

		public string mPrefab = string.Empty;

		public uint[] mParam = new uint[10];

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write((int)this.mQuestID);
			binaryWriter.Write((int)this.mQuestType);
			// Each string goes through StringToByte with a length constant, and FromBR reads it
			// back through GetString with the same constant; the two lengths must stay equal for
			// the later fields to line up.
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mName, mNameLen));
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mText, mTextLen));
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mPrefab, mPrefabLen));
			// The loop count of 10 matches the size of mParam here and in FromBR; resizing the
			// array without changing both loops breaks the round trip.
			for (int i = 0; i < 10; i++)
			{
				binaryWriter.Write(this.mParam[i]);
			}
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mQuestID = (QUEST_ID)br.ReadInt32();
			this.mQuestType = (QUEST_TYPE)br.ReadInt32();
			this.mName = ConvUtil.Conv.GetString(br, mNameLen);
			this.mText = ConvUtil.Conv.GetString(br, mTextLen);
			this.mPrefab = ConvUtil.Conv.GetString(br, mPrefabLen);
			for (int i = 0; i < 10; i++)
			{
				this.mParam[i] = br.ReadUInt32();
			}
		}
	}

	public class MissionInfoCore
	{
		/// <summary>
		/// 33 = 4 (ID) + 8 + 8 (the two dates) + 1 (level) + 4 + 4 + 4 (goal, done, flags).
		/// BinaryWriter adds no padding, so the single byte leaves the last three uints off 4-byte
		/// alignment.
		/// </summary>
		public const int DATA_SIZE = 33;

		public uint mMissionID;

		public ulong mDateFrom;

		public ulong mDateTwrd;

		public byte mMissionLevel;

		public uint mGoalCount;

		public uint mDoneCount;

		public uint mFlags;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mMissionID);
			binaryWriter.Write(this.mDateFrom);
			binaryWriter.Write(this.mDateTwrd);
			binaryWriter.Write(this.mMissionLevel);
			binaryWriter.Write(this.mGoalCount);
			binaryWriter.Write(this.mDoneCount);
			binaryWriter.Write(this.mFlags);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mMissionID = br.ReadUInt32();
			this.mDateFrom = br.ReadUInt64();
			this.mDateTwrd = br.ReadUInt64();
			this.mMissionLevel = br.ReadByte();
			this.mGoalCount = br.ReadUInt32();
			this.mDoneCount = br.ReadUInt32();
			this.mFlags = br.ReadUInt32();
		}
	}

	public class MissionInfo
	{
		public const int DATA_SIZE = 834;

		public MissionInfoCore mMissionCore = new MissionInfoCore();

		public uint mMissionType;

		public const int mMissionTitleLen = 255;

		public const int mMissionStringLen = 512;

		public string mMissionTitle = string.Empty;

		public string mMissionString = string.Empty;

		public ObjectData[] mReward = new ObjectData[5];

		/// <summary>
		/// The five reward slots are created up front because FromBR fills each one in place;
		/// without them the reward loop would throw NullReferenceException.
		/// </summary>
		public MissionInfo()
		{
			for (int i = 0; i < 5; i++)
			{
				this.mReward[i] = new ObjectData();
			}
		}

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			// The core goes first as a nested block, and FromBR mirrors this by letting the core
			// read from the shared reader before mMissionType is read.
			binaryWriter.Write(this.mMissionCore.ToArray());
			binaryWriter.Write(this.mMissionType);
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mMissionTitle, mMissionTitleLen));
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mMissionString, mMissionStringLen));
			for (int i = 0; i < 5; i++)
			{
				binaryWriter.Write(this.mReward[i].ToArray());
			}
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mMissionCore.FromBR(br);
			this.mMissionType = br.ReadUInt32();
			this.mMissionTitle = ConvUtil.Conv.GetString(br, mMissionTitleLen);
			this.mMissionString = ConvUtil.Conv.GetString(br, mMissionStringLen);
			for (int i = 0; i < 5; i++)
			{
				this.mReward[i].FromBR(br);
			}
		}
	}

	public class UserMissionInfo
	{
		/// <summary>
		/// 37 is the 33-byte MissionInfoCore followed by the 4-byte mDate.
		/// </summary>
		public const int DATA_SIZE = 37;

		public MissionInfoCore mMissionCore = new MissionInfoCore();

		public uint mDate;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mMissionCore.ToArray());
			binaryWriter.Write(this.mDate);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mMissionCore.FromBR(br);
			this.mDate = br.ReadUInt32();
		}
	}

	public class RaceInformation
	{
		public const int DATA_SIZE = 225;

		public ushort mCategory;

		public ushort mRaceID;

		public uint mSpRaceID;

		/// <summary>
		/// This and the other ObjectData fields are allocated with the record so FromBR can fill
		/// them in place instead of replacing them.
		/// </summary>
		public ObjectData mWinItem = new ObjectData();

		public uint mPrize1st;

		public ushort mEXP1st;

		public ushort mGP1st;

		public ushort mEP1st;

		public ulong mDateFrom;

		public ulong mDateTwrd;

		public ObjectData mNeedObject = new ObjectData();

		public _NetTask.LockReason mLocked;

		public RacePlayFlag mWinFlag;

		public const int mRaceNameLen = 64;

		public string mRaceName = string.Empty;

		public uint mRivalWinPrize;

		public ushort mRivalWinEXP;

		public ushort mRivalWinGP;

		public ushort mRivalWinEP;

		public ObjectData mRivalWinItemID = new ObjectData();

		public uint mRivalLosePrize;

		public ushort mRivalLoseEXP;

		public ushort mRivalLoseGP;

		public ushort mRivalLoseEP;

		public ObjectData mRunRewardItemID = new ObjectData();

		public uint[] mRaceRegID = new uint[8];

		public uint[] mRegVal = new uint[8];

		public byte mRaceGrow;

		public byte mHardMode;

		public ObjectData mRetryObject = new ObjectData();

		public byte mOwnerGradeRaceType;

		public byte mRaceLevel;

		public byte mGhostMatchingLevel;

		/// <summary>
		/// The output order differs from the order the fields are declared in: the rival win and
		/// run reward objects come right after the race name, then both eight-entry arrays, and
		/// only then the rival prize, EXP, GP and EP values. FromBR follows the same order, so a
		/// new field has to be placed identically in both methods.
		/// </summary>
		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mCategory);
			binaryWriter.Write(this.mRaceID);
			binaryWriter.Write(this.mSpRaceID);
			binaryWriter.Write(this.mWinItem.ToArray());
			binaryWriter.Write(this.mPrize1st);
			binaryWriter.Write(this.mEXP1st);
			binaryWriter.Write(this.mGP1st);
			binaryWriter.Write(this.mEP1st);
			binaryWriter.Write(this.mDateFrom);
			binaryWriter.Write(this.mDateTwrd);
			binaryWriter.Write(this.mNeedObject.ToArray());
			// mLocked and mWinFlag are cast to int before writing, so each takes 4 bytes whatever
			// the enum's underlying type.
			binaryWriter.Write((int)this.mLocked);
			binaryWriter.Write((int)this.mWinFlag);
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mRaceName, mRaceNameLen));
			binaryWriter.Write(this.mRivalWinItemID.ToArray());
			binaryWriter.Write(this.mRunRewardItemID.ToArray());
			for (int i = 0; i < 8; i++)
			{
				binaryWriter.Write(this.mRaceRegID[i]);
			}
			for (int j = 0; j < 8; j++)
			{
				binaryWriter.Write(this.mRegVal[j]);
			}
			binaryWriter.Write(this.mRivalWinPrize);
			binaryWriter.Write(this.mRivalWinEXP);
			binaryWriter.Write(this.mRivalWinGP);
			binaryWriter.Write(this.mRivalWinEP);
			binaryWriter.Write(this.mRivalLosePrize);
			binaryWriter.Write(this.mRivalLoseEXP);
			binaryWriter.Write(this.mRivalLoseGP);
			binaryWriter.Write(this.mRivalLoseEP);
			binaryWriter.Write(this.mRaceGrow);
			binaryWriter.Write(this.mHardMode);
			binaryWriter.Write(this.mRetryObject.ToArray());
			binaryWriter.Write(this.mOwnerGradeRaceType);
			binaryWriter.Write(this.mRaceLevel);
			binaryWriter.Write(this.mGhostMatchingLevel);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mCategory = br.ReadUInt16();
			this.mRaceID = br.ReadUInt16();
			this.mSpRaceID = br.ReadUInt32();
			this.mWinItem.FromBR(br);
			this.mPrize1st = br.ReadUInt32();
			this.mEXP1st = br.ReadUInt16();
			this.mGP1st = br.ReadUInt16();
			this.mEP1st = br.ReadUInt16();
			this.mDateFrom = br.ReadUInt64();
			this.mDateTwrd = br.ReadUInt64();
			this.mNeedObject.FromBR(br);
			// These casts take any int from the stream without checking it against the enum's
			// defined values.
			this.mLocked = (_NetTask.LockReason)br.ReadInt32();
			this.mWinFlag = (RacePlayFlag)br.ReadInt32();
			this.mRaceName = ConvUtil.Conv.GetString(br, mRaceNameLen);
			this.mRivalWinItemID.FromBR(br);
			this.mRunRewardItemID.FromBR(br);
			for (int i = 0; i < 8; i++)
			{
				this.mRaceRegID[i] = br.ReadUInt32();
			}
			for (int j = 0; j < 8; j++)
			{
				this.mRegVal[j] = br.ReadUInt32();
			}
			this.mRivalWinPrize = br.ReadUInt32();
			this.mRivalWinEXP = br.ReadUInt16();
			this.mRivalWinGP = br.ReadUInt16();
			this.mRivalWinEP = br.ReadUInt16();
			this.mRivalLosePrize = br.ReadUInt32();
			this.mRivalLoseEXP = br.ReadUInt16();
			this.mRivalLoseGP = br.ReadUInt16();
			this.mRivalLoseEP = br.ReadUInt16();
			this.mRaceGrow = br.ReadByte();
			this.mHardMode = br.ReadByte();
			this.mRetryObject.FromBR(br);
			this.mOwnerGradeRaceType = br.ReadByte();
			this.mRaceLevel = br.ReadByte();
			// mGhostMatchingLevel is the last byte of this record; in VsRaceInformation the reader
			// goes straight on to mDate after it.
			this.mGhostMatchingLevel = br.ReadByte();
		}
	}

	public class VsRaceInformation
	{
		public const int DATA_SIZE = 514;

		public RaceInformation mRaceInformation = new RaceInformation();

		public ulong mDate;

		public uint mUserID;

		public const int mUserNameLen = 32;

		public string mUserName = string.Empty;

		public HorseData mHorseData = new HorseData();

		/// <summary>
		/// The embedded RaceInformation is written in full first, then the date, user ID and name,
		/// then the horse data; FromBR reads them back in the same order on one reader.
		/// </summary>
		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mRaceInformation.ToArray());
			binaryWriter.Write(this.mDate);
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mUserName, mUserNameLen));
			binaryWriter.Write(this.mHorseData.ToArray());
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mRaceInformation.FromBR(br);
			this.mDate = br.ReadUInt64();
			this.mUserID = br.ReadUInt32();
			this.mUserName = ConvUtil.Conv.GetString(br, mUserNameLen);
			// mHorseData is allocated with the record, so this call fills it in place.
			this.mHorseData.FromBR(br);
		}
	}

	public class CategoryInformation
	{
		/// <summary>
		/// 1154 = 2 (category) + 1024 (comment) + 128 (banner URL), counting each string at its
		/// declared length.
		/// </summary>
		public const int DATA_SIZE = 1154;

		public ushort mCategory;

		public const int mCommentLen = 1024;

		public string mComment = string.Empty;

		public const int mBannerURLLen = 128;

		public string mBannerURL = string.Empty;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mCategory);
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mComment, mCommentLen));
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mBannerURL, mBannerURLLen));
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mCategory = br.ReadUInt16();
			this.mComment = ConvUtil.Conv.GetString(br, mCommentLen);
			this.mBannerURL = ConvUtil.Conv.GetString(br, mBannerURLLen);
		}
	}

	public class RaceRecord
	{
		/// <summary>
		/// 81 = 8 (horse ID) + 4 (user ID) + 4 (time) + 32 + 32 (the two names at their declared
		/// lengths) + 1 (ground type).
		/// </summary>
		public const int DATA_SIZE = 81;

		public ulong mHorseID;

		public uint mUserID;

		public uint mTime;

		public const int mUserNameLen = 32;

		public const int mHorseNameLen = 32;

		public string mUserName = string.Empty;

		public string mHorseName = string.Empty;

		public byte mGroundType;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mHorseID);
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(this.mTime);
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mUserName, mUserNameLen));
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mHorseName, mHorseNameLen));
			binaryWriter.Write(this.mGroundType);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mHorseID = br.ReadUInt64();
			this.mUserID = br.ReadUInt32();
			this.mTime = br.ReadUInt32();
			this.mUserName = ConvUtil.Conv.GetString(br, mUserNameLen);
			this.mHorseName = ConvUtil.Conv.GetString(br, mHorseNameLen);
			this.mGroundType = br.ReadByte();
		}
	}

	public class RaceResult
	{
		/// <summary>
		/// 70 = 8 (race number) + 4 (user) + 8 (horse) + eight uints (32) + three bytes + 4
		/// (difficulty as int) + 1 + 4 + 1 + 1 + 4 (signed jockey points).
		/// </summary>
		public const int DATA_SIZE = 70;

		public ulong mUniqueRaceNumber;

		public uint mUserID;

		public ulong mHorseID;

		public uint mRaceID;

		public uint mSpRaceID;

		public uint mRank;

		public uint mGoalTime;

		public uint mGrCondition;

		public uint mFavorite;

		public uint mCommentID;

		public uint mRewardInfoFlag;

		public byte mReliance;

		public byte mRaceCategory;

		public byte mOperationType;

		public RACE_DIFFICULTY_TYPE mRaceDifficulty;

		public byte mRivalHorseLevel;

		public uint mVsBonusWinCount;

		public byte mHorseLevelWinNum;

		public byte mHorseLevelLoseNum;

		/// <summary>
		/// This is the only signed field in the record; it is written as Int32 and read with
		/// ReadInt32, so negative values round-trip.
		/// </summary>
		public int mJockeyPointAdd;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mUniqueRaceNumber);
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(this.mHorseID);
			binaryWriter.Write(this.mRaceID);
			binaryWriter.Write(this.mSpRaceID);
			binaryWriter.Write(this.mRank);
			binaryWriter.Write(this.mGoalTime);
			binaryWriter.Write(this.mGrCondition);
			binaryWriter.Write(this.mFavorite);
			binaryWriter.Write(this.mCommentID);
			binaryWriter.Write(this.mRewardInfoFlag);
			binaryWriter.Write(this.mReliance);
			binaryWriter.Write(this.mRaceCategory);
			binaryWriter.Write(this.mOperationType);
			// The difficulty sits between single-byte fields but still takes 4 bytes as an int,
			// and FromBR reads it with ReadInt32 at the same spot.
			binaryWriter.Write((int)this.mRaceDifficulty);
			binaryWriter.Write(this.mRivalHorseLevel);
			binaryWriter.Write(this.mVsBonusWinCount);
			binaryWriter.Write(this.mHorseLevelWinNum);
			binaryWriter.Write(this.mHorseLevelLoseNum);
			binaryWriter.Write(this.mJockeyPointAdd);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mUniqueRaceNumber = br.ReadUInt64();
			this.mUserID = br.ReadUInt32();
			this.mHorseID = br.ReadUInt64();
			this.mRaceID = br.ReadUInt32();
			this.mSpRaceID = br.ReadUInt32();
			this.mRank = br.ReadUInt32();
			this.mGoalTime = br.ReadUInt32();
			this.mGrCondition = br.ReadUInt32();
			this.mFavorite = br.ReadUInt32();
			this.mCommentID = br.ReadUInt32();
			this.mRewardInfoFlag = br.ReadUInt32();
			this.mReliance = br.ReadByte();
			this.mRaceCategory = br.ReadByte();
			this.mOperationType = br.ReadByte();
			this.mRaceDifficulty = (RACE_DIFFICULTY_TYPE)br.ReadInt32();
			this.mRivalHorseLevel = br.ReadByte();
			this.mVsBonusWinCount = br.ReadUInt32();
			this.mHorseLevelWinNum = br.ReadByte();
			this.mHorseLevelLoseNum = br.ReadByte();
			this.mJockeyPointAdd = br.ReadInt32();
		}
	}

	public class RaceReward
	{
		/// <summary>
		/// 172 = five uints (20) + three 12-entry uint arrays (144) + mEventReward (4) +
		/// mJockeyPointAdd (4).
		/// </summary>
		public const int DATA_SIZE = 172;

		public uint mMoney;

		public uint mDP;

		public uint mEP;

		public uint mEXP;

		public uint mGP;

		public uint[] mItemID = new uint[12];

		public uint[] mItemNum = new uint[12];

		public uint[] mReason = new uint[12];

		public uint mEventReward;

		public int mJockeyPointAdd;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mMoney);
			binaryWriter.Write(this.mDP);
			binaryWriter.Write(this.mEP);
			binaryWriter.Write(this.mEXP);
			binaryWriter.Write(this.mGP);
			// The three arrays are written one after another rather than interleaved per item, so
			// entry i of mItemID, mItemNum and mReason sit 48 bytes apart in the output.
			for (int i = 0; i < 12; i++)
			{
				binaryWriter.Write(this.mItemID[i]);
			}
			for (int j = 0; j < 12; j++)
			{
				binaryWriter.Write(this.mItemNum[j]);
			}
			for (int k = 0; k < 12; k++)
			{
				binaryWriter.Write(this.mReason[k]);
			}
			binaryWriter.Write(this.mEventReward);
			binaryWriter.Write(this.mJockeyPointAdd);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mMoney = br.ReadUInt32();
			this.mDP = br.ReadUInt32();
			this.mEP = br.ReadUInt32();
			this.mEXP = br.ReadUInt32();
			this.mGP = br.ReadUInt32();
			for (int i = 0; i < 12; i++)
			{
				this.mItemID[i] = br.ReadUInt32();
			}
			for (int j = 0; j < 12; j++)
			{
				this.mItemNum[j] = br.ReadUInt32();
			}
			for (int k = 0; k < 12; k++)
			{
				this.mReason[k] = br.ReadUInt32();
			}
			this.mEventReward = br.ReadUInt32();
			this.mJockeyPointAdd = br.ReadInt32();
		}
	}

	public class RaceReviewParam
	{
		/// <summary>
		/// 15 = 4 (comment ID) + 2 (race ID) + five single bytes + 4 (previous horse power).
		/// </summary>
		public const int DATA_SIZE = 15;

		public uint mReviewCommentID;

		public ushort mRaceID;

		public byte mRank;

		public byte mFavorite;

		public byte mUpperRankCount;

		public byte mG1WinCount;

		public byte mG1UpperRankCount;

		public uint mPrevHorsePower;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mReviewCommentID);
			binaryWriter.Write(this.mRaceID);
			binaryWriter.Write(this.mRank);
			binaryWriter.Write(this.mFavorite);
			binaryWriter.Write(this.mUpperRankCount);
			binaryWriter.Write(this.mG1WinCount);
			binaryWriter.Write(this.mG1UpperRankCount);
			binaryWriter.Write(this.mPrevHorsePower);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mReviewCommentID = br.ReadUInt32();
			// mRaceID is 2 bytes here, while RaceResult stores its race ID in 4; each record reads
			// with its own width.
			this.mRaceID = br.ReadUInt16();
			this.mRank = br.ReadByte();
			this.mFavorite = br.ReadByte();
			this.mUpperRankCount = br.ReadByte();
			this.mG1WinCount = br.ReadByte();
			this.mG1UpperRankCount = br.ReadByte();
			this.mPrevHorsePower = br.ReadUInt32();
		}
	}

	public class LastRaceResultEntryOne
	{
		/// <summary>
		/// 15 = 4 (user ID) + 8 (horse ID) + three single bytes.
		/// </summary>
		public const int DATA_SIZE = 15;

		public uint mVsUserID;

		public ulong mVsHorseID;

		public byte mRank;

		public byte mFavorite;

		public byte mDiff;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mVsUserID);
			binaryWriter.Write(this.mVsHorseID);
			binaryWriter.Write(this.mRank);
			binaryWriter.Write(this.mFavorite);
			binaryWriter.Write(this.mDiff);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mVsUserID = br.ReadUInt32();
			this.mVsHorseID = br.ReadUInt64();
			this.mRank = br.ReadByte();
			this.mFavorite = br.ReadByte();
			this.mDiff = br.ReadByte();
		}
	}

	public class LastRaceResultEntry
	{
		/// <summary>
		/// 252 = 2 + 4 + 1 + 1 + sixteen 15-byte entries (240) + 4 for mDifficulty.
		/// </summary>
		public const int DATA_SIZE = 252;

		public LastRaceResultEntryOne[] mResult = new LastRaceResultEntryOne[16];

		public ushort mRaceID;

		public uint mTime1st;

		public byte mIsRecord;

		public byte mCategory;

		public RACE_DIFFICULTY_TYPE mDifficulty;

		public LastRaceResultEntry()
		{
			// All sixteen entries are created up front because FromBR reads into each one in
			// place.
			for (int i = 0; i < 16; i++)
			{
				this.mResult[i] = new LastRaceResultEntryOne();
			}
		}

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mRaceID);
			binaryWriter.Write(this.mTime1st);
			binaryWriter.Write(this.mIsRecord);
			binaryWriter.Write(this.mCategory);
			for (int i = 0; i < 16; i++)
			{
				binaryWriter.Write(this.mResult[i].ToArray());
			}
			// mDifficulty is declared before the entries but written after all sixteen of them, at
			// byte offset 248; FromBR reads it last to match.
			binaryWriter.Write((int)this.mDifficulty);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mRaceID = br.ReadUInt16();
			this.mTime1st = br.ReadUInt32();
			this.mIsRecord = br.ReadByte();
			this.mCategory = br.ReadByte();
			// There is no count field; all sixteen entries are always present in the bytes and
			// always read.
			for (int i = 0; i < 16; i++)
			{
				this.mResult[i].FromBR(br);
			}
			this.mDifficulty = (RACE_DIFFICULTY_TYPE)br.ReadInt32();
		}
	}

	public class LastRaceResultOne
	{
		/// <summary>
		/// 104 = 32 (horse name) + four single bytes + 4 (user ID) + 32 + 32 (user name and Twitter
		/// ID), counting each string at its declared length.
		/// </summary>
		public const int DATA_SIZE = 104;

		public const int mHorseNameLen = 32;

		public string mHorseName = string.Empty;

		public byte mRank;

		public byte mSexType;

		public byte mDiff;

		public byte mFavorite;

		public uint mUserID;

		public const int mUserNameLen = 32;

		public const int mTwitterIDLen = 32;

		public string mUserName = string.Empty;

		public string mTwitterID = string.Empty;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mHorseName, mHorseNameLen));
			binaryWriter.Write(this.mRank);
			binaryWriter.Write(this.mSexType);
			binaryWriter.Write(this.mDiff);
			binaryWriter.Write(this.mFavorite);
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mUserName, mUserNameLen));
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mTwitterID, mTwitterIDLen));
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mHorseName = ConvUtil.Conv.GetString(br, mHorseNameLen);
			this.mRank = br.ReadByte();
			this.mSexType = br.ReadByte();
			this.mDiff = br.ReadByte();
			this.mFavorite = br.ReadByte();
			this.mUserID = br.ReadUInt32();
			this.mUserName = ConvUtil.Conv.GetString(br, mUserNameLen);
			this.mTwitterID = ConvUtil.Conv.GetString(br, mTwitterIDLen);
		}
	}

	public class LastRaceResult
	{
		/// <summary>
		/// 1750 = 8 + 4 + 4 + 1 + 1 (18) + sixteen 104-byte results (1664) + 4 (difficulty) + 64
		/// (race name).
		/// </summary>
		public const int DATA_SIZE = 1750;

		public ulong mRaceNumber;

		public uint mRaceID;

		public uint mTime;

		public byte mIsRecord;

		public byte mCategory;

		public RACE_DIFFICULTY_TYPE mDifficulty;

		public const int mRaceNameLen = 64;

		public LastRaceResultOne[] mResult = new LastRaceResultOne[16];

		public string mRaceName = string.Empty;

		public LastRaceResult()
		{
			// The sixteen result slots are allocated here because FromBR fills each one in place.
			for (int i = 0; i < 16; i++)
			{
				this.mResult[i] = new LastRaceResultOne();
			}
		}

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mRaceNumber);
			binaryWriter.Write(this.mRaceID);
			binaryWriter.Write(this.mTime);
			binaryWriter.Write(this.mIsRecord);
			binaryWriter.Write(this.mCategory);
			for (int i = 0; i < 16; i++)
			{
				binaryWriter.Write(this.mResult[i].ToArray());
			}
			binaryWriter.Write((int)this.mDifficulty);
			// The race name is declared before the results array but is written last, at offset
			// 1686 after the difficulty, and FromBR reads it last as well.
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mRaceName, mRaceNameLen));
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mRaceNumber = br.ReadUInt64();
			this.mRaceID = br.ReadUInt32();
			this.mTime = br.ReadUInt32();
			this.mIsRecord = br.ReadByte();
			this.mCategory = br.ReadByte();
			// All sixteen result blocks are always read, since the layout has no entry count.
			for (int i = 0; i < 16; i++)
			{
				this.mResult[i].FromBR(br);
			}
			this.mDifficulty = (RACE_DIFFICULTY_TYPE)br.ReadInt32();
			this.mRaceName = ConvUtil.Conv.GetString(br, mRaceNameLen);
		}
	}
}
