/*
 * Serializes the AP recovery request, which sends only the user ID, and its reply. The reply
 * returns the server result, the player's GamePoint totals and a 64-bit server time. Each FromBR
 * reads the PacketBase header and then the fields in exactly the order ToArray writes them.
 */
using System.IO;

namespace _NetTask
{
	//================================================
	//	パケットクラス								//
    //================================================
	public class RecoverAPReqPacket : PacketBase
	{
		public	const int			DATA_SIZE = 28;
		/// <summary>
		/// The whole request body is this one 4-byte value.
		/// </summary>
		public	uint				mUserID;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public RecoverAPReqPacket():base(PACKET_ID.PACKET_ID_RECOVER_AP_REQ, DATA_SIZE)
		{
		}
		
		//-------------------------------------
		// 配列に変換
		//-------------------------------------
		public	override byte[]		ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter( ms );

			bw.Write( base.ToArray() );
			bw.Write( mUserID );

			return ms.ToArray();
		}
		
		//-------------------------------------
		// 配列からクラスへの取得
		//-------------------------------------
		public override void	FromArray(byte[] data)
		{
			using( BinaryReader br = new BinaryReader( new MemoryStream(data) ) ){

				FromBR(br);
			}
		}
		//-------------------------------------
		// 配列からクラスへの取得
		//-------------------------------------
		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID = br.ReadUInt32();
		}
	};// PACKET_RECOVER_AP_REQ
	
	public class RecoverAPRepPacket : PacketBase
	{
		public	const int			DATA_SIZE = 84;
		/// <summary>
		/// Declared first, but written and read last, after GamePoint.
		/// </summary>
		public	ulong				mServerTime;
		public	PacketResult		mServerResult = new PacketResult() ;
		public	GamePoint			mGamePoint = new GamePoint() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public RecoverAPRepPacket():base(PACKET_ID.PACKET_ID_RECOVER_AP_REP, DATA_SIZE)
		{
		}
		
		//-------------------------------------
		// 配列に変換
		//-------------------------------------
		public	override byte[]		ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter( ms );

			bw.Write( base.ToArray() );
			bw.Write( mServerResult.ToArray() );
			bw.Write( mGamePoint.ToArray() );
			// The time goes after the GamePoint block; moving it here without moving the read in
			// FromBR would shift every following byte.
			bw.Write( mServerTime );

			return ms.ToArray();
		}
		
		//-------------------------------------
		// 配列からクラスへの取得
		//-------------------------------------
		public override void	FromArray(byte[] data)
		{
			using( BinaryReader br = new BinaryReader( new MemoryStream(data) ) ){

				FromBR(br);
			}
		}
		//-------------------------------------
		// 配列からクラスへの取得
		//-------------------------------------
		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);
			mServerResult.FromBR(br);
			mGamePoint.FromBR(br);
			// Read with ReadUInt64 to match the 8-byte write.
			mServerTime = br.ReadUInt64();
		}
	};// RecoverAPRepPacket
}// <<-- namespace _NetTask
