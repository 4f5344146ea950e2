/*
 * Builds and parses the binary messages exchanged with the server for horse pedigree and
 * shadow-roll settings, user ID changes, mini-games, horse farm assignment, CvC entry and
 * matching, and club lookup, search and management. Each class hands its packet ID and DATA_SIZE
 * to PacketBase. ToArray writes the base header and then its own fields in a fixed order.
 * FromArray wraps the bytes in a BinaryReader and hands off to FromBR, which reads the header
 * through base.FromBR and then the fields in that same order. Every reply class places a
 * PacketResult directly after the header, ahead of its payload.
 */
using UnityEngine;
using System;
using System.IO;

namespace _NetTask
{
/// <summary>
/// Reply carrying only the server result, so its body after the header is just the PacketResult
/// bytes.
/// </summary>
public class SetHorseShadowRollRepPacket : PacketBase
{
    public const int DATA_SIZE = 32;
    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果

    /*
     * コンストラクタ
     */
    public SetHorseShadowRollRepPacket()
        : base(PACKET_ID.PACKET_ID_SET_HORSE_SHADOW_ROLL_REP, DATA_SIZE)
    {
    }

    /*
     * シャドーロール設定要求応答
     */
    public override byte[] ToArray()
    {
        // DATA_SIZE is only the stream's starting capacity here. The stream grows if more is
        // written, and memStream.ToArray returns just the bytes actually written, so a wrong
        // DATA_SIZE neither pads nor cuts the output.
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        // BinaryWriter passes each write straight through to the MemoryStream, so no Flush is
        // needed before memStream.ToArray reads the buffer.
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());

        // サーバー実行の結果
        binWriter.Write(mServerResult.ToArray());

        // The result is the header bytes from base.ToArray followed by mServerResult's own bytes,
        // which is the order FromBR reads them back.
        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        // The using block disposes both the reader and the MemoryStream it wraps once FromBR
        // returns. If data is shorter than what FromBR reads, BinaryReader throws
        // EndOfStreamException, and any bytes beyond the last field are left unread.
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            // FromArray is only a wrapper, and the layout lives in FromBR. Because FromBR is
            // public, it can also parse this packet from a reader positioned inside a larger
            // stream.
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	// The header must be consumed first so the reader sits at the start of the body when
       	// mServerResult reads.
       	base.FromBR(br);

        // サーバー実行の結果
        mServerResult.FromBR(br);
    }
}

/*
 * 血統データ取得要求
 */
public class FetchPedigreeDataReqPacket : PacketBase
{
    /// <summary>
    /// The body is a 4-byte user ID plus an 8-byte horse ID, 12 bytes in all. 36 minus 12 leaves
    /// 24, the same gap seen in the other requests here whose field sizes are all shown.
    /// </summary>
    public const int DATA_SIZE = 36;

  	/// <summary>
  	/// Written with BinaryWriter.Write(uint), so it takes 4 little-endian bytes.
  	/// </summary>
  	public uint		mUserID;				// ユーザID
    /// <summary>
    /// Takes 8 bytes on the wire and is read back with ReadUInt64.
    /// </summary>
    public UInt64	mHorseID;				// 馬ID

    /*
     * コンストラクタ
     */
    public FetchPedigreeDataReqPacket()
        : base(PACKET_ID.PACKET_ID_FETCH_PEDIGREE_DATA_REQ, DATA_SIZE)
    {
    }

    /*
     * 血統データ取得要求 
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        // The user ID precedes the horse ID, and FromBR must read them in exactly this order.
        binWriter.Write(this.mUserID);
        binWriter.Write(this.mHorseID);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        // Reads mirror ToArray: the 4-byte user ID, then the 8-byte horse ID.
        this.mUserID = br.ReadUInt32();
        this.mHorseID = br.ReadUInt64();
   }
}

/*
 * 血統データ取得要求応答
 */
public class FetchPedigreeDataRepPacket : PacketBase
{
    /// <summary>
    /// Most of this count belongs to PedigreeData and HorseData, whose layouts their own classes
    /// define. Nothing here recomputes the count if either class changes.
    /// </summary>
    public const int DATA_SIZE = 1695;
    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果
  	/// <summary>
  	/// The nested objects are allocated up front because FromBR fills them in place rather than
  	/// creating new ones. A null in either field makes parsing throw NullReferenceException.
  	/// </summary>
  	public PedigreeData mPedigreeData = new PedigreeData();		// 祖先データ
  	public HorseData    mHorseData = new HorseData();			// 馬データ

