/*
 * Packets for checking a purchase limit. The request sends a user ID, mBirthYYYYMM and a shopping
 * menu ID. The reply returns a result, a message and a title as fixed-width strings, and then
 * mCurrentYYYYMM. Strings are written through Conv.StringToByte with a width and read through
 * Conv.GetString with the same width.
 */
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

		/// <summary>
		/// The literal 36 here and in ToArray equals DATA_SIZE; all three must change together.
		/// </summary>
		public CheckPurchaseLimitReqPacket() : base(PACKET_ID.PACKET_ID_CHECK_PURCHASE_LIMIT_REQ, 36)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(36);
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

		/// <summary>
		/// 612 is 32 for the header and result, as in CvcRaceDataRepPacket, plus the widths 512 and
		/// 64 and 4 for mCurrentYYYYMM.
		/// </summary>
		public const int DATA_SIZE = 612;

		public uint mCurrentYYYYMM;

		public PacketResult mServerResult = new PacketResult();

		public string mMessage = string.Empty;

		public string mTitle = string.Empty;

		public CheckPurchaseLimitRepPacket() : base(PACKET_ID.PACKET_ID_CHECK_PURCHASE_LIMIT_REP, 612)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(612);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(Conv.StringToByte(this.mMessage, 512));
			bw.Write(Conv.StringToByte(this.mTitle, 64));
			// mCurrentYYYYMM is declared first but written last; the order of this method fixes
			// the layout, not the order of declaration.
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
			// These widths must match the ones in ToArray, or every later field is read from the
			// wrong offset.
			this.mMessage = Conv.GetString(br, 512);
			this.mTitle = Conv.GetString(br, 64);
			this.mCurrentYYYYMM = br.ReadUInt32();
		}
	}
}
