/*
 * Defines the binary request and reply messages exchanged with the game server. Every message
 * starts with the same 24-byte header from PacketBase, whose constructor sets the packet ID, the
 * declared size and the app version. Each subclass writes base.ToArray() first and then appends
 * its own fields. Each subclass FromBR calls base.FromBR before reading its own fields in the same
 * order. Fixed-width strings go through ConvUtil.Conv, with one length constant per field used for
 * both writing and reading.
 */
using UnityEngine;
using System.Net.Sockets;
using System.IO;
using System.Text;

namespace _NetTask 
{
	//--------------- パケットを定義クラス ----------------
	
	// パケット共通
	public class PacketBase 
	{
		/// <summary>
		/// Six 4-byte ints make up the 24-byte header.
		/// </summary>
		public const int DATA_SIZE = 4 + 4 + 4 + 4 + 4 + 4; //パケットID + パケットサイズ + ProtocolID + App version + VLA Offset + AccessToken
		public const int BASE_SIZE = 20;
		/// <summary>
		/// Shared by every packet built afterwards. It is ORed into mAppVersion in the constructor
		/// and read by IsGenuinServer, so changing it with SetDummyServer affects only packets
		/// created later.
		/// </summary>
		public static int SERVER_TYPE_NUM = int.MinValue;
		public enum ServerType {
			DUMMY_SERVER = 0,
			TEST_SERVER,
			GENUIN_SERVER,
		}
		public static void SetDummyServer(bool type){
			// true sets 0, and false restores int.MinValue, the value IsGenuinServer tests for.
			PacketBase.SERVER_TYPE_NUM = type ? 0 : int.MinValue;
		}
		
		public static bool IsGenuinServer () {
			return (SERVER_TYPE_NUM == int.MinValue);
		}

		/// <summary>
		/// Accepts exactly the version the constructor would set under the current server setting.
		/// With SERVER_TYPE_NUM at int.MinValue, 599 | int.MinValue sets the top bit and equals 599
		/// + int.MinValue, which is -2147483049. With 0 the version is plain 599. A version set
		/// under the other setting is rejected.
		/// </summary>
		public static bool IsValidVersion (int ver) {
			if (PacketBase.IsGenuinServer()){
				return ver == (599 + int.MinValue);
			} 
			return ver == 599;
		}

		public const int VLA_OFFSET = 80;
		
		public PacketBase () : this ( PACKET_ID.PACKET_ID_BASE, DATA_SIZE ) {}
		public PacketBase ( int id, int size ) : this ( (PACKET_ID)id, size ) {}
		public PacketBase ( uint id, int size ) : this ( (PACKET_ID)id, size ) {}

		public PacketBase ( PACKET_ID id, int size ) { 
			mPacketID = (int)id;
			mPacketSize = size;
			// ORing the server type into the version lets one int carry both values. mPlugID and
			// mAccessToken stay 0 until a caller sets them.
			mAppVersion = 599 | PacketBase.SERVER_TYPE_NUM;
			mVlaOffset  = 0;
		} 

		public virtual byte[] ToArray ()
		{
			const int size = 4 + 4 + 4 + 4 + 4 + 4 ;
			MemoryStream    ms = null;
			byte[] 			data;
			
			using ( ms = new MemoryStream(size)) 
			using ( BinaryWriter w = new BinaryWriter (ms) )
			{			
				// Header order is packet ID, size, plug ID, app version, VLA offset, access token,
				// and FromBR reads the fields in this same order.
				w.Write ( mPacketID );
				w.Write ( mPacketSize );
				w.Write ( mPlugID );
				w.Write ( mAppVersion );
				w.Write ( mVlaOffset );
				w.Write ( mAccessToken );
			}
			// ToArray is called after the using block has disposed the stream.
			// MemoryStream.ToArray still returns the contents of a closed stream.
			data = ms.ToArray();
			
			return data;
		}
		
		public virtual void FromArray ( byte[] data )
		{
			using ( BinaryReader r = new BinaryReader ( new MemoryStream ( data ) ) ) 
			{			
				FromBR ( r );
			}
		}
		
