/*
 * Request with a user ID, a deck ID and one ObjectData after the base packet; ToArray and FromBR
 * keep these in identical order so the bytes round-trip.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class ResetDatamatchDeckReqPacket : PacketBase
	{
		public ResetDatamatchDeckReqPacket()
		  : base(PACKET_ID.PACKET_ID_RESET_DATAMATCH_DECK_REQ, DATA_SIZE)
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mUserID);
			mWriter.Write(mDMatchDeckID);
			// The nested object's own ToArray bytes follow the two UInt32 fields directly, with no
			// length prefix.
			mWriter.Write(mNeedObj.ToArray());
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
			mUserID = br.ReadUInt32();
			mDMatchDeckID = br.ReadUInt32();
			mNeedObj.FromBR(br);
		}


		public const int DATA_SIZE = (38);

		public UInt32 mUserID = new UInt32();

		public UInt32 mDMatchDeckID = new UInt32();

		public ObjectData mNeedObj = new ObjectData();

	}
}
