/*
 * System flag and versus-data packets. The flag request sends a user ID, and its reply returns a
 * result, four signed one-byte flags and a uint. The versus-data request sends a user ID and a
 * 64-bit mDay, and its reply returns a result, three DMatchBlock entries and a uint count. Each
 * ToArray begins with base.ToArray() and each FromBR with base.FromBR, so the header comes first
 * in both directions.
 */
namespace _NetTask
{
	using System.IO;

	public class systemFlagReqPacket : PacketBase
	{
		public const int DATA_SIZE = 28;

		public uint mUserID;

		public systemFlagReqPacket() : base(PACKET_ID.PACKET_ID_SYSTEM_FLAG_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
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
		}
	}

	public class systemFlagRepPacket : PacketBase
	{
		/// <summary>
		/// 40 is 32 for the header and result, plus four 1-byte flags and the 4-byte
		/// mFreeplayLimitExp.
		/// </summary>
		public const int DATA_SIZE = 40;

		public PacketResult mServerResult = new PacketResult();

		public sbyte mChatFlag;

		public sbyte mVsDataFlag;

		public sbyte mEpAutoraceOnly;

		public sbyte mModeAutoConvertFlag;

		public uint mFreeplayLimitExp;

		public systemFlagRepPacket() : base(PACKET_ID.PACKET_ID_SYSTEM_FLAG_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			// Each flag is written as a single sbyte, so together the four take 4 bytes before the
			// uint. ReadSByte in FromBR restores the sign.
			bw.Write(this.mChatFlag);
			bw.Write(this.mVsDataFlag);
			bw.Write(this.mEpAutoraceOnly);
			bw.Write(this.mModeAutoConvertFlag);
			bw.Write(this.mFreeplayLimitExp);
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
			this.mChatFlag = br.ReadSByte();
			this.mVsDataFlag = br.ReadSByte();
			this.mEpAutoraceOnly = br.ReadSByte();
			this.mModeAutoConvertFlag = br.ReadSByte();
			this.mFreeplayLimitExp = br.ReadUInt32();
		}
	}

	public class FetchVsDataResultReqPacket : PacketBase
	{
		public const int DATA_SIZE = 36;

		public uint mUserID;

		/// <summary>
		/// mDay is written as 8 bytes, so DATA_SIZE 36 is 28 plus this field.
		/// </summary>
		public ulong mDay;

		public FetchVsDataResultReqPacket() : base(PACKET_ID.PACKET_ID_FETCH_VS_DATA_RESULT_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mDay);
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
			this.mDay = br.ReadUInt64();
		}
	}

	public class FetchVsDataResultRepPacket : PacketBase
	{
		public const int DATA_SIZE = 385;

		public PacketResult mServerResult = new PacketResult();

		public DMatchBlock[] mBlock = new DMatchBlock[3];

		public uint mVsDataResultLen;

		public VsDataResult[] mVsDataResult = new VsDataResult[1];

		/// <summary>
		/// This constructor uses the parameterless base constructor and only creates the three
		/// blocks.
		/// </summary>
		public FetchVsDataResultRepPacket()
		{
			for (int i = 0; i < 3; i++)
			{
				// All three blocks must exist because ToArray and FromBR call into each one, with
				// the same loop bound of 3.
				this.mBlock[i] = new DMatchBlock();
			}
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			for (int i = 0; i < 3; i++)
			{
				bw.Write(this.mBlock[i].ToArray());
			}
			// The count goes after the three blocks, and FromBR reads it at the same position.
			bw.Write(this.mVsDataResultLen);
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
			for (int i = 0; i < 3; i++)
			{
				this.mBlock[i].FromBR(br);
			}
			this.mVsDataResultLen = br.ReadUInt32();
		}
	}
}