    /*
     * コンストラクタ
     */
    public FetchPedigreeDataRepPacket()
        : base(PACKET_ID.PACKET_ID_FETCH_PEDIGREE_DATA_REP, DATA_SIZE)
    {
    }

    /*
     * 血統データ取得要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());

        // サーバー実行の結果
        binWriter.Write(mServerResult.ToArray());

               
		// データ
        binWriter.Write(this.mPedigreeData.ToArray());
        // Horse data follows pedigree data. Both nested FromBR calls draw from the one shared
        // reader, so swapping them on one side only would shift where each starts.
        binWriter.Write(this.mHorseData.ToArray());

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        // サーバー実行の結果
        mServerResult.FromBR(br);

        // The reader position left after mServerResult is where pedigree data begins.
        this.mPedigreeData.FromBR(br);
        this.mHorseData.FromBR(br);
   }
}

/*
 * ユーザーID変更要求 
 */
public class ChangeUserIDReqPacket : PacketBase
{
    /// <summary>
    /// The length constants below (32+12+48+48+32+64 = 236) plus the two 4-byte IDs give 244 body
    /// bytes. Adding the 24-byte gap seen in the other requests gives 268.
    /// </summary>
    public const int DATA_SIZE = 268;
  	public uint mUserID;						// ユーザID
  	/// <summary>
  	/// Each length constant is passed to both StringToByte in ToArray and GetString in FromBR.
  	/// Changing one moves the position of every field after it.
  	/// </summary>
  	public const int mUserNameLen = 32;			// ユーザ名
    public string mUserName = String.Empty;

  	public const int mPasswordLen = 12;			// パスワード
    public string mPassword = String.Empty;

  	public const int mCampaignCodeLen = 48;		// 招待コード
    public string mCampaignCode = String.Empty;

  	public const int mBootCodeLen = 48;			// ブートコード(ユーザノート画像取得用)
    public string mBootCode = String.Empty;

  	/// <summary>
  	/// A 4-byte unsigned value that sits between the boot code and MAC address strings.
  	/// </summary>
  	public uint	mNoahID;					// NoahID

  	public const int mMacAddressLen = 32;		// MACアドレス
    public string mMacAddress = String.Empty;	

  	public const int mDeviceUniqueIDLen = 64;	// デバイス固有ID
    public string mDeviceUniqueID = String.Empty;

   /*
     * コンストラクタ
     */
    public ChangeUserIDReqPacket()
        : base(PACKET_ID.PACKET_ID_CHANGE_USER_ID_REQ, DATA_SIZE)
    {
        
    }

    /*
     * ユーザーID変更要求 
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(this.mUserID);
        // The strings are written in this order, and GetString in FromBR must read them back in
        // the same order with the same lengths.
        binWriter.Write(ConvUtil.Conv.StringToByte(this.mUserName, mUserNameLen));
        binWriter.Write(ConvUtil.Conv.StringToByte(this.mPassword, mPasswordLen));
        binWriter.Write(ConvUtil.Conv.StringToByte(this.mCampaignCode, mCampaignCodeLen));
        binWriter.Write(ConvUtil.Conv.StringToByte(this.mBootCode, mBootCodeLen));
        // mNoahID comes after four strings, so FromBR reads it only after consuming all four
        // string slots.
        binWriter.Write(this.mNoahID);
        binWriter.Write(ConvUtil.Conv.StringToByte(this.mMacAddress, mMacAddressLen));
        binWriter.Write(ConvUtil.Conv.StringToByte(this.mDeviceUniqueID, mDeviceUniqueIDLen));

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        this.mUserID = br.ReadUInt32();
        // Each GetString call gets the same length constant that ToArray used for that field,
        // which keeps the reader aligned for every field after it.
        this.mUserName = ConvUtil.Conv.GetString(br, mUserNameLen);
        this.mPassword = ConvUtil.Conv.GetString(br, mPasswordLen);
        this.mCampaignCode = ConvUtil.Conv.GetString(br, mCampaignCodeLen);
        this.mBootCode = ConvUtil.Conv.GetString(br, mBootCodeLen);
        this.mNoahID = br.ReadUInt32();
        this.mMacAddress = ConvUtil.Conv.GetString(br, mMacAddressLen);
        this.mDeviceUniqueID = ConvUtil.Conv.GetString(br, mDeviceUniqueIDLen);
    }
}

/*
 * ユーザーID変更要求応答
 */
public class ChangeUserIDRepPacket : PacketBase
{
    /// <summary>
    /// 512 minus the 480-byte message slot and the 24-byte gap leaves 8 bytes for the PacketResult.
    /// That matches the 32 − 24 = 8 implied by the result-only replies.
    /// </summary>
    public const int DATA_SIZE = 512;
    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果
  	/// <summary>
  	/// The same constant is passed to StringToByte and GetString for this field.
  	/// </summary>
  	public const int mInvitedMsgLen = 480;
  	public string mInvitedMsg = String.Empty;

