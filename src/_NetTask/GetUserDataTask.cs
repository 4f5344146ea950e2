/*
 * Defines paired request and response messages that turn their fields into a flat byte array with
 * BinaryWriter and rebuild them from bytes with BinaryReader, each layered on PacketBase. Every
 * ToArray writes the base part first, then its own fields in a fixed order, embedding nested types
 * through their own ToArray. FromArray wraps the bytes in a reader and hands off to FromBR, which
 * calls base.FromBR and then reads the same fields in the same order, filling nested objects in
 * place. The write order and the read order therefore form the wire format, and they must change
 * together. Fixed-count object arrays are filled in constructors because both directions call
 * methods on every element.
 */
using ConvUtil;
using System;
using System.IO;
using UnityEngine;

namespace _NetTask
{
	// load data.
	public class GetUserDataReqPacket : PacketBase
	{
		/// <summary>
		/// Passed to the base constructor and used as the MemoryStream's starting capacity in
		/// ToArray. Capacity only pre-sizes the buffer: the returned array holds exactly the bytes
		/// written, and writing past it makes the stream grow instead of failing.
		/// </summary>
		public const int DATA_SIZE = 2202;

		/// <summary>
		/// The three mLostObject slots are created here because ToArray and FromBR call methods on
		/// each element directly. A null slot would throw NullReferenceException on the first
		/// access.
		/// </summary>
		public GetUserDataReqPacket() : base(PACKET_ID.PACKET_ID_GET_USER_DATA_REQ, GetUserDataReqPacket.DATA_SIZE)
		{
			for (int index = 0; index < 3; index++) {
				this.mLostObject[index] = new ObjectData();
			}
		}

		// ユーザID.
		public uint					mUserID;
		// クライアントログ情報 
		public ClientLogInfo		mClientLogInfo = new ClientLogInfo();
		/// <summary>
		/// Sent as 8 bytes after the client log block and before the three lost objects.
		/// </summary>
		public ulong				mUniqueRaceID;
		/// <summary>
		/// Exactly three entries are written and read. A shorter replacement array makes both loops
		/// throw IndexOutOfRangeException, and extra entries in a longer one are never sent.
		/// </summary>
		public ObjectData[]			mLostObject		= new ObjectData[3];
		// プラットフォーム切替.
		public uint					mChangePlatform;

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream		ms	= new MemoryStream(GetUserDataReqPacket.DATA_SIZE);
			// BinaryWriter writes integers little-endian with no padding, so the layout is just
			// the writes below joined end to end.
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			// This write sequence is the wire format, and FromBR reads it back in the same order.
			// Inserting or reordering a field in only one method makes every later field parse
			// from the wrong offset.
			bw.Write(this.mUserID);
			// The nested block takes up as many bytes as its own ToArray returns. Its FromBR has
			// to consume exactly that many, or mUniqueRaceID will not line up.
			bw.Write(this.mClientLogInfo.ToArray());
			bw.Write(this.mUniqueRaceID);
			for (int index = 0; index < 3; index++) {
				bw.Write(this.mLostObject[index].ToArray());
			}
			// Written last, after all three object blocks.
			bw.Write(this.mChangePlatform);
			// MemoryStream.ToArray copies only the written length, not the unused capacity.
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			// Disposing the reader also disposes the MemoryStream. If the array is too short,
			// BinaryReader throws EndOfStreamException, and any fields read before that point keep
			// their new values.
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			// Reads the base part first, mirroring the base.ToArray call that opens ToArray.
			base.FromBR(br);
			this.mUserID = br.ReadUInt32();
			this.mClientLogInfo.FromBR(br);
			this.mUniqueRaceID = br.ReadUInt64();
			