		/// <summary>
		/// Reads exactly 24 bytes and leaves the reader at the first payload byte. The subclasses
		/// rely on this when they call it before reading their own fields.
		/// </summary>
		public virtual void FromBR ( BinaryReader br )
		{
			mPacketID 		= br.ReadInt32 ();
			mPacketSize 	= br.ReadInt32 ();
			mPlugID 		= br.ReadInt32 ();
			mAppVersion 	= br.ReadInt32 ();
			mVlaOffset		= br.ReadInt32 ();
			mAccessToken	= br.ReadInt32 ();
		} 
		
		//アクセス用
		public int mPacketID;
		public int mPacketSize;
		public int mPlugID;
		public int mAppVersion;
		public int mVlaOffset;
		public int mAccessToken;
	}
	
	//4 PacketReq.ProtocolID
	public class PlugIDRepPacket : PacketBase {
		/// <summary>
		/// Header plus one int: 24 + 4 = 28 bytes.
		/// </summary>
		public const int DATA_SIZE = 4 + // int mPlugIDRep;
		PacketBase.DATA_SIZE;
		
		public PlugIDRepPacket () : base ( PACKET_ID.PACKET_ID_PLUGID_REP , DATA_SIZE ) {} 
		
		public override byte[] ToArray ()
		{
			MemoryStream    ms = new MemoryStream(DATA_SIZE);
			BinaryWriter    w  = new BinaryWriter (ms);
			
			// BinaryWriter.Write(byte[]) copies the raw bytes with no length prefix, so the header
			// and the payload are simply joined end to end.
			w.Write ( base.ToArray() );
			w.Write ( mPlugIDRep );
			return ms.ToArray();
		}
		
		public override void FromArray ( byte[] data)
		{
			using ( BinaryReader r = new BinaryReader ( new MemoryStream ( data ) ) ) 
			{			
				FromBR ( r );
			}
		}
		
		public override void FromBR ( BinaryReader br )
		{
			base.FromBR ( br );
			mPlugIDRep = br.ReadInt32 ();
		}
		
		public int mPlugIDRep;
	}
	
	//----------- パケット終了 -------------
	
	//Test Packet
	public class TestReqPacket : PacketBase 
	{
		/// <summary>
		/// 24 + 4 + 4 + 20 = 52 bytes. The 20 is mStrLen, which is used for both writing and
		/// reading mStr.
		/// </summary>
		public const int DATA_SIZE = 
		PacketBase.DATA_SIZE + 
		4 +             // int mValA;
		4 +             // int mValB;
		mStrLen;        // string mStr
		
		public const int mStrLen = 20;
		
		//アクセス用
		public int mValA = 0;
		public int mValB = 0;
		public string mStr = string.Empty;
		
		public TestReqPacket () : base(PACKET_ID.PACKET_ID_TEST_REQ, DATA_SIZE) {}

		public override byte[] ToArray ()
		{
			MemoryStream    ms = new MemoryStream(DATA_SIZE);
			BinaryWriter    w  = new BinaryWriter (ms);
			
			w.Write ( base.ToArray() );
			w.Write ( mValA );
			w.Write ( mValB );
			// The same length is passed to StringToByte here and to GetString in FromBR, so both
			// sides agree on the field width.
			w.Write ( ConvUtil.Conv.StringToByte ( mStr, mStrLen ));
			return ms.ToArray();
		}
		
		public override void FromArray ( byte[] data)
		{
			using ( BinaryReader r = new BinaryReader ( new MemoryStream ( data ) ) ) 
			{			
				FromBR ( r );
			}
		}		
		
		public override void FromBR ( BinaryReader br )
		{
			base.FromBR ( br );
			mValA 		= br.ReadInt32 ();
			mValB 		= br.ReadInt32 ();
			mStr = ConvUtil.Conv.GetString ( br, mStrLen );
		}
	}
	
	public class TestRepPacket : PacketBase {
		/// <summary>
		/// 20 + 4 + 4 + 80 = 108 bytes, and the constructor stores this value in mPacketSize.
		/// </summary>
		public const int DATA_SIZE = 
		BASE_SIZE + 
		4 +         // int intVal;
		4 + mStrLen;       // string mStr
	
