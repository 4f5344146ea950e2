/*
 * Writes and reads a retire-horse request: the base packet bytes, then a 4-byte user id, an 8-byte
 * horse id and a 4-byte signed mIsRelease, 16 payload bytes in all.
 */
using System.IO;
namespace _NetTask
{
	public class RetireHorseReqPacket : PacketBase
	{
		public const int DATA_SIZE = 40;

		public uint mUserID;

		public ulong mHorseID;

		/// <summary>
		/// Sent as a full 4-byte int rather than a bool. Any value, including values other than 0
		/// and 1, is written and read unchanged.
		/// </summary>
		public int mIsRelease;

		public RetireHorseReqPacket() : base(PACKET_ID.PACKET_ID_RETIRE_HORSE_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(this.mHorseID);
			binaryWriter.Write(this.mIsRelease);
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
			this.mHorseID = br.ReadUInt64();
			this.mIsRelease = br.ReadInt32();
		}
	}
}