			for (int index = 0; index < 3; index++) {
				// Fills the existing ObjectData instances made by the constructor instead of
				// creating new ones.
				this.mLostObject[index].FromBR(br);
			}
			this.mChangePlatform = br.ReadUInt32();
		}
	}

	// load data.
	public class GetUserDataRepPacket : PacketBase
	{
		/// <summary>
		/// Also the starting capacity for ToArray's stream.
		/// </summary>
		public const int DATA_SIZE = 15764;

		public GetUserDataRepPacket()
		{
		}

		// サーバーレスポンス.
		public PacketResult			mServerResult	= new PacketResult();
		// サーバー時刻.
		public ulong				mServerTime;
		// 新しいアクセストークン.
		public Int32				mNewAccessToken;
		// 競走馬マスタデータバージョン.
		public Int32				mHorseLibVer;
		// ゲストユーザデータか？.
		public Int32				mIsGuestUser;
		// プレイヤーデータ.
		public UserData				mUserData = new UserData();
		// AssetBundleVer.
		public Int32				mAssetDataVer;
		// AssetBundleCRC.
		public Int32				mAssetDataCRC;

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// レスポンスパケットを作成する.
			MemoryStream		ms	= new MemoryStream(GetUserDataRepPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(this.mServerTime);
			bw.Write(this.mNewAccessToken);
			bw.Write(this.mHorseLibVer);
			bw.Write(this.mIsGuestUser);
			// The two asset Int32s go on the wire before mUserData, although they are declared
			// after it. FromBR follows the wire order, not the declaration order.
			bw.Write(this.mAssetDataVer);
			bw.Write(this.mAssetDataCRC);
			// The user data block is last, so its size does not shift any field in this packet.
			bw.Write(this.mUserData.ToArray());

            return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mServerTime			= br.ReadUInt64();
			this.mNewAccessToken		= br.ReadInt32();
			this.mHorseLibVer			= br.ReadInt32();
			this.mIsGuestUser			= br.ReadInt32();
			this.mAssetDataVer			= br.ReadInt32();
			this.mAssetDataCRC			= br.ReadInt32();
			// Nothing checks for leftover bytes after this read, so trailing data is ignored
			// without error.
			this.mUserData.FromBR(br);
		}
	}

	// 繁殖牝馬データ取得リクエストパケット
	public class FetchBreedingHorseReqPacket : PacketBase
	{
		/// <summary>
		/// The body after the base part is 8 bytes: 4 for the user ID and 4 for the farm ID.
		/// </summary>
		public const int	DATA_SIZE = 32;

		public FetchBreedingHorseReqPacket() : base(PACKET_ID.PACKET_ID_FETCH_BREEDING_HORSE_REQ, FetchBreedingHorseReqPacket.DATA_SIZE)
		{
		}

		// ユーザID.
		public uint				mUserID;
		// 牧場ID.
		public Int32			mFarmID;

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(FetchBreedingHorseReqPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			// mFarmID is signed but still occupies 4 bytes.
			bw.Write(this.mFarmID);
						
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID = br.ReadUInt32();
			this.mFarmID = br.ReadInt32();
		}
	}

	// 繁殖牝馬データ取得レスポンスパケット
	public class FetchBreedingHorseRepPacket : PacketBase
	{
		/// <summary>
		/// Also the starting capacity for ToArray's stream.
		/// </summary>
		public const int DATA_SIZE = 325;

		public FetchBreedingHorseRepPacket()
		{
		}

		// サーバーレスポンス.
		public PacketResult				mServerResult	= new PacketResult();

		// 馬リストのデータ数.
		public uint								mHorseDataLen;
		/// <summary>
		/// The 11 entries take 44 bytes, at 4 bytes each.
		/// </summary>
		public uint[]							mHorseNum		= new uint[11];

		public HorseData[]						mHorseData		= new HorseData[1];  //dummy define

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(FetchBreedingHorseRepPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			// Both loops run to mHorseNum.Length, so the array's length sets how many values go on
			// the wire. Assigning an array of another length changes the format on this side only.
			for (int index = 0; index < this.mHorseNum.Length; index++) {
				bw.Write(this.mHorseNum[index]);
			}
			// Written after the 11 counts, although it is declared before them. FromBR uses this
			// same order.
			bw.Write(this.mHorseDataLen);
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);

			for (int index = 0; index < this.mHorseNum.Length; index++) {
				this.mHorseNum[index] = br.ReadUInt32();
			}

			// Read last, mirroring its position in ToArray.
			this.mHorseDataLen			= br.ReadUInt32();
		}
	}

	// 繁殖牝馬作成リクエストパケット
	public class CreateHorseReqPacket : PacketBase
	{
		/// <summary>
		/// The body after the base part is 4 + 8 + 8 + 64×2 + 1 + 2 = 151 bytes.
		/// </summary>
		public const int	DATA_SIZE = 175;

		public CreateHorseReqPacket() : base(PACKET_ID.PACKET_ID_CREATE_HORSE_REQ, CreateHorseReqPacket.DATA_SIZE)
		{
		}

		// ユーザID.
		public uint				mUserID;
		// 種牡馬ID.
		public ulong			mSireID;
		// 繁殖牝馬ID(HorseIDと同じ値を親のIDとする).
		public ulong			mDamID;
		// 作成に使ったアイテムIDリスト.
		public ushort[]			mItems = new ushort[64];
		// 選択した進化混合配合.
		public byte				mEvoMixture;
		// 進化混合配合ボーナス.
		public byte[]			mEvoBonusSelected = new byte[2];

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(CreateHorseReqPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mSireID);
			bw.Write(this.mDamID);
			// All 64 item slots are sent every time, at 2 bytes each (128 bytes), whatever the
			// unused slots contain.
			for ( var index = 0; index < this.mItems.Length; index++ ) {
				bw.Write( this.mItems[ index ] );
			}
			// A single byte, so only the values 0 to 255 can be sent.
			bw.Write( this.mEvoMixture );
			// Loops over the array's length, which is two entries by default.
			for ( var index = 0; index < this.mEvoBonusSelected.Length; index++ ) {
				bw.Write( this.mEvoBonusSelected[ index ] );
			}
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID	= br.ReadUInt32();
			this.mSireID	= br.ReadUInt64();
			this.mDamID		= br.ReadUInt64();
			for ( var index = 0; index < this.mItems.Length; index++ ) {
				// Reads into the existing 64-slot array, so its length decides how many values are
				// read.
				this.mItems[ index ] = br.ReadUInt16();
			}
			this.mEvoMixture = br.ReadByte();
			for ( var index = 0; index < this.mEvoBonusSelected.Length; index++ ) {
				this.mEvoBonusSelected[ index ] = br.ReadByte();
			}
		}
	}

	// 繁殖牝馬作成レスポンスパケット
	public class CreateHorseRepPacket : PacketBase
	{
		/// <summary>
		/// Also the starting capacity for ToArray's stream.
		/// </summary>
		public const int	DATA_SIZE = 293;

		public CreateHorseRepPacket() : base(PACKET_ID.PACKET_ID_CREATE_HORSE_REP, CreateHorseRepPacket.DATA_SIZE)
		{
		}

		// サーバーレスポンス.
		public PacketResult		mServerResult = new PacketResult();

		// 作成した馬のデータ.
		public HorseData		mHorseData = new HorseData();

		/// <summary>
		/// Sent as 8 bytes after the horse data block.
		/// </summary>
		public ulong			mSireID;
		/// <summary>
		/// Sent as 8 bytes and written last.
		/// </summary>
		public ulong			mDamID;

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(CreateHorseRepPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			// The horse block comes between the result and the two IDs. Its FromBR has to consume
			// exactly what its ToArray wrote.
			bw.Write(this.mHorseData.ToArray());
			bw.Write(this.mSireID);
			bw.Write(this.mDamID);
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mHorseData.FromBR(br);
			this.mSireID		= br.ReadUInt64();
			this.mDamID			= br.ReadUInt64();
		}
	}

	// 競走馬名前つけリクエストパケット
	public class NameHorseReqPacket : PacketBase
	{
		/// <summary>
		/// The body is 4 + 8 bytes, followed by the name field that Conv produces.
		/// </summary>
		public const int	DATA_SIZE = 68;

		public NameHorseReqPacket() : base(PACKET_ID.PACKET_ID_NAME_HORSE_REQ, NameHorseReqPacket.DATA_SIZE)
		{
		}

		// ユーザID.
		public uint			mUserID;
		// 馬のID.
		public ulong		mHorseID;
		// 馬の名
		public const Int32	mHorseNameLen = 32;
		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public String		mHorseName = String.Empty;

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(NameHorseReqPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mHorseID);
			// The name is converted with the fixed length mHorseNameLen and read back by
			// Conv.GetString with the same constant. Both sides have to use one value.
			bw.Write(Conv.StringToByte(this.mHorseName, mHorseNameLen));

			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID = br.ReadUInt32();
			this.mHorseID = br.ReadUInt64();
			// Uses the same length constant as ToArray.
			this.mHorseName = Conv.GetString(br, mHorseNameLen);
		}
	}

	// 競走馬名前つけレスポンスパケット
	public class NameHorseRepPacket : PacketBase
	{
		/// <summary>
		/// Also the starting capacity for ToArray's stream.
		/// </summary>
		public const int		DATA_SIZE = 72;

		public NameHorseRepPacket() : base(PACKET_ID.PACKET_ID_NAME_HORSE_REP, NameHorseRepPacket.DATA_SIZE)
		{
		}

		// サーバーレスポンス.
		public PacketResult		mServerResult = new PacketResult();
		// 馬のID.
		public ulong			mHorseID;
		// 馬の名
		public const Int32		mHorseNameLen = 32;
		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public String			mHorseName = String.Empty;
		

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(NameHorseRepPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(this.mHorseID);
			// Uses the same fixed-length conversion as the request packet's name.
			bw.Write(Conv.StringToByte(this.mHorseName, mHorseNameLen));

			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mHorseID = br.ReadUInt64();
			// Reads the name with the same length constant that ToArray used.
			this.mHorseName = Conv.GetString(br, mHorseNameLen);
		}
	}

	// 厩舎内施設の増設リクエストパケット
	public class FacilityConstructionReqPacket : PacketBase
	{
		/// <summary>
		/// The body is 4 + 4 + 1 + 1 + 2 + 4 = 16 bytes.
		/// </summary>
		public const int	DATA_SIZE = 40;

		public FacilityConstructionReqPacket() : base(PACKET_ID.PACKET_ID_FACILITY_CONSTRUCTION_REQ, FacilityConstructionReqPacket.DATA_SIZE)
		{
		}

		// ユーザID.
		public uint					mUserID;
		// ショップメニューID.
		public uint					mShoppingMenuID;
		// 座標X.
		public sbyte				mPosX = 0;
		// 座標Y.
		public sbyte				mPosY = 0;
		//装飾アイテムID.
		public UInt16				mDecorationID;
		// Lv2施設のID
		public uint					mLevelUpFacID = 0;

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(FacilityConstructionReqPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mShoppingMenuID);
			// The coordinates are sbyte, one byte each, so only -128 to 127 fit.
			bw.Write(this.mPosX);
			bw.Write(this.mPosY);
			// mDecorationID takes 2 bytes.
			bw.Write(this.mDecorationID);
			// Defaults to 0 when left unset.
			bw.Write(this.mLevelUpFacID);
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID			= br.ReadUInt32();
			this.mShoppingMenuID	= br.ReadUInt32();
			this.mPosX				= br.ReadSByte();
			this.mPosY				= br.ReadSByte();
			this.mDecorationID		= br.ReadUInt16();
			// Read last, mirroring ToArray.
			this.mLevelUpFacID		= br.ReadUInt32();
		}
	}

	// 厩舎内施設の増設レスポンスパケット
	public class FacilityConstructionRepPacket : PacketBase
	{
		/// <summary>
		/// Also the starting capacity for ToArray's stream.
		/// </summary>
		public const int DATA_SIZE = 85;

		public PacketResult	mServerResult = new PacketResult();
		/// <summary>
		/// Sent after the server result and before the game point block.
		/// </summary>
		public FacilityData mFacilityData = new FacilityData();
		/// <summary>
		/// Sent last.
		/// </summary>
		public GamePoint	mGamePoint = new GamePoint();
	
		// 厩舎内施設の増設レスポンスパケットのコンストラクタ
		public FacilityConstructionRepPacket() : base(PACKET_ID.PACKET_ID_FACILITY_CONSTRUCTION_REP, FacilityConstructionRepPacket.DATA_SIZE)
		{
		}

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(FacilityConstructionRepPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			// The three nested blocks go back to back. Each one's FromBR has to consume exactly
			// what its ToArray wrote.
			bw.Write(this.mFacilityData.ToArray());
			bw.Write(this.mGamePoint.ToArray());
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mFacilityData.FromBR(br);
			this.mGamePoint.FromBR(br);
		}
	}

	// 厩舎内施設の移動要求リクエストパケット
	public class MoveFacilityReqPacket : PacketBase
	{
		/// <summary>
		/// The body is 4 + 4 + 1 + 1 = 10 bytes.
		/// </summary>
		public const int	DATA_SIZE = 34;

		public MoveFacilityReqPacket() : base(PACKET_ID.PACKET_ID_MOVE_FACILITY_REQ, MoveFacilityReqPacket.DATA_SIZE)
		{
		}

		// ユーザID
		public uint mUserID;
		// 施設ID.
		public uint mFacID;
		// X座標.
		public sbyte mPosX = 0;
		// Y座標
		public sbyte mPosY = 0;

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream ms = new MemoryStream(MoveFacilityReqPacket.DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mFacID);
			// The coordinates are single signed bytes, as in the construction request.
			bw.Write(this.mPosX);
			bw.Write(this.mPosY);
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID = br.ReadUInt32();
			this.mFacID = br.ReadUInt32();
			this.mPosX = br.ReadSByte();
			this.mPosY = br.ReadSByte();
		}
	}

	// 厩舎内施設の移動要求.
	public class MoveFacilityRepPacket : PacketBase
	{
		/// <summary>
		/// Also the starting capacity for ToArray's stream.
		/// </summary>
		public const int DATA_SIZE = 41;

		public PacketResult mServerResult = new PacketResult();
		/// <summary>
		/// Written directly after the server result.
		/// </summary>
		public FacilityData mFacility = new FacilityData();

		// 厩舎内施設の移動要求レスポンスパケットのコンストラクタ
		public MoveFacilityRepPacket() : base(PACKET_ID.PACKET_ID_MOVE_FACILITY_REP, MoveFacilityRepPacket.DATA_SIZE)
		{
		}

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream ms = new MemoryStream(MoveFacilityRepPacket.DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(this.mFacility.ToArray());
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mFacility.FromBR(br);
		}
	}

	// 調教処理のリクエストパケット
	public class HorseTrainingReqPacket : PacketBase
	{
		/// <summary>
		/// The body is 4 + 8 + 4 + 1 = 17 bytes.
		/// </summary>
		public const int	DATA_SIZE = 41;

		public HorseTrainingReqPacket() : base(PACKET_ID.PACKET_ID_HORSE_TRAINING_REQ, HorseTrainingReqPacket.DATA_SIZE)
		{
		}

		// ユーザID.
		public uint			mUserID;
		// 馬ID.
		public ulong		mHorseID;
		// 施設ID.
		public uint			mFacilityID;
		// 調教度.
		public byte			mHardness;

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(HorseTrainingReqPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mHorseID);
			bw.Write(this.mFacilityID);
			// A single byte, 0 to 255.
			bw.Write(this.mHardness);
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID		= br.ReadUInt32();
			this.mHorseID		= br.ReadUInt64();
			this.mFacilityID	= br.ReadUInt32();
			this.mHardness		= br.ReadByte();
		}
	}

	// 調教処理のレスポンスパケット
	public class HorseTrainingRepPacket : PacketBase
	{
		/// <summary>
		/// Also the starting capacity for ToArray's stream.
		/// </summary>
		public const int DATA_SIZE = 329;

		public HorseTrainingRepPacket() : base(PACKET_ID.PACKET_ID_HORSE_TRAINING_REP, HorseTrainingRepPacket.DATA_SIZE)
		{
		}

		// サーバーレスポンス.
		public PacketResult mServerResult = new PacketResult();

		/// <summary>
		/// Sent as 4 bytes, right after the server result.
		/// </summary>
		public uint			mTrainingResult;
		/// <summary>
		/// Sent as 4 bytes, before the horse data block.
		/// </summary>
		public uint			mFacilityID;

		// 馬のデータ（進化したかどうかも取得可能）.
		public HorseData	mHorseData = new HorseData();

		/// <summary>
		/// Sent last.
		/// </summary>
		public GamePoint	mGamePoint = new GamePoint();

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(HorseTrainingRepPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(this.mTrainingResult);
			bw.Write(this.mFacilityID);
			bw.Write(this.mHorseData.ToArray());
			bw.Write(this.mGamePoint.ToArray());
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mTrainingResult = br.ReadUInt32();
			this.mFacilityID = br.ReadUInt32();

			// The horse and game point blocks are read in the same order they were written.
			this.mHorseData.FromBR(br);
			this.mGamePoint.FromBR(br);
		}
	}

	// レース番組表取得リクエストパケット.
	public class FetchRaceProgramsReqPacket : PacketBase
	{
		/// <summary>
		/// The body is 4 + 8 = 12 bytes.
		/// </summary>
		public const int		DATA_SIZE = 36;

		public FetchRaceProgramsReqPacket() : base(PACKET_ID.PACKET_ID_FETCH_RACE_PROGRAMS_REQ, FetchRaceProgramsReqPacket.DATA_SIZE)
		{
		}

		// ユーザID.
		public uint			mUserID;
		// 出走馬のID.
		public ulong		mHorseID;
		/// <summary>
		/// Writes the base part, then the 4-byte user ID and the 8-byte horse ID.
		/// </summary>
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(FetchRaceProgramsReqPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mHorseID);
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID = br.ReadUInt32();
			this.mHorseID = br.ReadUInt64();
		}
	}

	// レース番組表取得レスポンスパケット.
	public class FetchRaceProgramsRepPacket : PacketBase
	{
		/// <summary>
		/// Also the starting capacity for ToArray's stream.
		/// </summary>
		public const int DATA_SIZE = 10847;

		public FetchRaceProgramsRepPacket()
		{
			// All seven category entries are created because both directions call methods on each
			// of them.
			for(int index = 0; index < 7; index++) {
				this.mCategoryInfo[index] = new CategoryInformation();
			}
		}

		// サーバーレスポンス.
		public PacketResult		mServerResult = new PacketResult();

		// カテゴリごとの出走可能なレースの最大数をまとめたデータ列.
		public CategoryInformation[]	mCategoryInfo = new CategoryInformation[7];
		/// <summary>
		/// Sent after the seven category blocks.
		/// </summary>
		public RaceEventData			mRaceEvent = new RaceEventData();

		/// <summary>
		/// Sent as 4 bytes, last in the packet.
		/// </summary>
		public uint						mRaceProgramsLen;

		public RaceInformation[]		mRacePrograms	= new RaceInformation[1]; // dummy define

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(FetchRaceProgramsRepPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			// The literal 7 is used here instead of the array's length. Replacing mCategoryInfo
			// with a shorter array makes this loop throw.
			for(int index = 0; index < 7; index++) {
                bw.Write(this.mCategoryInfo[index].ToArray());
			}
			bw.Write(this.mRaceEvent.ToArray());
			bw.Write(this.mRaceProgramsLen);
						
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			for(int index=0; index < 7; index++) {
				this.mCategoryInfo[index].FromBR(br);
			}
			this.mRaceEvent.FromBR(br);
			// Read last, mirroring ToArray.
			this.mRaceProgramsLen = br.ReadUInt32();
		}
	}

	// 出走前にレースイベントマネージャを初期化するための情報のリクエストパケット.
	public class FetchRaceInitDataReqPacket : PacketBase
	{
		/// <summary>
		/// The body is 4 + 8 + 2 + 4 + 4 + 2 + 8 + 4 + 8 + 4 = 48 bytes.
		/// </summary>
		public const int		DATA_SIZE = 72;

		public FetchRaceInitDataReqPacket() : base(PACKET_ID.PACKET_ID_FETCH_RACE_INIT_DATA_REQ, FetchRaceInitDataReqPacket.DATA_SIZE)
		{
		}

		// ユーザID.
		public uint			mUserID;
		// 出走馬のID.
		public ulong		mHorseID;
		// レースのID.
		public ushort		mRaceID;
		// スペシャルレースのID.
		public uint			mSpRaceID;
		// カテゴリ
		public RaceCategory mCategory;
		// 勝利時もらえるアイテム.
		public UInt16		mWinItem;
		// スペシャルレースTOP画面で取得したユニークID(未取得なら0).
		public ulong		mRaceDataID;
		// レースの難易度.
		public RACE_DIFFICULTY_TYPE	mRaceDifficulty;

		// /***********************************************************/
		// /* バレンタインゴーストレース用データ.
		// /* サーバにリクエストを送って自分の誰かを判別してもらい、
		//  結果をサーバから返してもらう.*/
		// /***********************************************************/
		// 参加対象ゴーストレースへ渡すゴーストデータのユニークID.
		public ulong		mVsGhostID;
		// 参加対象ゴーストレースへ渡すユーザデータのユーザID.
		public uint			mVsUserID;

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(FetchRaceInitDataReqPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mUserID);
			bw.Write(this.mHorseID);
			bw.Write(this.mRaceID);
			bw.Write(this.mSpRaceID);
			// The enum is cast to int, so it always takes 4 bytes whatever its underlying type.
			// FromBR casts the Int32 back without any range check.
			bw.Write((int)this.mCategory);
			bw.Write(this.mWinItem);
			bw.Write(this.mRaceDataID);
			// Sent as a 4-byte int, like the category.
			bw.Write((int)this.mRaceDifficulty);
			// The two ghost race values are sent last: 8 bytes, then 4.
			bw.Write(this.mVsGhostID);
			bw.Write(this.mVsUserID);
						
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mUserID		= br.ReadUInt32();
			this.mHorseID		= br.ReadUInt64();
			this.mRaceID		= br.ReadUInt16();
			this.mSpRaceID		= br.ReadUInt32();
			// Any Int32 read here becomes a RaceCategory, including values with no named member.
			this.mCategory		= (RaceCategory)br.ReadInt32();
			this.mWinItem		= br.ReadUInt16();
			this.mRaceDataID	= br.ReadUInt64();
			// Converted from int in the same way as the category.
			this.mRaceDifficulty = (RACE_DIFFICULTY_TYPE)br.ReadInt32();
			this.mVsGhostID		= br.ReadUInt64();
			this.mVsUserID		= br.ReadUInt32();
		}
	}

	// 出走前にレースイベントマネージャを初期化するための情報のレスポンスパケット.
	public class FetchRaceInitDataRepPacket : PacketBase
	{
		/// <summary>
		/// Also the starting capacity for ToArray's stream.
		/// </summary>
		public const int		DATA_SIZE = 27149;

		public FetchRaceInitDataRepPacket() : base(PACKET_ID.PACKET_ID_FETCH_RACE_INIT_DATA_REP, FetchRaceInitDataRepPacket.DATA_SIZE)
		{
			// All 16 RaceUserData entries are created because ToArray and FromBR call methods on
			// every one.
			for ( int index = 0 ; index < 16 ; index++ ) {
				this.mRaceUserData[ index ] = new RaceUserData();
			}
		}

		// サーバーレスポンス.
		public PacketResult					mServerResult	= new PacketResult();
		// ユニークなレース番号.
		public ulong						mUniqueRaceNumber;
		// 出走馬.
		public byte[]						mRaceInitData			= new byte[18047];
		// プレイヤー.
		public byte[]						mPlayerType				= new byte[16];
		// ツイート用目標タイム.
		public uint							mTargetTime;
		//ツイート用目標タイムのターゲットユーザID
		public uint							mTargetUserID;
		// ツイート用目標タイムのターゲットユーザの順位(1位は0).
		public uint							mTargetRank;
		// 俺のタイム.
		public uint							mMyRecord;
		// 俺のタイムの馬の名前.
		public const Int32					mMyRecordHorseNameLen	= 32;
		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public String						mMyRecordHorseName		= String.Empty;
		// フレンドレースのタイムと馬,ID,名前,ユーザ名など.
		public RaceRecord					mFriendRecord			= new RaceRecord();
		// 全国ランキングのタイムと馬,ID,名前,ユーザ名など.
		public RaceRecord					mNationalRecord			= new RaceRecord();
		// 平均タイム.
		public uint							mAverageTime;

		// 出走ユーザ16人分.
		public RaceUserData[]				mRaceUserData			= new RaceUserData[ 16 ];

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(FetchRaceInitDataRepPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);
			// This one counter is reused by all three loops below.
			int				i;

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mServerResult.ToArray());
			bw.Write(this.mUniqueRaceNumber);
			// Writes 18047 bytes one at a time, using a literal bound. A shorter replacement array
			// throws IndexOutOfRangeException, and extra bytes in a longer one are not sent.
			for(i=0; i<18047; i++) {
				bw.Write(this.mRaceInitData[i]);
			}
			// All 16 player type bytes are sent.
			for(i=0; i<16; i++) {
				bw.Write(this.mPlayerType[i]);
			}
			bw.Write(this.mTargetTime);
			bw.Write(this.mTargetUserID);
			bw.Write(this.mTargetRank);
			bw.Write(this.mMyRecord);
			// The name sits in the middle of the stream. If the bytes from Conv.StringToByte and
			// the bytes Conv.GetString consumes differ in length, both records and everything
			// after them are misparsed.
			bw.Write(Conv.StringToByte(this.mMyRecordHorseName, mMyRecordHorseNameLen));
			// The friend record is written before the national record. Swapping them in only one
			// method would swap their contents when parsed.
			bw.Write(this.mFriendRecord.ToArray());
			bw.Write(this.mNationalRecord.ToArray());
			bw.Write(this.mAverageTime);
			// All 16 user blocks are written last, each through its own ToArray.
			for(i=0; i<16; i++) {
				bw.Write(this.mRaceUserData[i].ToArray());
			}
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			this.mUniqueRaceNumber	= br.ReadUInt64();
			// Reads exactly 18047 bytes into the existing array.
			for(int i=0; i<18047; i++) {
				this.mRaceInitData[i] = br.ReadByte();
			}
			for(int i=0; i<16; i++) {
				this.mPlayerType[i] = br.ReadByte();
			}
			this.mTargetTime		= br.ReadUInt32();
			this.mTargetUserID		= br.ReadUInt32();
			this.mTargetRank		= br.ReadUInt32();
			this.mMyRecord			= br.ReadUInt32();
			// Uses the same length constant as ToArray.
			this.mMyRecordHorseName	= Conv.GetString(br, mMyRecordHorseNameLen);
			this.mFriendRecord.FromBR(br);
			this.mNationalRecord.FromBR(br);
			this.mAverageTime = br.ReadUInt32();
			for (int i = 0; i < 16; i++) {
				// Fills the instances made by the constructor.
				this.mRaceUserData[i].FromBR(br);
			}
		}
	}

	// レースの結果をサーバーへ送信するためのリクエストパケット.
	public class SendRaceResultReqPacket : PacketBase 
	{
		/// <summary>
		/// Also the starting capacity for ToArray's stream.
		/// </summary>
		public const int	DATA_SIZE = 4555;

		public SendRaceResultReqPacket() : base(PACKET_ID.PACKET_ID_SEND_RACE_RESULT_REQ, SendRaceResultReqPacket.DATA_SIZE)
		{
			// Creates the 4 helper items and the 16 whip entries, because both directions call
			// methods on each element.
			for (int index = 0; index < 4; index++) {
				this.mHelperItem[index] = new ObjectData();
			}

			for (int index = 0; index < 16; index++) {
				this.mUserWhipData [index] = new UserWhipData();
			}
		}

		// レース結果データ.
		public RaceResult			mRaceResult = new RaceResult();
		// レース結果.
		public LastRaceResultEntry	mLastResult = new LastRaceResultEntry();
		// レースで使った鞭の情報.
		public ObjectData[]			mHelperItem = new ObjectData[ 4 ];
		// 照合用データ
		public int					mUid;
		// マスタークライアントか？.
		public uint					mIsMasterClient;
		// 所属クラブのID.
		public uint					mClubID;
		// 鞭の使用数.
		public UserWhipData[]       mUserWhipData = new UserWhipData[16];
		// マスタークライアントスイッチ交代回数
        public byte mMasterClientSwitchCount;
		// 切断者人数
		public int mDisconnectUserCount;
		// 切断者IDリスト
		public uint[] mDisconnectUserIDs = new uint[16];
		// 周回数が1以上かどうか
		public Int32 mAutoRaceFlag;
		// スペシャルギフト判定用ID
		public uint mSpecialGiftID;

		// パケット変換テーブル.
		public override byte[] ToArray()
		{
			// リクエストパケットを作成する.
			MemoryStream	ms	= new MemoryStream(SendRaceResultReqPacket.DATA_SIZE);
			BinaryWriter	bw	= new BinaryWriter(ms);

			// パケットIDを設定する.
			bw.Write(base.ToArray());
			bw.Write(this.mRaceResult.ToArray());
			bw.Write(this.mLastResult.ToArray());
			// Writes the four helper item blocks with a literal bound.
			for(int index = 0; index < 4; index++) {
				bw.Write(this.mHelperItem[index].ToArray());
			}
			// mUid is a signed 4-byte value.
			bw.Write(this.mUid);
			bw.Write(this.mIsMasterClient);
			bw.Write(this.mClubID);
			// Each of the 16 whip entries is written through its own ToArray.
			for(int index=0; index<16; index++) {
				bw.Write(this.mUserWhipData[index].ToArray());
			}
            // A single byte, so the count can only run from 0 to 255.
            bw.Write(this.mMasterClientSwitchCount);
			// The count and the ID list are independent on the wire: all 16 ID slots are sent
			// whatever value the count holds.
			bw.Write(this.mDisconnectUserCount);
			// All 16 slots are written, at 4 bytes each (64 bytes).
			for (int index = 0; index < 16; index++) {
				bw.Write(this.mDisconnectUserIDs[index]);
			}
			bw.Write(this.mAutoRaceFlag);
			// Written last.
			bw.Write(this.mSpecialGiftID);
			return ms.ToArray();
		}

		// パケット変換テーブル.
		public override void FromArray(Byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				this.FromBR(br);
			}
		}

		// パケット変換テーブル.
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mRaceResult.FromBR(br);
			this.mLastResult.FromBR(br);
			for(int index=0; index<4; index++) {
				this.mHelperItem[index].FromBR(br);
			}
			this.mUid			= br.ReadInt32();
			this.mIsMasterClient = br.ReadUInt32();
			this.mClubID		= br.ReadUInt32();
			for(int index=0; index<16; index++) {
				this.mUserWhipData[index].FromBR(br);
			}
			// Read as a single byte, matching ToArray.
			this.mMasterClientSwitchCount = br.ReadByte();
			this.mDisconnectUserCount = br.ReadInt32();
			for (int index = 0; index < 16; index++) {
				this.mDisconnectUserIDs[index] = br.ReadUInt32();
			}
			this.mAutoRaceFlag			= br.ReadInt32();
			// The last field. Any bytes after it are left unread.
			this.mSpecialGiftID			= br.ReadUInt32();
		}

	}
}
