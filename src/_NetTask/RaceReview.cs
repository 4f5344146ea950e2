/*
 * Serializes the race review request and its reply. The request sends the user, an 8-byte horse ID
 * and an int review result. The reply returns a PacketResult followed by the updated HorseData. In
 * each class FromBR mirrors ToArray field by field after the PacketBase header, so the two must
 * change together.
 */
using System.IO;

namespace _NetTask
{
	//================================================
	//	パケットクラス								//
    //================================================
	public class RaceReviewReqPacket : PacketBase
	{
		public	const int			DATA_SIZE = 40;
		public	uint				mUserID;
		/// <summary>
		/// The horse ID is 64-bit, so it takes 8 bytes on the wire, unlike the 4-byte user ID.
		/// </summary>
		public	ulong				mHorseID;
		public	int					mReviewResult;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public RaceReviewReqPacket():base(PACKET_ID.PACKET_ID_RACE_REVIEW_REQ, DATA_SIZE)
		{
		}
		
		//-------------------------------------
		// 配列に変換
		//-------------------------------------
		public	override byte[]		ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter( ms );

			// The request body is 4 + 8 + 4 = 16 bytes after the header.
			bw.Write( base.ToArray() );
			bw.Write( mUserID );
			bw.Write( mHorseID );
			bw.Write( mReviewResult );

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
			mHorseID = br.ReadUInt64();
			// This read must stay last to match the write order; a shorter packet throws
			// EndOfStreamException here.
			mReviewResult = br.ReadInt32();
		}
	};// PACKET_RACE_REVIEW_REQ
	
	public class RaceReviewRepPacket : PacketBase
	{
		public	const int			DATA_SIZE = 277;
		public	PacketResult		mServerResult = new PacketResult() ;
		/// <summary>
		/// The horse data is read straight after the result, so its layout has to match what
		/// HorseData.FromBR expects.
		/// </summary>
		public	HorseData			mHorseData = new HorseData() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public RaceReviewRepPacket():base(PACKET_ID.PACKET_ID_RACE_REVIEW_REP, DATA_SIZE)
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
			bw.Write( mHorseData.ToArray() );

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
			// The result comes first in the reply, so a reader always gets the server status
			// before the horse data.
			mServerResult.FromBR(br);
			mHorseData.FromBR(br);
		}
	};// RaceReviewRepPacket
}// <<-- namespace _NetTask
