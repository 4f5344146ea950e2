/*
 * Encodes the reply to a feed action, with both methods handling the fields in the same order. The
 * fields are a result, a taste value, updated horse data, the feed id as 2 bytes, object and point
 * data, and a signed reliance change.
 */
using System.IO;
namespace _NetTask
{
	public class FeedRepPacket : PacketBase
	{
		public const int DATA_SIZE = 337;

		public PacketResult mServerResult = new PacketResult();

		public uint mTaste;

		public HorseData mHorseData = new HorseData();

		public ushort mFeedID;

		public ObjectData mObject = new ObjectData();

		public GamePoint mGamePoint = new GamePoint();

		/// <summary>
		/// Signed and read back with ReadInt32, so a decrease such as -3 survives the round trip as
		/// -3 rather than as a large unsigned number.
		/// </summary>
		public int mRelianceAdd;

		public FeedRepPacket() : base(PACKET_ID.PACKET_ID_FEED_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mServerResult.ToArray());
			binaryWriter.Write(this.mTaste);
			binaryWriter.Write(this.mHorseData.ToArray());
			// Only 2 bytes, unlike the 4-byte fields around it. FromBR must use ReadUInt16 here,
			// or every later field shifts by 2 bytes.
			binaryWriter.Write(this.mFeedID);
			binaryWriter.Write(this.mObject.ToArray());
			binaryWriter.Write(this.mGamePoint.ToArray());
			binaryWriter.Write(this.mRelianceAdd);
			return memoryStream.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mTaste = br.ReadUInt32();
			this.mHorseData.FromBR(br);
			this.mFeedID = br.ReadUInt16();
			this.mObject.FromBR(br);
			this.mGamePoint.FromBR(br);
			this.mRelianceAdd = br.ReadInt32();
		}
	}
}
