/*
 * Serializes a reply as base packet, PacketResult and a UInt32 count of ArousalCardData entries,
 * and parses the same order back through FromBR.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class arousal_cardRepPacket : PacketBase
	{
		public arousal_cardRepPacket() : base(PACKET_ID.PACKET_ID_AROUSAL_CARD_REP, DATA_SIZE)
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
			mWriter.Write(mArousalCardDataLen);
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
			mArousalCardDataLen = br.ReadUInt32();
		}


		/// <summary>
		/// Presizes the stream only.
		/// </summary>
		public const int DATA_SIZE = (42);

		public UInt32 mArousalCardDataLen = new UInt32();

		public PacketResult mServerResult = new PacketResult();

		/// <summary>
		/// One null slot by default; this class's ToArray and FromBR carry only
		/// mArousalCardDataLen, not these entries.
		/// </summary>
		public ArousalCardData[] mArousalCardData = new ArousalCardData[1];

	}
}
