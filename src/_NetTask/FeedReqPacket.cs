/*
 * Writes and reads a feed request that names a user, a horse and a feed item after the base packet
 * bytes.
 */
using System.IO;
namespace _NetTask
{
	public class FeedReqPacket : PacketBase
	{
		/// <summary>
		/// The payload is 4 (mUserID) + 8 (mHorseID) + 2 (mFeedID) = 14 bytes after the base packet
		/// bytes.
		/// </summary>
		public const int DATA_SIZE = 38;

		public uint mUserID;

		public ulong mHorseID;

		public ushort mFeedID;

		public FeedReqPacket() : base(PACKET_ID.PACKET_ID_FEED_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(this.mHorseID);
			binaryWriter.Write(this.mFeedID);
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
			// mHorseID is 8 bytes, so it must be read with ReadUInt64 between the two narrower
			// fields.
			this.mHorseID = br.ReadUInt64();
			this.mFeedID = br.ReadUInt16();
		}
	}
}
