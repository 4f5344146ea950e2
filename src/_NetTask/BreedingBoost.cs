/*
 * Request and reply packets of one exchange. The request carries a user ID, two horse IDs and an
 * ObjectData block, and the reply returns a result, a HorseData and the ID in mDeletedHorse. In
 * each class ToArray writes PacketBase's part and then the fields, and FromBR reads them back in
 * the same order and widths, so the two methods must change together.
 */
using System.IO;

namespace _NetTask
{
	//================================================
	//	パケットクラス								//
    //================================================
	//----------------------------------------------//
	//	ブリード・ブースト
	//----------------------------------------------//
	public class BreedingBoostReqPacket : PacketBase
	{
		/// <summary>
		/// Handed to PacketBase with the packet ID and used as the MemoryStream's starting
		/// capacity; the stream grows, so the returned array's length is whatever gets written.
		/// </summary>
		public	const int			DATA_SIZE = 50;
		public	uint				mUserID;
		public	ulong				mItemHorseID;
		public	ulong				mBreedHorseID;
		public	ObjectData			mObject = new ObjectData() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public BreedingBoostReqPacket():base(PACKET_ID.PACKET_ID_BREEDING_BOOST_REQ, DATA_SIZE)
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
			// mUserID takes 4 little-endian bytes and each horse ID takes 8, so 20 bytes come
			// before mObject.
			bw.Write( mUserID );
			bw.Write( mItemHorseID );
			bw.Write( mBreedHorseID );
			bw.Write( mObject.ToArray() );

			return ms.ToArray();
		}
		
		//-------------------------------------
		// 配列からクラスへの取得
		//-------------------------------------
		public override void	FromArray(byte[] data)
		{
			// Disposing the reader also closes the stream over data; FromBR calls base.FromBR
			// first, so data must begin with what base.ToArray writes.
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
			mItemHorseID = br.ReadUInt64();
			mBreedHorseID = br.ReadUInt64();
			mObject.FromBR(br);
		}
	};// BreedingBoostReqPacket
	
	public class BreedingBoostRepPacket : PacketBase
	{
		public	const int			DATA_SIZE = 285;
		public	ulong				mDeletedHorse;
		public	PacketResult		mServerResult = new PacketResult() ;
		public	HorseData			mBreedHorse = new HorseData() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public BreedingBoostRepPacket():base(PACKET_ID.PACKET_ID_BREEDING_BOOST_REP, DATA_SIZE)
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
			bw.Write( mBreedHorse.ToArray() );
			// mDeletedHorse is declared first but goes on the wire last, after the HorseData, and
			// FromBR reads it last too.
			bw.Write( mDeletedHorse );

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
			mBreedHorse.FromBR(br);
			mDeletedHorse = br.ReadUInt64();
		}
	};// BreedingBoostRepPacket
}// <<-- namespace _NetTask
