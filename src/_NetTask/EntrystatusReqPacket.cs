/*
 * Builds a request holding just a user ID after the base packet, and reads it back in the same
 * order.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class EntrystatusReqPacket : PacketBase
	{
		public EntrystatusReqPacket()
		  : base(PACKET_ID.PACKET_ID_ENTRYSTATUS_REQ, DATA_SIZE)
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mUserID);
			return mStream.ToArray();
		}

		override public void FromArray(byte[] data)
		{
			using (BinaryReader mReader = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(mReader);
			}
		}

		override public void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			// Reads the four little-endian bytes that ToArray wrote after the base part; a buffer
			// that ends early makes BinaryReader throw.
			mUserID = br.ReadUInt32();
		}


		public const int DATA_SIZE = (4 + 2 + 6 + 4 + 4 + 4 + 4);

		public UInt32 mUserID = new UInt32();

	}
}
