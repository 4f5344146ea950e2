/*
 * Mission request and reply packets. Each ToArray writes the PacketBase header from base.ToArray()
 * and then its own fields in a fixed order with BinaryWriter, and each FromBR reads the header
 * with base.FromBR and then the same fields in the same order. FromArray only wraps the byte array
 * in a BinaryReader and passes it to FromBR, so FromBR alone defines the read layout. The reward
 * reply carries five ObjectData entries. The two list replies carry a PacketResult followed by a
 * 4-byte uint count.
 */
namespace _NetTask
{
	using System.IO;

	/// <summary>
	/// Its constructor calls the parameterless PacketBase constructor, so no packet ID or DATA_SIZE
	/// is passed to the base here, unlike the request classes in this file.
	/// </summary>
	public class GetMissionInfoRepPacket : PacketBase
	{
		public uint mMissionInfosLen;

		public PacketResult mServerResult = new PacketResult();

		public MissionInfo[] mMissionInfos = new MissionInfo[1];

		public const int DATA_SIZE = 870;

		public GetMissionInfoRepPacket()
		{
		}

		public override byte[] ToArray()
		{
			// DATA_SIZE only sets the stream's starting capacity. MemoryStream grows as needed,
			// and its ToArray returns exactly the bytes written, so the result length follows the
			// fields written and not this constant.
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			// The layout is header, result, then the count; FromBR reads these three in the same
			// order.
			bw.Write(this.mMissionInfosLen);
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
			this.mMissionInfosLen = br.ReadUInt32();
		}
	}

	public class ReceiveMissionRewardReqPacket : PacketBase
	{
		public uint mUserID;

		public uint mMissionID;

		/// <summary>
		/// 32 is 4 more than the 28 of UserMissionStatusReqPacket, whose only field after the
		/// header is one uint; those 4 bytes are mMissionID.
		/// </summary>
		public const int DATA_SIZE = 32;

		public ReceiveMissionRewardReqPacket() : base(PACKET_ID.PACKET_ID_RECEIVE_MISSION_REWARD_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mMissionID);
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
			this.mMissionID = br.ReadUInt32();
		}
	}

	public class ReceiveMissionRewardRepPacket : PacketBase
	{
		public PacketResult mServerResult = new PacketResult();

		public ObjectData[] mReward = new ObjectData[5];

		/// <summary>
		/// 62 is 30 more than the 32 of CvcRaceDataRepPacket, which holds only the header and a
		/// PacketResult; the 30 covers the five reward entries.
		/// </summary>
		public const int DATA_SIZE = 62;

		public ReceiveMissionRewardRepPacket() : base(PACKET_ID.PACKET_ID_RECEIVE_MISSION_REWARD_REP, DATA_SIZE)
		{
			// Every slot must be filled because ToArray and FromBR call a method on each element,
			// and a null slot would throw NullReferenceException.
			for (int i = 0; i < 5; i++)
			{
				this.mReward[i] = new ObjectData();
			}
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			// The bound 5 must stay equal to the mReward length set in the field initializer and
			// the constructor, or writes and reads fall out of step.
			for (int i = 0; i < 5; i++)
			{
				bw.Write(this.mReward[i].ToArray());
			}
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
			for (int i = 0; i < 5; i++)
			{
				this.mReward[i].FromBR(br);
			}
		}
	}

	public class UserMissionStatusReqPacket : PacketBase
	{
		public uint mUserID;

		public const int DATA_SIZE = 28;

		public UserMissionStatusReqPacket() : base(PACKET_ID.PACKET_ID_USER_MISSION_STATUS_REQ, DATA_SIZE)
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

	public class UserMissionStatusRepPacket : PacketBase
	{
		public uint mMissionInfoCoreLen;

		public PacketResult mServerResult = new PacketResult();

		public MissionInfoCore[] mMissionStatus = new MissionInfoCore[1];

		public const int DATA_SIZE = 69;

		/// <summary>
		/// This constructor also uses the parameterless base constructor.
		/// </summary>
		public UserMissionStatusRepPacket()
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(this.mMissionInfoCoreLen);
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
			// The count is read as a 4-byte uint straight after mServerResult, mirroring ToArray.
			this.mMissionInfoCoreLen = br.ReadUInt32();
		}
	}
}