		public const int mStrLen = 80;
		
		//アクセス用
		public int 		intVal = 0;
		public string 	mStr = string.Empty;
		
		
		public TestRepPacket () : base(PACKET_ID.PACKET_ID_TEST_REP, DATA_SIZE) {}
	
		public override byte[] ToArray ()
		{
			MemoryStream    ms = new MemoryStream (DATA_SIZE);
			BinaryWriter    w  = new BinaryWriter (ms);
			
			w.Write ( base.ToArray() );
			w.Write ( intVal );
			w.Write ( ConvUtil.Conv.StringToByte ( mStr, mStrLen ));
			return ms.ToArray();
		}
				
		public override void FromArray ( byte[] data)
		{
			using ( BinaryReader r = new BinaryReader ( new MemoryStream ( data ) ) ) 
			{			
				FromBR ( r );
			}
		}		
		
		public override void FromBR ( BinaryReader br )
		{
			base.FromBR ( br );
			intVal 		= br.ReadInt32 ();
			mStr 		= ConvUtil.Conv.GetString ( br, mStrLen );
		}
		
	} 
	
	public class InvalidVersionRepPacket : PacketBase 
	{
		/// <summary>
		/// Header plus the 8-byte PacketResult: 24 + 8 = 32 bytes.
		/// </summary>
		public const int DATA_SIZE = PacketBase.DATA_SIZE + PacketResult.DATA_SIZE;	//InvalidVersion
		
		/// <summary>
		/// Sets PACKET_ID_MAX as the packet ID of this reply.
		/// </summary>
		public InvalidVersionRepPacket () 
		: base ( PACKET_ID.PACKET_ID_MAX, DATA_SIZE ) 
		{ }
		
		public override byte[] ToArray ()
		{
			MemoryStream    ms = new MemoryStream(DATA_SIZE);
			BinaryWriter    w  = new BinaryWriter (ms);
			
			w.Write ( base.ToArray() );
			w.Write ( mServerResult.ToArray() );
			return ms.ToArray();
		}
		
		public override void FromArray ( byte[] data)
		{
			using ( BinaryReader r = new BinaryReader ( new MemoryStream ( data ) ) ) 
			{			
				FromBR ( r );
			}
		}		
		
		public override void FromBR ( BinaryReader br )
		{
			base.FromBR ( br );
			// The embedded result reads its 8 bytes from the same reader, directly after the
			// header.
			mServerResult.FromBR ( br );
		}
		
		public PacketResult mServerResult = new PacketResult ();
		
	} 
	
	// C1
	public class CreateUserIDReqPacket : PacketBase 
	{
		/// <summary>
		/// This is a fixed number rather than a sum of field sizes, so adding, removing or resizing
		/// any field, PlayLog included, means updating it by hand. It is the value stored in
		/// mPacketSize.
		/// </summary>
		public const int DATA_SIZE = 613;	// PacketBase + 各フィールド + PlayLog mBootLog
		
		public const int mUserNameLen = 32;
		public const int mPasswordLen = 12;
		public const int mCampaignCodeLen = 48;
		public const int mBootCodeLen = 48;
		
		//アクセス用
		public string mUserName = string.Empty;
		public string mPassword = string.Empty;
		public string mCampaignCode = string.Empty;
		public string mBootCode = string.Empty;
		public byte mDebugUserType = 0;
		public APOLLO_DEVICE_TYPE mBootDeviceType;
		public PlayLog mBootLog = new PlayLog ();

		public CreateUserIDReqPacket () : base ( PACKET_ID.PACKET_ID_CREATE_USER_ID_REQ , DATA_SIZE ) {}
		
