/*
 * Writes and reads a reply of base packet, PacketResult and a UInt32 count of LoterieID entries,
 * in that fixed order.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class GetLoterieIDRepPacket : PacketBase
	{
		public GetLoterieIDRepPacket()
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
			mWriter.Write(mLoterieIDLen);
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
			mLoterieIDLen = br.ReadUInt32();
		}


		/// <summary>
		/// Only the initial stream capacity; the output length follows the bytes written.
		/// </summary>
		public const int DATA_SIZE = (38);

		public PacketResult mServerResult = new PacketResult();

		public UInt32 mLoterieIDLen = new UInt32();

		/// <summary>
		/// One null slot by default; this class's ToArray and FromBR leave it untouched and
		/// serialize mLoterieIDLen alone.
		/// </summary>
		public LoterieID[] mLoterieID = new LoterieID[1];

	}
}
