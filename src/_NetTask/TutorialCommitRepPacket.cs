/*
 * Reply that carries only a PacketResult after the base packet, serialized and parsed in that
 * order.
 */
using System.IO;

namespace _NetTask
{
	public class TutorialCommitRepPacket : PacketBase
	{
		public TutorialCommitRepPacket()
		  : base(PACKET_ID.PACKET_ID_TUTORIAL_COMMIT_REP, DATA_SIZE)
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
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
		}


		/// <summary>
		/// Sums to 32, with an 8 where the request packets' sums have a 4; it serves only as size
		/// argument and stream capacity.
		/// </summary>
		public const int DATA_SIZE = (4 + 2 + 6 + 4 + 8 + 4 + 4);

		public PacketResult mServerResult = new PacketResult();

	}
}
