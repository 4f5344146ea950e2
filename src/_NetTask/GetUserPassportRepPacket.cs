/*
 * Serializes a reply as base packet, PacketResult and a UInt32 count of UserPassportInfo entries,
 * and parses the same order back.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class GetUserPassportRepPacket : PacketBase
	{
		public GetUserPassportRepPacket()
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mServerResult.ToArray());
			mWriter.Write(mUserPassportInfoLen);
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
			mUserPassportInfoLen = br.ReadUInt32();
		}


		public const int DATA_SIZE = (101);

		public UInt32 mUserPassportInfoLen = new UInt32();

		public PacketResult mServerResult = new PacketResult();

		/// <summary>
		/// Left at one null slot; neither ToArray nor FromBR in this class touches it, so its
		/// contents are not carried by these bytes.
		/// </summary>
		public UserPassportInfo[] mUserPassportInfo = new UserPassportInfo[1];

	}
}
