/*
 * Asks for a refresh of the user's data and parses the reply. The request has the same layout as
 * the shop-data request: a user ID and a platform enum written as an int. In the reply, the scalar
 * fields travel before the large RenewData block, even though mRenewData is declared second.
 */
using System.IO;

namespace _NetTask
{
	public class RenewUserDataReqPacket : PacketBase
	{
		public const int				DATA_SIZE	= 32;

		public uint						mUserID;							// ユーザーID
		public UNITY_RUNTIME_PLATFORM	mRuntimePlatform;					// 環境

		public RenewUserDataReqPacket() : base(PACKET_ID.PACKET_ID_RENEW_USER_DATA_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mUserID);
				bw.Write((int)mRuntimePlatform);

				return ms.ToArray();
			}
		}

		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID = br.ReadUInt32();
			// An int outside the enum's named values still casts without error.
			mRuntimePlatform = (UNITY_RUNTIME_PLATFORM)br.ReadInt32();
		}
	}

	public class RenewUserDataRepPacket : PacketBase
	{
		public const int	DATA_SIZE	= 13333;

		public PacketResult	mServerResult	= new PacketResult();		// サーバーリザルト
		public RenewData	mRenewData		= new RenewData();			// ResumeData
		public ulong		mServerTime;								// サーバ時刻
		public ulong		mDataGetDate;								// データ取得日時
		public int			mNewAccessToken;							// 新トークン

		/// <summary>
		/// Passes nothing to the base, so the packet ID and size depend on PacketBase's
		/// parameterless constructor.
		/// </summary>
		public RenewUserDataRepPacket()
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mServerResult.ToArray());
				bw.Write(mServerTime);
				bw.Write(mDataGetDate);
				bw.Write(mNewAccessToken);

				// Written last, after the 20 bytes of time, date and token, and FromBR reads it
				// last too. Moving it in only one of the two methods would misread every field
				// after the result.
				bw.Write(mRenewData.ToArray());

				return ms.ToArray();
			}
		}

		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			mServerTime = br.ReadUInt64();
			mDataGetDate = br.ReadUInt64();
			mNewAccessToken = br.ReadInt32();

			mRenewData.FromBR(br);
		}
	}
}
