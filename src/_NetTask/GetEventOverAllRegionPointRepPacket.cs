/*
 * Writes and parses a reply whose count of EventOverAllRegionRewardData entries comes before the
 * PacketResult, unlike the other replies here that put the result first.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class GetEventOverAllRegionPointRepPacket : PacketBase
	{
		public GetEventOverAllRegionPointRepPacket()
		{

		}

		override public byte[] ToArray()
		{
			MemoryStream mStream = new MemoryStream(DATA_SIZE);
			BinaryWriter mWriter = new BinaryWriter(mStream);
			mWriter.Write(base.ToArray());
			// The count precedes the result in this packet; swapping these two lines without
			// changing FromBR to match would misread every field after the base part.
			mWriter.Write(EventOverAllRegionRewardDataLen);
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
			EventOverAllRegionRewardDataLen = br.ReadUInt32();
			mServerResult.FromBR(br);
		}


		public const int DATA_SIZE = (67);

		public UInt32 EventOverAllRegionRewardDataLen = new UInt32();

		public PacketResult mServerResult = new PacketResult();

		public EventOverAllRegionRewardData[] mRegionRewardData = new EventOverAllRegionRewardData[1];

	}
}
