/*
 * Serializes the hasten-growth request and reply to and from little-endian binary in a fixed field
 * order. Each ToArray writes the base packet's bytes first and then its fields in one set
 * sequence. The matching FromBR calls base.FromBR and then reads the same fields in the same
 * sequence, so the two methods must be changed together. FromArray only wraps a byte array in a
 * reader and hands it to FromBR.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	public class HastenGrowthReqPacket : PacketBase
	{
		public const int DATA_SIZE = 66;

		public uint			mUserID;		// u32
		public ulong		mHorseID;		// u64
		public uint			mFacilityID;	// u32
		public ushort		mFeedID;		// u16
		public ObjectData[]	mNeedObj;		// ObjectData

		public HastenGrowthReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_HASTEN_GROWTH_REQ, DATA_SIZE)
		{
			// ToArray and FromBR both index slots 0 to 3, so any replacement array needs at least
			// four non-null entries or the loops throw.
			mNeedObj = new ObjectData[4];
			for (int i = 0; i < 4; i++)
			{
				mNeedObj[i] = new ObjectData();
			}
		}

		public override byte[] ToArray()
		{
			// DATA_SIZE is only the stream's starting capacity, which grows as needed; the
			// returned array is exactly as long as what was written.
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(mHorseID);
			bw.Write(mFacilityID);
			bw.Write(mFeedID);
			for (int i = 0; i < 4; i++)
			{
				bw.Write(mNeedObj[i].ToArray());
			}

			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			// Read order matches ToArray: a 4-byte user, an 8-byte horse, a 4-byte facility and a
			// 2-byte feed, 18 bytes in all before the four ObjectData blocks.
			mUserID = br.ReadUInt32();
			mHorseID = br.ReadUInt64();
			mFacilityID = br.ReadUInt32();
			mFeedID = br.ReadUInt16();
			for (int i = 0; i < 4; i++)
			{
				mNeedObj[i].FromBR(br);
			}
		}
	}

	public class HastenGrowthRepPacket : PacketBase
	{
		public const int DATA_SIZE = 819;

		public uint					mTrainingResult;		// u32
		public uint					mTaste;					// u32

		public PacketResult			mServerResult;			// PacketResult
		public HorseData			mTrainingHorseData;		// HorseData
		public HorseData			mFeedHorseData;			// HorseData
		public HorseData			mRaceHorseData;			// HorseData
		public GamePoint			mGamePoint;				// GamePoint
		
		public HastenGrowthRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_HASTEN_GROWTH_REP, DATA_SIZE)
		{
			mServerResult = new PacketResult();
			mTrainingHorseData = new HorseData();
			mFeedHorseData = new HorseData();
			mRaceHorseData = new HorseData();
			mGamePoint = new GamePoint();
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			// Wire order differs from declaration order: result, training result, training horse,
			// taste, feed horse, race horse, game point. FromBR reads in this same sequence.
			bw.Write(mTrainingResult);
			bw.Write(mTrainingHorseData.ToArray());
			bw.Write(mTaste);
			bw.Write(mFeedHorseData.ToArray());
			bw.Write(mRaceHorseData.ToArray());
			bw.Write(mGamePoint.ToArray());

			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			mTrainingResult = br.ReadUInt32();
			mTrainingHorseData.FromBR(br);
			mTaste = br.ReadUInt32();
			mFeedHorseData.FromBR(br);
			mRaceHorseData.FromBR(br);
			mGamePoint.FromBR(br);
		}
	}
}
