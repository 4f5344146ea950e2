/*
 * Reply made of base packet, PacketResult and GamePoint; both nested objects serialize themselves
 * and parse from the same reader in that order.
 */
using System.IO;

namespace _NetTask
{
	public class ResetDatamatchDeckRepPacket : PacketBase
	{
		public ResetDatamatchDeckRepPacket()
		  : base(PACKET_ID.PACKET_ID_RESET_DATAMATCH_DECK_REP, DATA_SIZE)
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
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
			mGamePoint.FromBR(br);
		}


		/// <summary>
		/// Passed to the base constructor and used as the stream's initial capacity; the written
		/// length is whatever the parts produce.
		/// </summary>
		public const int DATA_SIZE = (76);

		public PacketResult mServerResult = new PacketResult();

		public GamePoint mGamePoint = new GamePoint();

	}
}
