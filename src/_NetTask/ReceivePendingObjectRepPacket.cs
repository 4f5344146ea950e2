/*
 * Reply of base packet, PacketResult, a UInt32 added count and a GamePoint, each nested part
 * writing its own bytes and parsing from the shared reader.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class ReceivePendingObjectRepPacket : PacketBase
	{
		public ReceivePendingObjectRepPacket()
		  : base(PACKET_ID.PACKET_ID_RECEIVE_PENDING_OBJECT_REP, DATA_SIZE)
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
			mWriter.Write(mAddedCount);
			// GamePoint comes last in the bytes, so FromBR must read it only after mAddedCount.
			mWriter.Write(mGamePoint.ToArray());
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
			mServerResult.FromBR(br);
			mAddedCount = br.ReadUInt32();
			mGamePoint.FromBR(br);
		}


		/// <summary>
		/// Only the MemoryStream's starting capacity.
		/// </summary>
		public const int DATA_SIZE = (80);

		public PacketResult mServerResult = new PacketResult();

		public UInt32 mAddedCount = new UInt32();

		public GamePoint mGamePoint = new GamePoint();

	}
}
