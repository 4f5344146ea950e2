/*
 * Serializes the request to remove a facility and its reply. The request names the user and the
 * facility ID. The reply returns the result, one object taken away, one object added, the facility
 * ID echoed back and the updated GamePoint. ToArray and FromBR use the same fixed field order
 * after the PacketBase header.
 */
using System.IO;

namespace _NetTask
{
	//================================================
	//	パケットクラス								//
    //================================================
	public class RemoveFacilityReqPacket : PacketBase
	{
		public	const int			DATA_SIZE = 32;
		public	uint				mUserID;
		/// <summary>
		/// The request body is 4 + 4 = 8 bytes: the user ID, then the facility ID.
		/// </summary>
		public	uint				mFacID;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public RemoveFacilityReqPacket():base(PACKET_ID.PACKET_ID_REMOVE_FACILITY_REQ, DATA_SIZE)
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
			bw.Write( mFacID );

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
			mFacID = br.ReadUInt32();
		}
	};	//	PACKET_REMOVE_FACILITY_REQ
	
	public class RemoveFacilityRepPacket : PacketBase
	{
		public	const int			DATA_SIZE = 92;
		/// <summary>
		/// In the reply the facility ID sits between the two ObjectData blocks and GamePoint, not
		/// where it is declared.
		/// </summary>
		public	uint				mFacID;
		public	PacketResult		mServerResult = new PacketResult() ;
		public	ObjectData			mDecObject = new ObjectData() ;
		public	ObjectData			mAddObject = new ObjectData() ;
		public	GamePoint			mGamePoint = new GamePoint() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public RemoveFacilityRepPacket():base(PACKET_ID.PACKET_ID_REMOVE_FACILITY_REP, DATA_SIZE)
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
			// The decreased object is written before the added one, and FromBR keeps that order;
			// swapping them would make the client read the amounts the wrong way round.
			bw.Write( mDecObject.ToArray() );
			bw.Write( mAddObject.ToArray() );
			bw.Write( mFacID );
			bw.Write( mGamePoint.ToArray() );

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
			mDecObject.FromBR(br);
			mAddObject.FromBR(br);
			// The echoed facility ID is read only after both objects have been consumed.
			mFacID = br.ReadUInt32();
			// GamePoint is the last block, so any trailing bytes beyond it are left unread in the
			// stream.
			mGamePoint.FromBR(br);
		}
	};	//	PACKET_REMOVE_FACILITY_REP
}// <<-- namespace _NetTask
