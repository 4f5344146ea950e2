/*
 * Serializes a heartbeat. The request sends only a user ID after the PacketBase part, and the
 * reply returns a server result plus a 64-bit server time. Both classes pass their own packet ID
 * and DATA_SIZE to the base, and FromBR reads the fields in the order ToArray writes them.
 */
using System.IO;

namespace _NetTask
{
	public class HeartBeatReqPacket : PacketBase
	{
		public const int	DATA_SIZE	= 28;

		public uint			mUserID;

		public HeartBeatReqPacket() : base(PACKET_ID.PACKET_ID_HEART_BEAT_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mUserID);

				return ms.ToArray();
			}
		}

		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID = br.ReadUInt32();
		}
	}

	public class HeartBeatRepPacket : PacketBase
	{
		public const int	DATA_SIZE		= 40;

		public PacketResult	mServerResult	= new PacketResult();		// サーバーリザルト
		public ulong		mServerTime;								// サーバ時刻

		public HeartBeatRepPacket() : base(PACKET_ID.PACKET_ID_HEART_BEAT_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mServerResult.ToArray());
				// Eight bytes, little-endian. DATA_SIZE 40 is 8 more than the 32 of
				// MultiLogRepPacket, whose only field is the same PacketResult.
				bw.Write(mServerTime);

				return ms.ToArray();
			}
		}

		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			// Reads the full 8 bytes written by ToArray. It is the last field, so any bytes left
			// over in the input are ignored.
			mServerTime = br.ReadUInt64();
		}
	}
}