    /*
     * コンストラクタ
     */
    public ChangeUserIDRepPacket()
        : base(PACKET_ID.PACKET_ID_CHANGE_USER_ID_REP, DATA_SIZE)
    {
    }

    /*
     * ユーザーID変更要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());

        // サーバー実行の結果
        binWriter.Write(mServerResult.ToArray());

        // mInvitedMsg starts as String.Empty, so an unset message still reaches StringToByte as a
        // string rather than null.
        binWriter.Write(ConvUtil.Conv.StringToByte(this.mInvitedMsg, mInvitedMsgLen));

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        // サーバー実行の結果
        mServerResult.FromBR(br);

        // The message is read after mServerResult because that is where ToArray placed it.
        this.mInvitedMsg = ConvUtil.Conv.GetString(br, mInvitedMsgLen);
    }
}

/*
* ミニゲーム開始要求
*/
public class StartMiniGameReqPacket : PacketBase
{
    /// <summary>
    /// This size includes the bytes of ObjectData, whose layout that class defines.
    /// </summary>
    public const int DATA_SIZE = 34;

    public uint mUserID;
    /// <summary>
    /// Created at construction so FromBR can fill it in place.
    /// </summary>
    public ObjectData mNeedObj = new ObjectData();

    /*
     * コンストラクタ
     */
    public StartMiniGameReqPacket()
        : base(PACKET_ID.PACKET_ID_START_MINI_GAME_REQ, DATA_SIZE)
    {
    }

    /*
     * ミニゲーム開始要求
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(this.mUserID);
       	// mNeedObj serializes itself, and its bytes follow the user ID directly.
       	binWriter.Write(this.mNeedObj.ToArray());

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        this.mUserID = br.ReadUInt32();
       	// ObjectData reads from the same reader, continuing right after the user ID.
       	this.mNeedObj.FromBR(br);
   }
}

/*
* ミニゲーム開始要求応答
*/
public class StartMiniGameRepPacket : PacketBase
{
    /// <summary>
    /// Covers the header, the PacketResult and the bytes of GamePoint.
    /// </summary>
    public const int DATA_SIZE = 76;

    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果
    /// <summary>
    /// FromBR fills this object in place, so replacing it with null makes parsing throw
    /// NullReferenceException.
    /// </summary>
    public GamePoint mGamePoint = new GamePoint();

    /*
     * コンストラクタ
     */
    public StartMiniGameRepPacket()
        : base(PACKET_ID.PACKET_ID_START_MINI_GAME_REP, DATA_SIZE)
    {
    }

    /*
     * ミニゲーム開始要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());

        // The result comes first and the game points second, which is the same order FromBR uses.
        binWriter.Write(mServerResult.ToArray());
        binWriter.Write(mGamePoint.ToArray());

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        mServerResult.FromBR(br);
        mGamePoint.FromBR(br);
    }
}

/*
* ミニゲーム終了要求
*/
public class EndMiniGameReqPacket : PacketBase
{
    /// <summary>
    /// The body is 8 bytes: user ID then score, each written as a 4-byte unsigned integer.
    /// </summary>
    public const int DATA_SIZE = 32;

    public uint mUserID;
    public uint mScore;

    /*
     * コンストラクタ
     */
    public EndMiniGameReqPacket()
        : base(PACKET_ID.PACKET_ID_END_MINI_GAME_REQ, DATA_SIZE)
    {
    }

    /*
     * ミニゲーム終了要求
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(this.mUserID);
        // mScore is a uint, so it goes out as 4 bytes holding 0 to 4294967295.
        binWriter.Write(this.mScore);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        this.mUserID = br.ReadUInt32();
        this.mScore = br.ReadUInt32();
    }
}

/*
* ミニゲーム終了要求応答
*/
public class EndMiniGameRepPacket : PacketBase
{
    /// <summary>
    /// Result-only reply, laid out like SetHorseShadowRollRepPacket: header, then PacketResult.
    /// </summary>
    public const int DATA_SIZE = 32;

    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果

