/*
 * Request carrying a user ID, a mix ID, seven ObjectData entries and three helper ObjectData
 * entries, serialized after the base packet in that order and parsed back the same way.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class MixHorseReqPacket : PacketBase
	{
		public MixHorseReqPacket()
		  : base(PACKET_ID.PACKET_ID_MIX_HORSE_REQ, DATA_SIZE)
		{
			// Both arrays are filled before use because the write and read loops call into each
			// element; the bounds 7 and 3 must track the array sizes.
			for (int _I = 0; _I < 7; _I++)
				this.mObj[_I] = new ObjectData();
			for (int _I = 0; _I < 3; _I++)
				this.mHelperItem[_I] = new ObjectData();
		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			mWriter.Write(mUserID);
			mWriter.Write(mMixHorseID);
			for (int _I = 0; _I < 7; _I++)
				mWriter.Write(mObj[_I].ToArray());
			for (int _I = 0; _I < 3; _I++)
				mWriter.Write(mHelperItem[_I].ToArray());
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
			mMixHorseID = br.ReadUInt32();
			// The seven mObj entries are read before the three helpers, mirroring ToArray.
			for (int _I = 0; _I < 7; _I++)
				mObj[_I].FromBR(br);
			for (int _I = 0; _I < 3; _I++)
				mHelperItem[_I].FromBR(br);
		}


		/// <summary>
		/// Only presizes the buffer.
		/// </summary>
		public const int DATA_SIZE = (92);

		public UInt32 mUserID = new UInt32();

		public UInt32 mMixHorseID = new UInt32();

		public ObjectData[] mObj = new ObjectData[7];

		public ObjectData[] mHelperItem = new ObjectData[3];

	}
}
