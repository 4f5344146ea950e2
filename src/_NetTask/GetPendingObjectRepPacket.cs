/*
 * Reply holding a PacketResult and exactly three ObjectData entries, written after the base packet
 * and read back through the one reader each nested object shares.
 */
using System.IO;

namespace _NetTask
{
	public class GetPendingObjectRepPacket : PacketBase
	{
		public GetPendingObjectRepPacket()
		  : base(PACKET_ID.PACKET_ID_GET_PENDING_OBJECT_REP, DATA_SIZE)
		{
			// Creates every slot up front because ToArray and FromBR call methods on each element
			// without a null check.
			for (int _I = 0; _I < 3; _I++)
				this.mPendingObj[_I] = new ObjectData();
		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
			// The loop bound 3 has to stay equal to the array length, or indexing throws or
			// entries are skipped.
			for (int _I = 0; _I < 3; _I++)
				mWriter.Write(mPendingObj[_I].ToArray());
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
			for (int _I = 0; _I < 3; _I++)
				mPendingObj[_I].FromBR(br);
		}


		public const int DATA_SIZE = (50);

		public PacketResult mServerResult = new PacketResult();

		public ObjectData[] mPendingObj = new ObjectData[3];

	}
}
