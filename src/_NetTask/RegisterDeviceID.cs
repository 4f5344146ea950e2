/*
 * Sends a device ID for a user, with a delete flag, and receives the server's result. The ID
 * travels in a fixed 480-byte buffer, followed by a 4-byte length and the 4-byte flag.
 */
using System.IO;

namespace _NetTask
{
	public class RegisterDeviceIDReqPacket : PacketBase
	{
		public const int DATA_SIZE = 4 + 480 + 4 + 4 + 24; // 516

		public uint			mUserID;			// u32
		public byte[]		mDeviceID;			// u8[]
		public uint			mDeviceIDLen;		// u32
		public uint			mRequestDelete;		// u32

		public RegisterDeviceIDReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_REGISTER_DEVICE_ID_REQ, DATA_SIZE)
		{
			// ToArray and FromBR always copy all 480 bytes one at a time, whatever mDeviceIDLen
			// says. A shorter replacement array throws IndexOutOfRangeException, and unused bytes
			// are sent as they stand, which is zero for a fresh array.
			mDeviceID = new byte[480];
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			for (int i = 0; i < 480; i++)
				bw.Write(mDeviceID[i]);
			// The length field comes after the whole 480-byte buffer, so FromBR has read every
			// buffer byte before it reads the length.
			bw.Write(mDeviceIDLen);
			bw.Write(mRequestDelete);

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
			for (int i = 0; i < 480; i++)
				mDeviceID[i] = br.ReadByte();
			mDeviceIDLen = br.ReadUInt32();
			mRequestDelete = br.ReadUInt32();
		}
	}

	public class RegisterDeviceIDRepPacket : PacketBase
	{
		public const int DATA_SIZE = 32;

		public PacketResult			mServerResult;				// PacketResult

		public RegisterDeviceIDRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_REGISTER_DEVICE_ID_REP, DATA_SIZE)
		{
			mServerResult = new PacketResult();
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			// The reply's payload is only the PacketResult, serialized by its own ToArray directly
			// after the base bytes.
			bw.Write(mServerResult.ToArray());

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
		}
	}
}
