/*
 * Carries a reply made of the base packet, a PacketResult and fifteen DMatchProgramStatus entries,
 * serialized and parsed in that same order.
 */
using System.IO;

namespace _NetTask
{
	public class EntrystatusRepPacket : PacketBase
	{
		public EntrystatusRepPacket()
		  : base(PACKET_ID.PACKET_ID_ENTRYSTATUS_REP, DATA_SIZE)
		{
			// Fills all fifteen slots so ToArray and FromBR never meet a null element; the bound
			// 15 must match the array's length.
			for (int _I = 0; _I < 15; _I++)
				this.mProgramStatus[_I] = new DMatchProgramStatus();
		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
			for (int _I = 0; _I < 15; _I++)
				mWriter.Write(mProgramStatus[_I].ToArray());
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
			for (int _I = 0; _I < 15; _I++)
				mProgramStatus[_I].FromBR(br);
		}


		/// <summary>
		/// Sets only the MemoryStream's starting capacity in ToArray; the returned bytes are
		/// whatever was actually written.
		/// </summary>
		public const int DATA_SIZE = (107);

		public PacketResult mServerResult = new PacketResult();

		public DMatchProgramStatus[] mProgramStatus = new DMatchProgramStatus[15];

	}
}