		public override byte[] ToArray ()
		{
			MemoryStream    ms = new MemoryStream(DATA_SIZE);
			BinaryWriter    w  = new BinaryWriter (ms);
			
			// After the header come the user name (32), password (12), campaign code (48) and boot
			// code (48). Then come one byte for mDebugUserType, the 4-byte device type and the
			// boot log. Write(byte) writes a single byte with no padding, so the device type
			// follows immediately.
			w.Write ( base.ToArray() );
			w.Write ( ConvUtil.Conv.StringToByte ( mUserName, mUserNameLen ) );
			w.Write ( ConvUtil.Conv.StringToByte ( mPassword, mPasswordLen ) );
			w.Write ( ConvUtil.Conv.StringToByte ( mCampaignCode, mCampaignCodeLen ) );
			w.Write ( ConvUtil.Conv.StringToByte ( mBootCode, mBootCodeLen ) );
			w.Write ( mDebugUserType );
			w.Write ( (int)mBootDeviceType );
			w.Write ( mBootLog.ToArray () );			
			return ms.ToArray();
		}
		
		public override void FromArray ( byte[] data)
		{
			using ( BinaryReader r = new BinaryReader ( new MemoryStream ( data ) ) ) 
			{			
				FromBR ( r );
			}
		}
		
		public override void FromBR ( BinaryReader br )
		{
			base.FromBR ( br );
			mUserName = ConvUtil.Conv.GetString ( br, mUserNameLen );
			mPassword = ConvUtil.Conv.GetString ( br, mPasswordLen );
			mCampaignCode 	= ConvUtil.Conv.GetString ( br, mCampaignCodeLen );
			mBootCode 		= ConvUtil.Conv.GetString ( br, mBootCodeLen );
			// ReadByte matches the single byte written for mDebugUserType. Reading a wider type
			// here would shift every later field.
			mDebugUserType	= br.ReadByte ();
			mBootDeviceType = (APOLLO_DEVICE_TYPE) br.ReadInt32 ();
			mBootLog.FromBR ( br );
		}
	}
	
	// C1 reply
	public class CreateUserIDRepPacket : PacketBase 
	{
		/// <summary>
		/// 24 + 8 + 4 + 4 + 32 + 12 = 84 bytes.
		/// </summary>
		public const int DATA_SIZE = 
			PacketBase.DATA_SIZE + 		// PakcetBase
			PacketResult.DATA_SIZE + // PacketResult mServerResult
			4 +	        		// UInt mUserID
			4 +	                // uint mBootCodeAccepted
			mUserNameLen +	// string mUserName
			mPasswordLen;	// string mPassword
		
		public const int mUserNameLen = 32;
		public const int mPasswordLen = 12;

		//アクセス用
		public PacketResult		mServerResult 	= new PacketResult ();
		public uint 			mUserID 		= 0;
		public uint				mBootCodeAccepted = 0;
		public string			mUserName 		= string.Empty;
		public string			mPassword 		= string.Empty;
		
		public CreateUserIDRepPacket () : base(PACKET_ID.PACKET_ID_CREATE_USER_ID_REP, DATA_SIZE) {}

		public override byte[] ToArray ()
		{
			MemoryStream    ms = new MemoryStream (DATA_SIZE);
			BinaryWriter    w  = new BinaryWriter (ms);
			
			w.Write ( base.ToArray() );
			w.Write ( mServerResult.ToArray () );
			w.Write ( mUserID );
			w.Write ( mBootCodeAccepted );
			w.Write ( ConvUtil.Conv.StringToByte ( mUserName, mUserNameLen ) );
			w.Write ( ConvUtil.Conv.StringToByte ( mPassword, mPasswordLen ) );
			
			return ms.ToArray();
		}
		
		public override void FromArray ( byte[] data)
		{
			using ( BinaryReader r = new BinaryReader ( new MemoryStream ( data ) ) ) 
			{			
				FromBR ( r );
			}
		}	
		
		public override void FromBR ( BinaryReader br )
		{
			base.FromBR ( br );
			// The result, user ID, boot code flag and the two strings are read in exactly the
			// order ToArray writes them.
			mServerResult.FromBR ( br );
			mUserID 		= br.ReadUInt32();
			mBootCodeAccepted = br.ReadUInt32();
			mUserName		= ConvUtil.Conv.GetString ( br, mUserNameLen );
			mPassword		= ConvUtil.Conv.GetString ( br, mPasswordLen );
		}
	}
	
