namespace _NetTask
{
	using ConvUtil;
	using System.IO;

	public class CheckPurchaseLimitReqPacket : PacketBase
	{
		public const int DATA_SIZE = 36;

		public uint mUserID;

		public uint mBirthYYYYMM;

		public uint mShoppingMenuID;

		public CheckPurchaseLimitReqPacket() : base(PACKET_ID.PACKET_ID_CHECK_PURCHASE_LIMIT_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mBirthYYYYMM);
			bw.Write(this.mShoppingMenuID);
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
			this.mBirthYYYYMM = br.ReadUInt32();
			this.mShoppingMenuID = br.ReadUInt32();
		}
	}

	public class CheckPurchaseLimitRepPacket : PacketBase
	{
		public const int mMessageLen = 512;

		public const int mTitleLen = 64;

		public const int DATA_SIZE = 612;

		public uint mCurrentYYYYMM;

		public PacketResult mServerResult = new PacketResult();

		public string mMessage = string.Empty;

		public string mTitle = string.Empty;

		public CheckPurchaseLimitRepPacket() : base(PACKET_ID.PACKET_ID_CHECK_PURCHASE_LIMIT_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(Conv.StringToByte(this.mMessage, mMessageLen));
			bw.Write(Conv.StringToByte(this.mTitle, mTitleLen));
			bw.Write(this.mCurrentYYYYMM);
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
			this.mMessage = Conv.GetString(br, mMessageLen);
			this.mTitle = Conv.GetString(br, mTitleLen);
			this.mCurrentYYYYMM = br.ReadUInt32();
		}
	}
}
