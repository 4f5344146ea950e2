/*
 * Holds request and reply packets for versus race rides, fetching ride data, versus opponents,
 * quest data, and WR entries, results and replays. Each class follows one pattern: the constructor
 * passes an ID and size to the base and allocates nested objects and fixed-count arrays. ToArray
 * writes the base bytes and then the fields in wire order, and FromBR reads the same sequence into
 * the existing objects. Nested types serialize themselves, so each layout depends on their own
 * ToArray and FromBR staying in step. Two reply classes use the base's parameterless constructor
 * instead.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// Reply to a ride request: a server result, a 64-bit race number and game points.
	/// </summary>
	public class RequestRaceRideRepPacket : PacketBase
	{
		public const int DATA_SIZE = 4 + 12 + 8 + 60; // 84

		public ulong			mUniqueRaceNumber;	// u64
		public PacketResult		mServerResult;		// PacketResult
		public GamePoint		mGamePoint;			// GamePoint

		public RequestRaceRideRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_REQUEST_RACE_RIDE_REP, DATA_SIZE)
		{
			mServerResult	= new PacketResult();
			mGamePoint		= new GamePoint();
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			// The result precedes the race number on the wire even though the field is declared
			// later, and FromBR keeps this order.
			bw.Write(mServerResult.ToArray());
			bw.Write(mUniqueRaceNumber);
			bw.Write(mGamePoint.ToArray());

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		/// <summary>
		/// FromBR fills the objects allocated in the constructor in place, so those allocations
		/// must exist before any read.
		/// </summary>
		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			mUniqueRaceNumber = br.ReadUInt64();
			mGamePoint.FromBR(br);
		}
	}

	/// <summary>
	/// Asks for one race's ride data by user ID and 64-bit race-data ID, 4+8 = 12 payload bytes
	/// after the base part.
	/// </summary>
	public class FetchRideReqDataReqPacket : PacketBase
	{
		public const int DATA_SIZE = 4 + 8 + 24; // 36

		public uint		mUserID;	// u32
		public ulong	mRaceDataID;// u64

		public FetchRideReqDataReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_RIDE_REQ_DATA_REQ, DATA_SIZE)
		{

		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(mRaceDataID);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID = br.ReadUInt32();
			mRaceDataID = br.ReadUInt64();
		}
	}

	/// <summary>
	/// Carries a full ride's data: the result, the race program, sixteen per-user records and an
	/// 18047-byte raw block, in that order.
	/// </summary>
	public class FetchRideReqDataRepPacket : PacketBase
	{
		public const int DATA_SIZE = 27136;

		public PacketResult		mServerResult;		// PacketResult
		public RaceInformation	mRaceProgram;		// RaceInformation

		public RaceUserData[]	mRaceUserData;		// RaceUserData

		public byte[]			mRaceInitData;		// u8

		public FetchRideReqDataRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_RIDE_REQ_DATA_REP, DATA_SIZE)
		{
			mServerResult = new PacketResult();
			mRaceProgram = new RaceInformation();
			// All sixteen slots are always serialized, so every one must be non-null; a smaller
			// replacement array makes ToArray or FromBR throw.
			mRaceUserData = new RaceUserData[16];
			for (int i = 0; i < 16; i++)
				mRaceUserData[i] = new RaceUserData();
			// Both loops rely on this fixed length. FromBR overwrites this same array in place
			// rather than allocating a new one.
			mRaceInitData = new byte[18047];
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(mRaceProgram.ToArray());
			for (int i = 0; i < 16; i++)
			{
				bw.Write(mRaceUserData[i].ToArray());
			}
			// Writing one byte at a time gives the same bytes as writing the array at once,
			// provided it holds at least 18047 elements; elements past that are not sent.
			for (int i = 0; i < 18047; i++)
				bw.Write(mRaceInitData[i]);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			// FromArray disposes the reader and its stream once FromBR returns, and any bytes
			// beyond the layout are ignored.
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			mRaceProgram.FromBR(br);
			for (int i = 0; i < 16; i++)
			{
				mRaceUserData[i].FromBR(br);
			}
			// A reply shorter than the full layout makes ReadByte throw EndOfStreamException
			// partway through, leaving earlier fields already overwritten.
			for (int i = 0; i < 18047; i++)
				mRaceInitData[i] = br.ReadByte();
		}
	}

	/// <summary>
	/// Requests versus opponents for a user's horse, with the user ID written before the horse ID.
	/// </summary>
	public class FetchVsUsersReqPacket : PacketBase
	{
		public const int DATA_SIZE = 4 + 8 + 24; // 36 

		public uint		mUserID;	// u32
		public ulong	mHorseID;	// u64

		public FetchVsUsersReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_VS_USERS_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(mHorseID);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID = br.ReadUInt32();
			mHorseID = br.ReadUInt64();
		}
	}

	/// <summary>
	/// Reply listing versus opponents; only the result and the count mMatchInfoLen are serialized
	/// here.
	/// </summary>
	public class FetchVsUsersRepPacket : PacketBase
	{
		public const int DATA_SIZE = 1090;

		public uint					mMatchInfoLen;		// u32
		public PacketResult			mServerResult;		// PacketResult

		public MatchInfo[]			mMatchInfo;			// MatchInfo

		/// <summary>
		/// No ID or size is passed, so the base's parameterless constructor supplies whatever ID
		/// and size it sets.
		/// </summary>
		public FetchVsUsersRepPacket()
		{
			mServerResult = new PacketResult();
			// The single slot starts null, and neither ToArray nor FromBR touches mMatchInfo, so
			// it stays null unless other code assigns it.
			mMatchInfo = new MatchInfo[1];
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(mMatchInfoLen);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			// After FromBR, mMatchInfoLen holds the received count while mMatchInfo is left as it
			// was.
			mMatchInfoLen = br.ReadUInt32();
		}
	}

	// クエストに関する情報取得.
	public class UpdateQuestDataReqPacket : PacketBase
	{
		public const int DATA_SIZE = 28;

		public uint		mUserID;	// u32

		/// <summary>
		/// The request payload is only the 4-byte user ID after the base part.
		/// </summary>
		public UpdateQuestDataReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_UPDATE_QUEST_DATA_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID = br.ReadUInt32();
		}
	}

	// クエストに関する情報取得.
	public class UpdateQuestDataRepPacket : PacketBase
	{
		public const int DATA_SIZE = 124;

		public uint					mPresentBoxNum;		// u32
		public uint					mQuestDataLen;		// u32

		public PacketResult			mServerResult;		// PacketResult

		public ObjectData[]			mReceiveObject;		// ObjectData

		public QuestData[]			mQuestData;			// QuestData

		/// <summary>
		/// Like FetchVsUsersRepPacket, this uses the base's parameterless constructor, so its ID
		/// and size come from the base.
		/// </summary>
		public UpdateQuestDataRepPacket()
		{
			mServerResult = new PacketResult();
			// The four ObjectData slots are filled because both loops serialize exactly four;
			// mQuestData's one slot stays null and is never serialized.
			mReceiveObject = new ObjectData[4];
			mQuestData = new QuestData[1];
			for (int i = 0; i < 4; i++)
			{
				mReceiveObject[i] = new ObjectData();
			}
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			for (int i = 0; i < 4; i++)
			{
				bw.Write(mReceiveObject[i].ToArray());
			}
			// The two counts follow the four objects, and FromBR reads them in the same order.
			bw.Write(mPresentBoxNum);
			bw.Write(mQuestDataLen);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			for (int i = 0; i < 4; i++)
			{
				mReceiveObject[i].FromBR(br);
			}
			mPresentBoxNum = br.ReadUInt32();
			mQuestDataLen = br.ReadUInt32();
		}
	}

	/// <summary>
	/// Request carrying a user ID, a 64-bit ghost ID and a WR count, 4+8+4 = 16 payload bytes
	/// written after the base part in that order.
	/// </summary>
	public class EntryWRReqPacket : PacketBase
	{
		public const int DATA_SIZE = 4 + 16 + 20; // 40

		public uint		mUserID;		// u32
		public ulong	mGhostID;		// u64
		public uint		mWRCount;		// u32

		public EntryWRReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_ENTRY_WR_REQ, DATA_SIZE)
		{

		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(mGhostID);
			bw.Write(mWRCount);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID		= br.ReadUInt32();
			mGhostID	= br.ReadUInt64();
			mWRCount	= br.ReadUInt32();
		}
	}

	/// <summary>
	/// Reply with the result and a single WREntryData, each serialized by its own type.
	/// </summary>
	public class EntryWRRepPacket : PacketBase
	{
		public const int DATA_SIZE = 158;

		public PacketResult			mServerResult;		// PacketResult
		public WREntryData			mWREntry;			// WREntryData

		public EntryWRRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_ENTRY_WR_REP, DATA_SIZE)
		{
			mServerResult = new PacketResult();
			mWREntry = new WREntryData();
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(mWREntry.ToArray());

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			mWREntry.FromBR(br);
		}
	}

	/// <summary>
	/// Request naming race data by user ID and 64-bit race-data ID. Its payload layout matches
	/// FetchRideReqDataReqPacket and differs only in packet ID.
	/// </summary>
	public class FetchWREntryRaceDataReqPacket : PacketBase
	{
		public const int DATA_SIZE = 4 + 24 + 8; // 36

		public uint		mUserID;		// u32
		public ulong	mRaceDataID;	// u64

		public FetchWREntryRaceDataReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_WRENTRY_RACE_DATA_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(mRaceDataID);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID		= br.ReadUInt32();
			mRaceDataID = br.ReadUInt64();
		}
	}

	/// <summary>
	/// Reply holding the result followed by one WREntryRaceData.
	/// </summary>
	public class FetchWREntryRaceDataRepPacket : PacketBase
	{
		public const int DATA_SIZE = 26911;

		public PacketResult			mServerResult;		// PacketResult
		public WREntryRaceData		mEntryRaceData;		// WREntryRaceData

		public FetchWREntryRaceDataRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_WRENTRY_RACE_DATA_REP, DATA_SIZE)
		{
			mServerResult = new PacketResult();
			mEntryRaceData = new WREntryRaceData();
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(mEntryRaceData.ToArray());

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			mEntryRaceData.FromBR(br);
		}
	}

	/// <summary>
	/// Request made of two 4-byte values, user ID then WR count, 8 payload bytes.
	/// </summary>
	public class FetchWRResultReqPacket : PacketBase
	{
		public const int DATA_SIZE = 24 + 8; // 32

		public uint		mUserID;		// u32
		public uint		mWRCount;		// u32

		public FetchWRResultReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_WRRESULT_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(mWRCount);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID		= br.ReadUInt32();
			mWRCount	= br.ReadUInt32();
		}
	}

	public class FetchWRResultRepPacket : PacketBase
	{
		public const int DATA_SIZE = 716;

		public PacketResult			mServerResult;				// PacketResult
		public WRResult[]			mWRResult;					// WRResult

		public FetchWRResultRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_WRRESULT_REP, DATA_SIZE)
		{
			mServerResult = new PacketResult();
			// Four WRResult slots are serialized in index order, so each must be non-null.
			mWRResult = new WRResult[4];
			for (int i = 0; i < 4; i++)
			{
				mWRResult[i] = new WRResult();
			}
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			for (int i = 0; i < 4; i++)
			{
				bw.Write(mWRResult[i].ToArray());
			}

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			for (int i = 0; i < 4; i++)
			{
				mWRResult[i].FromBR(br);
			}
		}
	}

	/// <summary>
	/// Request naming one replay: user, WR count, mPrelim and race number as 4-byte values, then a
	/// 64-bit race-data ID, 4+4+4+4+8 = 24 payload bytes in this order.
	/// </summary>
	public class FetchWRResultReplayReqPacket : PacketBase
	{
		public const int DATA_SIZE = 48;

		public uint		mUserID;		// u32
		public uint		mWRCount;		// u32
		public uint		mPrelim;		// u32
		public uint		mRaceNum;		// u32
		public ulong	mRaceDataID;	// u64

		public FetchWRResultReplayReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_WRRESULT_REPLAY_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(mWRCount);
			bw.Write(mPrelim);
			bw.Write(mRaceNum);
			bw.Write(mRaceDataID);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID		= br.ReadUInt32();
			mWRCount	= br.ReadUInt32();
			mPrelim		= br.ReadUInt32();
			mRaceNum	= br.ReadUInt32();
			mRaceDataID	= br.ReadUInt64();
		}
	}

	/// <summary>
	/// Reply with the result and one WRResultReplay.
	/// </summary>
	public class FetchWRResultReplayRepPacket : PacketBase
	{
		public const int DATA_SIZE = 18399;

		public PacketResult			mServerResult;		// PacketResult
		public WRResultReplay		mWRResult;			// WRResultReplay

		public FetchWRResultReplayRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_WRRESULT_REPLAY_REP, DATA_SIZE)
		{
			mServerResult = new PacketResult();
			mWRResult = new WRResultReplay();
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(mWRResult.ToArray());

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			mWRResult.FromBR(br);
		}
	}

	/// <summary>
	/// Request carrying only the user ID.
	/// </summary>
	public class FetchWREntryReqPacket : PacketBase
	{
		public const int DATA_SIZE = 4 + 24; // 28

		public uint		mUserID;		// u32

		public FetchWREntryReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_WRENTRY_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID = br.ReadUInt32();
		}
	}

	public class FetchWREntryRepPacket : PacketBase
	{
		public const int DATA_SIZE = 284;

		public PacketResult			mServerResult;				// PacketResult
		public WREntryData[]		mWREntry;					// WREntryData

		public FetchWREntryRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_FETCH_WRENTRY_REP, DATA_SIZE)
		{
			mServerResult = new PacketResult();
			// Two slots are serialized in index order; changing the count means changing the
			// constructor, ToArray and FromBR loops together.
			mWREntry = new WREntryData[2];
			for (int i = 0; i < 2; i++)
			{
				mWREntry[i] = new WREntryData();
			}
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			for (int i = 0; i < 2; i++)
			{
				bw.Write(mWREntry[i].ToArray());
			}

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			for (int i = 0; i < 2; i++)
			{
				// Each nested FromBR consumes its own bytes from the shared reader, so the second
				// entry starts where the first ends.
				mWREntry[i].FromBR(br);
			}
		}
	}
}