    /*
     * コンストラクタ
     */
    public EndMiniGameRepPacket()
        : base(PACKET_ID.PACKET_ID_END_MINI_GAME_REP, DATA_SIZE)
    {
    }

    /*
     * ミニゲーム終了要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());

        binWriter.Write(mServerResult.ToArray());

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        mServerResult.FromBR(br);
    }
}

/*
* 馬の牧場ID設定要求
*/
public class SetHorseFarmIDReqPacket : PacketBase
{
    /// <summary>
    /// 836 = 24 + 812. The 812 body bytes are 4 (user ID) + 50×8 (first horse list) + 4 (first farm
    /// ID) + 50×8 (second horse list) + 4 (second farm ID).
    /// </summary>
    public const int DATA_SIZE = 836;

    public uint mUserID;
    /// <summary>
    /// The farm IDs are declared first, but the wire order is user ID, first horse list, first farm
    /// ID, second horse list, second farm ID. Each farm ID trails its own list.
    /// </summary>
    public int mFarmID_0;
    public int mFarmID_1;
    /// <summary>
    /// Exactly 50 entries are always written and read, and unfilled slots go out as whatever they
    /// hold, 0 for a fresh array. A replacement array shorter than 50 makes the loops throw
    /// IndexOutOfRangeException, and entries past index 49 are ignored.
    /// </summary>
    public UInt64[] mHorseID_0 = new UInt64[50];
    public UInt64[] mHorseID_1 = new UInt64[50];
    /*
     * コンストラクタ
     */
    public SetHorseFarmIDReqPacket()
        : base(PACKET_ID.PACKET_ID_SET_HORSE_FARM_ID_REQ, DATA_SIZE)
    {
    }

    /*
     * 馬の牧場ID設定要求
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(this.mUserID);
        // The loop bound is the literal 50, not the array's Length.
        for(int i=0;i<50;i++) {
			binWriter.Write(this.mHorseID_0[i]);
		}
        // Farm ID 0 goes after its 50 horse IDs, not right after the user ID.
        binWriter.Write(mFarmID_0);
        for(int i=0;i<50;i++) {
			binWriter.Write(this.mHorseID_1[i]);
		}
        binWriter.Write(mFarmID_1);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        this.mUserID = br.ReadUInt32();
        // Reads back into the existing arrays, overwriting all 50 slots of each.
        for(int i=0;i<50;i++) {
			this.mHorseID_0[i] = br.ReadUInt64();
		}
        // ReadInt32 matches the signed int written for each farm ID.
        mFarmID_0 = br.ReadInt32();
        for(int i=0;i<50;i++) {
			this.mHorseID_1[i] = br.ReadUInt64();
		}
        mFarmID_1 = br.ReadInt32();
   }
}

/*
* 馬の牧場ID設定要求応答
*/
public class SetHorseFarmIDRepPacket : PacketBase
{
    /// <summary>
    /// Result-only reply: header, then PacketResult.
    /// </summary>
    public const int DATA_SIZE = 32;
    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果
    /*
     * コンストラクタ
     */
    public SetHorseFarmIDRepPacket()
        : base(PACKET_ID.PACKET_ID_SET_HORSE_FARM_ID_REP, DATA_SIZE)
    {
    }

    /*
     * 馬の牧場ID設定要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(mServerResult.ToArray());

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        mServerResult.FromBR(br);
   }
}

/*
 * CvCエントリー要求
 */
public class CvCEntryReqPacket : PacketBase
{
    /// <summary>
    /// The body is five 4-byte values, 20 bytes: user ID, club ID, count, league and user count.
    /// </summary>
    public const int DATA_SIZE = 44;

  	public uint mUserID;					// ユーザID
  	public uint mClubID;					// クラブID
  	public uint mCvCCount;					// 対戦回数
    /// <summary>
    /// Held as CLUB_LEAGUE in memory but carried on the wire as a 4-byte int.
    /// </summary>
    public CLUB_LEAGUE mLeague;				// リーグ

  	public uint mUserNum;					// 登録ユーザ数

    /*
     * コンストラクタ
     */
    public CvCEntryReqPacket()
        : base(PACKET_ID.PACKET_ID_CVC_ENTRY_REQ, DATA_SIZE)
    {
        
    }

