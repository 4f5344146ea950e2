/*
 * Packets for a video event reward. The request carries a user ID and three fixed-width strings.
 * The reply carries a result, one ObjectData reward, a message, a present box count and a short
 * result string. Each string has a matching width constant that is passed both to
 * Conv.StringToByte when writing and to Conv.GetString when reading, so the two directions use the
 * same width.
 */
namespace _NetTask
{
	using ConvUtil;
	using System.IO;

	public class ReceiveAtvideoReqPacket : PacketBase
	{
		public uint mUserID;

		public const int mPasswordLen = 64;

		public const int mCampaignCodeLen = 64;

		public const int mVideoeventCheckLen = 10;

		/// <summary>
		/// 166 is the 28 of a user-ID-only request plus 64 + 64 + 10 for the three string widths.
		/// </summary>
		public const int DATA_SIZE = 166;

		public string mPassword = string.Empty;

		public string mCampaignCode = string.Empty;

		public string mVideoeventCheck = string.Empty;

		public ReceiveAtvideoReqPacket() : base(PACKET_ID.PACKET_ID_RECEIVE_ATVIDEO_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(Conv.StringToByte(this.mPassword, mPasswordLen));
			bw.Write(Conv.StringToByte(this.mCampaignCode, mCampaignCodeLen));
			bw.Write(Conv.StringToByte(this.mVideoeventCheck, mVideoeventCheckLen));
			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID = br.ReadUInt32();
			this.mPassword = Conv.GetString(br, mPasswordLen);
			this.mCampaignCode = Conv.GetString(br, mCampaignCodeLen);
			this.mVideoeventCheck = Conv.GetString(br, mVideoeventCheckLen);
		}
	}

	public class ReceiveAtvideoRepPacket : PacketBase
	{
		public const int mMessageLen = 512;

		public uint mPresentBoxNum;

		public const int mVideoeventResultLen = 10;

		public const int DATA_SIZE = 564;

		public PacketResult mServerResult = new PacketResult();

		/// <summary>
		/// This object is created when the packet is built because ToArray and FromBR call it
		/// directly.
		/// </summary>
		public ObjectData mReward = new ObjectData();

		public string mMessage = string.Empty;

		public string mVideoeventResult = string.Empty;

		public ReceiveAtvideoRepPacket() : base(PACKET_ID.PACKET_ID_RECEIVE_ATVIDEO_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(this.mReward.ToArray());
			bw.Write(Conv.StringToByte(this.mMessage, mMessageLen));
			// mPresentBoxNum sits between the two strings, so FromBR must read it between them
			// too.
			bw.Write(this.mPresentBoxNum);
			bw.Write(Conv.StringToByte(this.mVideoeventResult, mVideoeventResultLen));
			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mReward.FromBR(br);
			this.mMessage = Conv.GetString(br, mMessageLen);
			this.mPresentBoxNum = br.ReadUInt32();
			this.mVideoeventResult = Conv.GetString(br, mVideoeventResultLen);
		}
	}
}