	// C2
	public class GetUserIDReqPacket : PacketBase 
	{
		/// <summary>
		/// Also a fixed number, covering the header, both strings, the device type, PlayLog and
		/// mChangePlatform, so it must be updated by hand when any of them changes.
		/// </summary>
		public const int DATA_SIZE = 520;	// PacketBase + 各フィールド + PlayLog mBootLog + uint mChangePlatform
			
		public const int mUserNameLen = 32;
		public const int mPasswordLen = 12;
		
		//アクセス用
		public string mUserName = string.Empty;
		public string mPassword = string.Empty;
		public APOLLO_DEVICE_TYPE mBootDeviceType;
		public PlayLog mBootLog = new PlayLog ();
		public uint mChangePlatform;
		
		public GetUserIDReqPacket () : base(PACKET_ID.PACKET_ID_GET_USER_ID_REQ , DATA_SIZE) {}

		public override byte[] ToArray ()
		{
			MemoryStream    ms = new MemoryStream(DATA_SIZE);
			BinaryWriter    w  = new BinaryWriter (ms);

			w.Write ( base.ToArray() );
			w.Write ( ConvUtil.Conv.StringToByte ( mUserName, mUserNameLen ) );
			w.Write ( ConvUtil.Conv.StringToByte ( mPassword, mPasswordLen ) );
			w.Write ( (int)mBootDeviceType );
			w.Write ( mBootLog.ToArray () );
			// mChangePlatform is written after the boot log, so where it lands depends on how many
			// bytes PlayLog writes.
			w.Write ( mChangePlatform );
			return ms.ToArray();
		}
		
		public override void FromArray ( byte[] data)
		{
			using ( BinaryReader r = new BinaryReader ( new MemoryStream ( data ) ) ) 
			{			
				FromBR ( r );
			}
		}
		
		public override void FromBR ( BinaryReader br )
		{
			base.FromBR ( br );
			mUserName = ConvUtil.Conv.GetString ( br, mUserNameLen );
			mPassword = ConvUtil.Conv.GetString ( br, mPasswordLen );
			mBootDeviceType = (APOLLO_DEVICE_TYPE) br.ReadInt32 ();
			mBootLog.FromBR ( br );
			mChangePlatform = br.ReadUInt32();
		}
	}

	// C2 reply
	public class GetUserIDRepPacket : PacketBase 
	{
		/// <summary>
		/// A fixed number covering the header, the 8-byte result, the 4-byte user ID and GamePoint,
		/// so any change to how GamePoint is encoded means updating it by hand.
		/// </summary>
		public const int DATA_SIZE = 80;	// PacketBase + PacketResult mServerResult + uint mUserID + GamePoint mGamePoint
		
		//アクセス用
		public PacketResult	mServerResult = new PacketResult ();
		public uint 		mUserID 		= 0;
		public GamePoint 	mGamePoint = new GamePoint ();
		
		public GetUserIDRepPacket () : base( PACKET_ID.PACKET_ID_GET_USER_ID_REP, DATA_SIZE ) {}
		
		public override byte[] ToArray ()
		{
			MemoryStream    ms = new MemoryStream(DATA_SIZE);
			BinaryWriter    w  = new BinaryWriter (ms);
			
			w.Write ( base.ToArray() );
			w.Write ( mServerResult.ToArray () );
			w.Write ( mUserID );
			w.Write ( mGamePoint.ToArray() );

			return ms.ToArray();
		}
		
		public override void FromArray ( byte[] data)
		{
			using ( BinaryReader r = new BinaryReader ( new MemoryStream ( data ) ) ) 
			{			
				FromBR ( r );
			}
		}
		
		public override void FromBR ( BinaryReader br )
		{
			base.FromBR ( br );	
			mServerResult.FromBR ( br );
			mUserID 			= br.ReadUInt32();
			// GamePoint reads its own fields from the same reader, so it must read exactly as many
			// bytes as its ToArray writes.
			mGamePoint.FromBR ( br );
		}
	}
} // _NetTask