    /*
     * CvCエントリー要求 
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(this.mUserID);
        binWriter.Write(this.mClubID);
        binWriter.Write(this.mCvCCount);
        // The explicit int cast fixes this field at 4 bytes, whatever the enum's underlying type
        // is.
        binWriter.Write((int)this.mLeague);
        binWriter.Write(this.mUserNum);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        this.mUserID = br.ReadUInt32();
        this.mClubID = br.ReadUInt32();
        this.mCvCCount = br.ReadUInt32();
        // C# allows casting any int to an enum, so an undefined league number still yields a
        // CLUB_LEAGUE value here.
        this.mLeague = (CLUB_LEAGUE)br.ReadInt32();
        this.mUserNum = br.ReadUInt32();
    }
}

/*
 * CvCエントリー要求応答
 */
public class CvCEntryRepPacket : PacketBase
{
    public const int DATA_SIZE = 32;
    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果

    /*
     * コンストラクタ
     */
    public CvCEntryRepPacket()
        : base(PACKET_ID.PACKET_ID_CVC_ENTRY_REP, DATA_SIZE)
    {
    }

    /*
     * CvCエントリー要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        // Same result-only layout as the other 32-byte replies in this file.
        binWriter.Write(this.mServerResult.ToArray());

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        mServerResult.FromBR(br);
    }
}

/*
 * CvCマッチング要求
 */
public class CvCMatchingReqPacket : PacketBase
{
    /// <summary>
    /// Three 4-byte values make a 12-byte body.
    /// </summary>
    public const int DATA_SIZE = 36;

  	public uint mUserID;					// ユーザID
  	public uint mClubID;					// クラブID
  	public uint mCvCCount;					// 対戦回数

    /*
     * コンストラクタ
     */
    public CvCMatchingReqPacket()
        : base(PACKET_ID.PACKET_ID_CVC_MATCHING_REQ, DATA_SIZE)
    {
        
    }

    /*
     * CvCマッチング要求 
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(this.mUserID);
        binWriter.Write(this.mClubID);
        binWriter.Write(this.mCvCCount);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        this.mUserID = br.ReadUInt32();
        this.mClubID = br.ReadUInt32();
        this.mCvCCount = br.ReadUInt32();
    }
}

/*
 * CvCマッチング要求応答
 */
public class CvCMatchingRepPacket : PacketBase
{
    /// <summary>
    /// 300 covers the header, the result, two 4-byte club IDs, two ClubInfo blocks and the trailing
    /// user count.
    /// </summary>
    public const int DATA_SIZE = 300;
    /// <summary>
    /// Declared first but written last, after both ClubInfo blocks. Moving it in ToArray without
    /// doing the same in FromBR would misread it.
    /// </summary>
    public uint	mUserNum;				// 登録ユーザ数
    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果
  	/// <summary>
  	/// Always two slots, holding zeros until FromBR fills them.
  	/// </summary>
  	public uint[] mMatchingClubID = new uint[2];		// マッチングされたクラブID配列、[0]＝自クラブID
  	public ClubInfo[] mClubInfo = new ClubInfo[2];	// 対戦クラブ情報

    /*
     * コンストラクタ
     */
    public CvCMatchingRepPacket()
        : base(PACKET_ID.PACKET_ID_CVC_MATCHING_REP, DATA_SIZE)
    {
        // The ClubInfo slots must exist before FromBR, which calls FromBR on each element instead
        // of creating new ones. Without this loop, parsing throws NullReferenceException.
        for (int i = 0; i < 2; i++) {
	       mClubInfo[i] = new ClubInfo();
        }
    }

    /*
     * CvCマッチング要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());

        binWriter.Write(mServerResult.ToArray());
        // Both club IDs come before any ClubInfo, not interleaved with them.
        for (int i = 0; i < 2; i++) {
	        binWriter.Write(mMatchingClubID[i]);
        }
        for (int i = 0; i < 2; i++) {
	        binWriter.Write(mClubInfo[i].ToArray());
        }
        binWriter.Write(mUserNum);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        mServerResult.FromBR(br);
        // Reads mirror ToArray: both IDs, then both infos, then the user count.
        for (int i = 0; i < 2; i++) {
	        mMatchingClubID[i] = br.ReadUInt32();
        }
        for (int i = 0; i < 2; i++) {
	        mClubInfo[i].FromBR(br);
        }
        mUserNum = br.ReadUInt32();
    }
}

/*
 * クラブ情報取得要求
 */
public class FetchClubDataReqPacket : PacketBase
{
    /// <summary>
    /// The body is the user ID and the club ID, 4 bytes each.
    /// </summary>
    public const int DATA_SIZE = 32;

  	public uint mUserID;		// ユーザＩＤ
  	public uint mClubID;		// クラブID

