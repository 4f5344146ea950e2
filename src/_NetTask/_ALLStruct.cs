/*
 * Defines fixed-size binary records, each with the same ToArray, FromArray and FromBR methods.
 * Writers emit fields little-endian in a fixed order, and nested records append their own ToArray
 * output. Readers pass one BinaryReader through every nested FromBR, so read order must equal
 * write order. WREntryData embeds WRInfo; WRResult embeds WREntryData, a WRResultOne and four
 * ObjectData rewards. WREntryRaceData and WRResultReplay each pair an 18047-byte uninterpreted
 * block with sixteen per-entry records.
 */
using ConvUtil;
using System.IO;
using System.Text;

namespace _NetTask
{
	public class CvCInfo
	{
		/// <summary>
		/// 8 + 8 + 4 + 2 + 1 + 1 = 24.
		/// </summary>
		public const int DATA_SIZE = 24;

		public ulong mEntryStart;

		public ulong mEntryEnd;

		public uint mCvCCount;

		public ushort mRaceID;

		public byte mLeague;

		public byte mType;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mEntryStart);
			binaryWriter.Write(this.mEntryEnd);
			binaryWriter.Write(this.mCvCCount);
			binaryWriter.Write(this.mRaceID);
			binaryWriter.Write(this.mLeague);
			binaryWriter.Write(this.mType);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mEntryStart = br.ReadUInt64();
			this.mEntryEnd = br.ReadUInt64();
			this.mCvCCount = br.ReadUInt32();
			this.mRaceID = br.ReadUInt16();
			this.mLeague = br.ReadByte();
			this.mType = br.ReadByte();
		}
	}

	public class WRInfo
	{
		/// <summary>
		/// 8 × 3 + 4 + 64 name bytes + 2 = 94.
		/// </summary>
		public const int DATA_SIZE = 94;

		public ulong mEntryStart;

		public ulong mEntryEnd;

		public ulong mFinalDateTime;

		public uint mWRCount;

		public const int mNameLen = 64;

		public string mName = string.Empty;

		public ushort mRaceID;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mEntryStart);
			binaryWriter.Write(this.mEntryEnd);
			binaryWriter.Write(this.mFinalDateTime);
			binaryWriter.Write(this.mWRCount);
			binaryWriter.Write(ConvUtil.Conv.StringToByte(this.mName, mNameLen));
			binaryWriter.Write(this.mRaceID);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mEntryStart = br.ReadUInt64();
			this.mEntryEnd = br.ReadUInt64();
			this.mFinalDateTime = br.ReadUInt64();
			this.mWRCount = br.ReadUInt32();
			// The layout gives mName exactly mNameLen bytes between mWRCount and mRaceID, on both
			// write and read.
			this.mName = ConvUtil.Conv.GetString(br, mNameLen);
			this.mRaceID = br.ReadUInt16();
		}
	}

	public class WREntryData
	{
		/// <summary>
		/// 94 + 32 = 126. On the byte stream this record's own 32 bytes come first and the embedded
		/// WRInfo follows.
		/// </summary>
		public const int DATA_SIZE = WRInfo.DATA_SIZE + 8 + 8 + 8 + 4 + 4;

		public ulong mHorseID;

		public ulong mGhostID;

		public ulong mRaceDataID;

		public uint mPreliminary;

		public uint mRaceNum;

		public WRInfo mWRInfo = new WRInfo();

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mHorseID);
			binaryWriter.Write(this.mGhostID);
			binaryWriter.Write(this.mRaceDataID);
			binaryWriter.Write(this.mPreliminary);
			binaryWriter.Write(this.mRaceNum);
			binaryWriter.Write(this.mWRInfo.ToArray());
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mHorseID = br.ReadUInt64();
			this.mGhostID = br.ReadUInt64();
			this.mRaceDataID = br.ReadUInt64();
			this.mPreliminary = br.ReadUInt32();
			this.mRaceNum = br.ReadUInt32();
			this.mWRInfo.FromBR(br);
		}
	}

	public class WREntryRaceData
	{
		/// <summary>
		/// 18047 raw bytes plus sixteen RaceUserData blocks. The constant leaves 8832 bytes, 552
		/// per user.
		/// </summary>
		public const int DATA_SIZE = 26879;

		/// <summary>
		/// Copied byte by byte without interpretation. The array must hold at least 18047 bytes, or
		/// the loops index past its end.
		/// </summary>
		public byte[] mRaceInitData = new byte[18047];

		public RaceUserData[] mRaceUser = new RaceUserData[16];

		public WREntryRaceData()
		{
			for (int i = 0; i < 16; i++)
			{
				this.mRaceUser[i] = new RaceUserData();
			}
		}

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int i = 0; i < 18047; i++)
			{
				binaryWriter.Write(this.mRaceInitData[i]);
			}
			for (int j = 0; j < 16; j++)
			{
				binaryWriter.Write(this.mRaceUser[j].ToArray());
			}
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			// The raw block is read first, then each RaceUserData in index order, matching
			// ToArray.
			for (int i = 0; i < 18047; i++)
			{
				this.mRaceInitData[i] = br.ReadByte();
			}
			for (int j = 0; j < 16; j++)
			{
				this.mRaceUser[j].FromBR(br);
			}
		}
	}

	public class WRResultOne
	{
		/// <summary>
		/// 8 + 4 + 4 + 4 single bytes = 20. mPadding is written and read like any other field.
		/// </summary>
		public const int DATA_SIZE = 8 + 4 + 4 + 1 + 1 + 1 + 1;

		public ulong mHorseID;

		public uint mUserID;

		public uint mTime;

		public byte mResult;

		public byte mDiffEnum;

		public byte mFavorite;

		public byte mPadding;

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mHorseID);
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(this.mTime);
			binaryWriter.Write(this.mResult);
			binaryWriter.Write(this.mDiffEnum);
			binaryWriter.Write(this.mFavorite);
			binaryWriter.Write(this.mPadding);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mHorseID = br.ReadUInt64();
			this.mUserID = br.ReadUInt32();
			this.mTime = br.ReadUInt32();
			this.mResult = br.ReadByte();
			this.mDiffEnum = br.ReadByte();
			this.mFavorite = br.ReadByte();
			this.mPadding = br.ReadByte();
		}
	}

	public class WRResult
	{
		/// <summary>
		/// 126 (mEntryData) + 20 (mResult) + rewards + 1 (mReceived). The constant leaves 24 bytes
		/// for the four ObjectData blocks.
		/// </summary>
		public const int DATA_SIZE = 171;

		/// <summary>
		/// Declared first but serialized last, after the four rewards.
		/// </summary>
		public byte mReceived;

		public WREntryData mEntryData = new WREntryData();

		public WRResultOne mResult = new WRResultOne();

		public ObjectData[] mReward = new ObjectData[4];

		/// <summary>
		/// FromBR fills existing ObjectData instances, so all four slots must be created here.
		/// </summary>
		public WRResult()
		{
			for (int i = 0; i < 4; i++)
			{
				this.mReward[i] = new ObjectData();
			}
		}

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.mEntryData.ToArray());
			binaryWriter.Write(this.mResult.ToArray());
			for (int i = 0; i < 4; i++)
			{
				binaryWriter.Write(this.mReward[i].ToArray());
			}
			binaryWriter.Write(this.mReceived);
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.mEntryData.FromBR(br);
			this.mResult.FromBR(br);
			for (int i = 0; i < 4; i++)
			{
				this.mReward[i].FromBR(br);
			}
			this.mReceived = br.ReadByte();
		}
	}

	public class WRResultReplay
	{
		/// <summary>
		/// 16 × 20 + 18047 = 18367. Unlike WREntryRaceData, the per-entry records precede the raw
		/// block here.
		/// </summary>
		public const int DATA_SIZE = 18367;

		public WRResultOne[] mResult = new WRResultOne[16];

		public byte[] mRaceInitData = new byte[18047];

		public WRResultReplay()
		{
			for (int i = 0; i < 16; i++)
			{
				this.mResult[i] = new WRResultOne();
			}
		}

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int i = 0; i < 16; i++)
			{
				binaryWriter.Write(this.mResult[i].ToArray());
			}
			for (int j = 0; j < 18047; j++)
			{
				binaryWriter.Write(this.mRaceInitData[j]);
			}
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			// Reads the sixteen results first, then the raw block, mirroring ToArray.
			for (int i = 0; i < 16; i++)
			{
				this.mResult[i].FromBR(br);
			}
			for (int j = 0; j < 18047; j++)
			{
				this.mRaceInitData[j] = br.ReadByte();
			}
		}
	}
}
