/*
 * Writes and reads a delete-friend request: the base packet bytes followed by two 4-byte unsigned
 * values, mUserID then mDeleteID.
 */
using System.IO;
namespace _NetTask
{
	public class DeleteFriendReqPacket : PacketBase
	{
		public const int DATA_SIZE = 32;

		public uint mUserID;

		public uint mDeleteID;

		public DeleteFriendReqPacket() : base(PACKET_ID.PACKET_ID_DELETE_FRIEND_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			// The base bytes come first so FromBR can call base.FromBR before reading its own
			// fields. The payload here is 4 + 4 = 8 bytes, little-endian as BinaryWriter writes
			// them.
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(this.mDeleteID);
			return memoryStream.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID = br.ReadUInt32();
			this.mDeleteID = br.ReadUInt32();
		}
	}
}
