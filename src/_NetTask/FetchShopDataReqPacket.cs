/*
 * Builds the byte form of the shop-data fetch request and parses its reply. The request carries a
 * user ID and a runtime-platform enum sent as a 4-byte int. The reply carries a server result
 * followed by nine 4-byte counts. ToArray and FromBR walk the same field sequence after the
 * PacketBase part, and neither touches the reply's array fields.
 */
using System.IO;

namespace _NetTask
{
	public class FetchShopDataReqPacket : PacketBase
	{
		public const int				DATA_SIZE	= 32;

		public uint						mUserID;							// ユーザーID
		public UNITY_RUNTIME_PLATFORM	mRuntimePlatform;					// 環境

		public FetchShopDataReqPacket() : base(PACKET_ID.PACKET_ID_FETCH_SHOP_DATA_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mUserID);
				// The explicit cast to int means Write(int) is chosen, so exactly four bytes go
				// out for the enum.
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
			// Casting an int that matches no named member still succeeds in C#, so an unknown
			// platform value from the wire is kept as a raw number rather than rejected.
			mRuntimePlatform = (UNITY_RUNTIME_PLATFORM)br.ReadInt32();
		}
	}

	public class FetchShopDataRepPacket : PacketBase
	{
		public const int			DATA_SIZE				= 1037;

		public PacketResult			mServerResult			= new PacketResult();		// サーバーリザルト
		public uint					mShoppingInfoLen;									// ショップ情報
		public ShoppingInfo[]		mShoppingInfo			= new ShoppingInfo[1];		// ショップ情報
		public uint					mShoppingMenuLen;									// ショップメニュー
		public ShoppingMenu[]		mShoppingMenu			= new ShoppingMenu[1];		// ショップメニュー
		public uint					mGatchaInfoLen;										// ガチャ情報
		public GatchaInfo[]			mGatchaInfo				= new GatchaInfo[1];		// ガチャ情報
		public uint					mGatchaObjMenuLen;									// ガチャオブジェクトメニュー
		public GatchaObjMenu[]		mGatchaObjMenu			= new GatchaObjMenu[1];		// ガチャオブジェクトメニュー
		public uint					mGatchaHorseMenuLen;								// ガチャ馬メニュー
		public GatchaHorseMenu[]	mGatchaHorseMenu		= new GatchaHorseMenu[1];	// ガチャ馬メニュー
		public uint					mGatchaOmakeMenuLen;								// ガチャおまけメニュー
		/// <summary>
		/// Holds GatchaObjMenu entries, the same element type as mGatchaObjMenu, but it has its own
		/// count field.
		/// </summary>
		public GatchaObjMenu[]		mGatchaOmakeMenu		= new GatchaObjMenu[1];		// ガチャおまけメニュー
		public uint					mGatchaKakuhenInfoLen;								// ガチャ確変情報
		public GatchaKakuhenInfo[]	mGatchaKakuhenInfo		= new GatchaKakuhenInfo[1];	// ガチャ確変情報
		public uint					mKakuhenOmakeInfoLen;								// 確変おまけ情報
		public KakuhenOmakeInfo[]	mKakuhenOmakeInfo		= new KakuhenOmakeInfo[1];	// 確変おまけ情報
		public uint					mUserKakuhenInfoLen;								// ユーザー確変情報
		public UserKakuhenInfo[]	mUserKakuhenInfo		= new UserKakuhenInfo[1];	// ユーザー確変情報

		/// <summary>
		/// No packet ID or size is given to the base here, so both come from PacketBase's
		/// parameterless constructor.
		/// </summary>
		public FetchShopDataRepPacket()
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mServerResult.ToArray());
				// The nine counts are written back to back, 9 x 4 = 36 bytes after the result.
				// Swapping any two here without swapping them in FromBR would shift every later
				// value.
				bw.Write(mShoppingInfoLen);
				bw.Write(mShoppingMenuLen);
				bw.Write(mGatchaInfoLen);
				bw.Write(mGatchaObjMenuLen);
				bw.Write(mGatchaHorseMenuLen);
				bw.Write(mGatchaOmakeMenuLen);
				bw.Write(mGatchaKakuhenInfoLen);
				bw.Write(mKakuhenOmakeInfoLen);
				bw.Write(mUserKakuhenInfoLen);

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
			// Must follow ToArray's order exactly. Input that ends before the result plus these 36
			// bytes makes ReadUInt32 throw EndOfStreamException.
			mShoppingInfoLen = br.ReadUInt32();
			mShoppingMenuLen = br.ReadUInt32();
			mGatchaInfoLen = br.ReadUInt32();
			mGatchaObjMenuLen = br.ReadUInt32();
			mGatchaHorseMenuLen = br.ReadUInt32();
			mGatchaOmakeMenuLen = br.ReadUInt32();
			mGatchaKakuhenInfoLen = br.ReadUInt32();
			mKakuhenOmakeInfoLen = br.ReadUInt32();
			mUserKakuhenInfoLen = br.ReadUInt32();
		}
	}
}