    /*
     * コンストラクタ
     */
    public FetchClubDataReqPacket()
        : base(PACKET_ID.PACKET_ID_FETCH_CLUB_DATA_REQ, DATA_SIZE)
    {
        
    }

    /*
     * クラブ情報取得要求 
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(this.mUserID);
        binWriter.Write(this.mClubID);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        this.mUserID = br.ReadUInt32();
        this.mClubID = br.ReadUInt32();
    }
}

/*
 * クラブ情報取得要求応答
 */
public class FetchClubDataRepPacket : PacketBase
{
    /// <summary>
    /// This size includes the bytes of ClubData, plus 4 for the role, 8 for the server time and 1
    /// for the single-byte parameter. That trailing single byte is why the total is odd.
    /// </summary>
    public const int DATA_SIZE = 1353;
    /// <summary>
    /// Declared first but sent after mClubData as a 4-byte int, and FromBR casts whatever int
    /// arrives back to CLUB_ROLL.
    /// </summary>
    public CLUB_ROLL 			mRoll;		// ユーザの役職
    public UInt64				mServerTime;
    /// <summary>
    /// Written with Write(byte), so it takes a single byte and is the last field of the packet.
    /// </summary>
    public byte mParamPhotonProtocol;
    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果
  	public ClubData 			mClubData = new ClubData();	// クラブデータ

    /*
     * コンストラクタ
     */
    public FetchClubDataRepPacket()
        : base(PACKET_ID.PACKET_ID_FETCH_CLUB_DATA_REP, DATA_SIZE)
    {
    }

    /*
     * クラブ情報取得要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());

        // サーバー実行の結果
        binWriter.Write(mServerResult.ToArray());

        // Club data comes first, then the role, the time and the one-byte parameter, and FromBR
        // reads them in that order.
        binWriter.Write(this.mClubData.ToArray());
        binWriter.Write((int)this.mRoll);
        binWriter.Write(this.mServerTime);
        binWriter.Write(this.mParamPhotonProtocol);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        // サーバー実行の結果
        mServerResult.FromBR(br);

        this.mClubData.FromBR(br);
        this.mRoll = (CLUB_ROLL)br.ReadInt32();
        // Read as a raw 64-bit value, with no unit or conversion applied by this code.
        this.mServerTime = br.ReadUInt64();
        this.mParamPhotonProtocol = br.ReadByte();
    }
}

/*
 * クラブ加入申請ユーザ情報取得要求
 */
public class FetchJoinReqUsersReqPacket : PacketBase
{
    /// <summary>
    /// The body is 12 bytes: user ID, club ID and page number.
    /// </summary>
    public const int DATA_SIZE = 36;

  	public uint mUserID;		// ユーザＩＤ
  	public uint mClubID;		// クラブID
  	/// <summary>
  	/// Signed, unlike the two IDs, and written and read as a 4-byte int.
  	/// </summary>
  	public int mPage;			// ページ

    /*
     * コンストラクタ
     */
    public FetchJoinReqUsersReqPacket()
        : base(PACKET_ID.PACKET_ID_FETCH_JOIN_REQ_USERS_REQ, DATA_SIZE)
    {
        
    }

    /*
     * クラブ加入申請ユーザ情報取得要求
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(this.mUserID);
        binWriter.Write(this.mClubID);
        binWriter.Write(this.mPage);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        this.mUserID = br.ReadUInt32();
        this.mClubID = br.ReadUInt32();
        this.mPage = br.ReadInt32();
    }
}

/*
 * クラブ加入申請ユーザ情報取得要求応答
 */
public class FetchJoinReqUsersRepPacket : PacketBase
{
    /// <summary>
    /// Covers the header, the result and ten ClubMember blocks.
    /// </summary>
    public const int DATA_SIZE = 752;
  	/// <summary>
  	/// ToArray and FromBR always handle all ten entries, however many of them hold real data.
  	/// </summary>
  	public ClubMember[] 		mJoinReqUser = new ClubMember[10];		// 加入申請ユーザ
    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果

    /*
     * コンストラクタ
     */
    public FetchJoinReqUsersRepPacket()
        : base(PACKET_ID.PACKET_ID_FETCH_JOIN_REQ_USERS_REP, DATA_SIZE)
    {
        // FromBR fills each slot in place, so all ten ClubMember objects must be created here.
        for (int i = 0; i < 10; i++) {
	       mJoinReqUser[i] = new ClubMember();
        }
    }

