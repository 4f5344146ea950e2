/*
 * Serializes a reply of base packet, PacketResult and a UInt32 count of MixHorseReceipe entries,
 * and parses the same layout back.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class GetMixHorseReceipeRepPacket : PacketBase
	{
		public GetMixHorseReceipeRepPacket()
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
			mWriter.Write(mReceipeLen);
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
			mReceipeLen = br.ReadUInt32();
		}


		/// <summary>
		/// Only presizes the buffer in ToArray; it neither pads nor limits what gets returned.
		/// </summary>
		public const int DATA_SIZE = (2812);

		public UInt32 mReceipeLen = new UInt32();

		public PacketResult mServerResult = new PacketResult();

		public MixHorseReceipe[] mReceipe = new MixHorseReceipe[1];

	}
}
