/*
 * Request and reply packets for event-wide points and event-wide reward info. Requests carry the
 * user ID, and the info request also carries an event ID. Replies start with a PacketResult and
 * then hold either the event ID and a 64-bit point total, or a uint count. Each ToArray writes the
 * header and then the fields in order, and FromBR must read them back in that same order;
 * FromArray only feeds a BinaryReader to FromBR.
 */
namespace _NetTask
{
	using System.IO;

	public class GetEventOverAllPointReqPacket : PacketBase
	{
		public const int DATA_SIZE = 28;

		public uint mUserID;

		public GetEventOverAllPointReqPacket() : base(PACKET_ID.PACKET_ID_GET_EVENT_OVER_ALL_POINT_REQ, DATA_SIZE)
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

	public class GetEventOverAllPointRepPacket : PacketBase
	{
		/// <summary>
		/// 44 is the 32 of the result-only CvcRaceDataRepPacket plus 4 for mEventID and 8 for
		/// mOverAllPoint.
		/// </summary>
		public const int DATA_SIZE = 44;

		public PacketResult mServerResult = new PacketResult();

		public uint mEventID;

		/// <summary>
		/// This field is written as 8 bytes by BinaryWriter.Write(ulong) and read back with
		/// ReadUInt64; changing its type changes the packet length.
		/// </summary>
		public ulong mOverAllPoint;

		public GetEventOverAllPointRepPacket() : base(PACKET_ID.PACKET_ID_GET_EVENT_OVER_ALL_POINT_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(this.mEventID);
			bw.Write(this.mOverAllPoint);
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
			this.mEventID = br.ReadUInt32();
			this.mOverAllPoint = br.ReadUInt64();
		}
	}

	public class GetEventOverAllInfoReqPacket : PacketBase
	{
		/// <summary>
		/// 32 is the 28 of a request carrying only a user ID, plus 4 for mEventID.
		/// </summary>
		public const int DATA_SIZE = 32;

		public uint mUserID;

		public uint mEventID;

		public GetEventOverAllInfoReqPacket() : base(PACKET_ID.PACKET_ID_GET_EVENT_OVER_ALL_INFO_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			// Both IDs are 4-byte uints, so if the write order here and the read order in FromBR
			// differ, the two values swap without any error.
			bw.Write(this.mEventID);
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
			this.mEventID = br.ReadUInt32();
		}
	}

	public class GetEventOverAllInfoRepPacket : PacketBase
	{
		public uint mOverAllRewardDataLen;

		public PacketResult mServerResult = new PacketResult();

		public EventOverAllRewardData[] mOverAllRewardData = new EventOverAllRewardData[1];

		public const int DATA_SIZE = 44;

		public GetEventOverAllInfoRepPacket() : base(PACKET_ID.PACKET_ID_GET_EVENT_OVER_ALL_INFO_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			// After the result, only the count is written; FromBR reads it back at the same
			// position.
			bw.Write(this.mOverAllRewardDataLen);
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
			this.mOverAllRewardDataLen = br.ReadUInt32();
		}
	}
}