    /*
     * クラブ加入申請ユーザ情報取得要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());

        binWriter.Write(mServerResult.ToArray());

        // The loop bound is the literal 10, so a shorter replacement array throws
        // IndexOutOfRangeException.
        for (int i = 0; i < 10; i++) {
	        binWriter.Write(this.mJoinReqUser[i].ToArray());
        }

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        mServerResult.FromBR(br);

        for (int i = 0; i < 10; i++) {
	        this.mJoinReqUser[i].FromBR(br);
        }
    }
}

/*
 * クラブ検索要求
 */
public class SearchClubReqPacket : PacketBase
{
    /// <summary>
    /// 112 = 24 + 88. The 88 body bytes are the 4-byte user ID, the 64-byte name slot, and five
    /// 4-byte values: three enums, the page and the recommended-search value.
    /// </summary>
    public const int DATA_SIZE = 112;

  	public uint mUserID;				// ユーザＩＤ

  	public const int mClubNameLen = 64;	// クラブ名
    public string mClubName = String.Empty;

    public CLUB_RECRUIT_STATE mRecruitState;					// 募集状態
    public CLUB_PLAY_ATTR mPlayAttr;							// プレイ属性
    public CLUB_LEAGUE	  mLeague;								// リーグ
  	public int mPage;						// ページ番号
  	/// <summary>
  	/// Sent as a 4-byte int rather than as a bool.
  	/// </summary>
  	public int mIsRecommendedSearch;		// おすすめ検索か

    /*
     * コンストラクタ
     */
    public SearchClubReqPacket()
        : base(PACKET_ID.PACKET_ID_SEARCH_CLUB_REQ, DATA_SIZE)
    {
        
    }

    /*
     * クラブ検索要求
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(this.mUserID);
        // The club name is the only string and sits between the user ID and the three enum fields.
        binWriter.Write(ConvUtil.Conv.StringToByte(this.mClubName, mClubNameLen));
        // Each enum is cast to int so it goes out as exactly 4 bytes.
        binWriter.Write((int)this.mRecruitState);
        binWriter.Write((int)this.mPlayAttr);
        binWriter.Write((int)this.mLeague);
        binWriter.Write(this.mPage);
        binWriter.Write(this.mIsRecommendedSearch);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        this.mUserID = br.ReadUInt32();
        this.mClubName = ConvUtil.Conv.GetString(br, mClubNameLen);
        // The enums come back through plain casts from ReadInt32, so undefined numbers pass
        // through as enum values.
        this.mRecruitState = (CLUB_RECRUIT_STATE)br.ReadInt32();
        this.mPlayAttr = (CLUB_PLAY_ATTR)br.ReadInt32();
        this.mLeague = (CLUB_LEAGUE)br.ReadInt32();
        this.mPage = br.ReadInt32();
        this.mIsRecommendedSearch = br.ReadInt32();
    }
}

/*
 * クラブ検索要求応答
 */
public class SearchClubRepPacket : PacketBase
{
    /// <summary>
    /// Covers the header, the result and ten ClubInfo blocks.
    /// </summary>
    public const int DATA_SIZE = 1312;
  	public ClubInfo[] 		mClubInfo = new ClubInfo[10];		// クラブ情報
    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果

    /*
     * コンストラクタ
     */
    public SearchClubRepPacket()
        : base(PACKET_ID.PACKET_ID_SEARCH_CLUB_REP, DATA_SIZE)
    {
        // All ten ClubInfo objects must exist before FromBR fills them in place.
        for (int i = 0; i < 10; i++) {
	       mClubInfo[i] = new ClubInfo();
        }
    }

    /*
     * クラブ検索要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());

        binWriter.Write(mServerResult.ToArray());

        for (int i = 0; i < 10; i++) {
	        binWriter.Write(this.mClubInfo[i].ToArray());
        }

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        mServerResult.FromBR(br);

        for (int i = 0; i < 10; i++) {
	        this.mClubInfo[i].FromBR(br);
        }
    }
}

/*
 * クラブ管理要求
 */
public class ClubManagementReqPacket : PacketBase
{
    /// <summary>
    /// 624 = 24 + 600. The 600 body bytes are four 4-byte values, the 64-byte name slot, the
    /// 512-byte comment slot and two 4-byte enums.
    /// </summary>
    public const int DATA_SIZE = 624;

  	public uint mUserID;					// ユーザＩＤ
  	public uint mClubID;					// クラブＩＤ
    /// <summary>
    /// The packet's layout does not depend on this value: every field below is written whatever
    /// mReqID holds.
    /// </summary>
    public CLUB_MNG_REQ mReqID;				// 要求ＩＤ
  	public uint mTgtUserID;					// 対象ＩＤ

  	public const int mClubNameLen =  64;	// クラブ名
    public string mClubName = String.Empty;

  	public const int mClubCommentLen =  512;// クラブ紹介文
    public string mClubComment = String.Empty;

    public CLUB_RECRUIT_STATE mRecruitState;					// 募集状態
    public CLUB_PLAY_ATTR mPlayAttr;							// プレイ属性

    /*
     * コンストラクタ
     */
    public ClubManagementReqPacket()
        : base(PACKET_ID.PACKET_ID_CLUB_MANAGEMENT_REQ, DATA_SIZE)
    {
        
    }

    /*
     * クラブ管理要求 
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());
        binWriter.Write(this.mUserID);
        binWriter.Write(this.mClubID);
        binWriter.Write((int)this.mReqID);
        binWriter.Write(this.mTgtUserID);
        // The name and comment strings come between the target user ID and the two enum fields.
        binWriter.Write(ConvUtil.Conv.StringToByte(this.mClubName, mClubNameLen));
        binWriter.Write(ConvUtil.Conv.StringToByte(this.mClubComment, mClubCommentLen));
        binWriter.Write((int)this.mRecruitState);
        binWriter.Write((int)this.mPlayAttr);

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        this.mUserID = br.ReadUInt32();
        this.mClubID = br.ReadUInt32();
        // The cast keeps an undefined number as a CLUB_MNG_REQ value.
        this.mReqID = (CLUB_MNG_REQ)br.ReadInt32();
        this.mTgtUserID = br.ReadUInt32();
        this.mClubName = ConvUtil.Conv.GetString(br, mClubNameLen);
        this.mClubComment = ConvUtil.Conv.GetString(br, mClubCommentLen);
        this.mRecruitState = (CLUB_RECRUIT_STATE)br.ReadInt32();
        this.mPlayAttr = (CLUB_PLAY_ATTR)br.ReadInt32();
    }
}

/*
 * クラブ管理要求応答
 */
public class ClubManagementRepPacket : PacketBase
{
    /// <summary>
    /// Covers the header, the result, one ClubInfo, the 4-byte role and eight CvCInfo blocks.
    /// </summary>
    public const int DATA_SIZE = 356;
    /// <summary>
    /// Declared first but sent after mClubInfo, between it and the CvCInfo array.
    /// </summary>
    public CLUB_ROLL mClubRoll;					// クラブでのユーザ権限
    public PacketResult mServerResult = new PacketResult();// サーバー実行の結果
    public ClubInfo mClubInfo = new ClubInfo();				// クラブ情報
  	/// <summary>
  	/// Fixed at eight entries, all of which are written and read whatever they contain.
  	/// </summary>
  	public CvCInfo[] 		mCvCInfo   = new CvCInfo[8];		// CvC情報

    /*
     * コンストラクタ
     */
    public ClubManagementRepPacket()
        : base(PACKET_ID.PACKET_ID_CLUB_MANAGEMENT_REP, DATA_SIZE)
    {
        // Creates every CvCInfo because FromBR fills existing objects in place.
        for (int i = 0; i < 8; i++) {
	       mCvCInfo[i] = new CvCInfo();
        }
    }

    /*
     * クラブ管理要求応答
     */
    public override byte[] ToArray()
    {
        MemoryStream memStream = new MemoryStream(DATA_SIZE);
        BinaryWriter binWriter = new BinaryWriter(memStream);
        // コマンド
        binWriter.Write(base.ToArray());

        binWriter.Write(mServerResult.ToArray());
        binWriter.Write(this.mClubInfo.ToArray());
        binWriter.Write((int)this.mClubRoll);
        for (int i = 0; i < 8; i++) {
	        binWriter.Write(this.mCvCInfo[i].ToArray());
        }

        return memStream.ToArray();
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromArray(byte[] data)
    {
        using (var binRead = new BinaryReader(new MemoryStream(data)))
        {
            this.FromBR(binRead);
        }
    }

    /*
     * バイナリベースのデータ展開
     */
    public override void FromBR(BinaryReader br) 
    {
       	base.FromBR(br);

        mServerResult.FromBR(br);
        this.mClubInfo.FromBR(br);
        // The role is read between the club info and the CvC list, matching ToArray.
        this.mClubRoll = (CLUB_ROLL)br.ReadInt32();
        for (int i = 0; i < 8; i++) {
	        this.mCvCInfo[i].FromBR(br);
        }
    }
}
};
