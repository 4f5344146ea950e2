/*
 * Request and reply pairs about one horse, each class built on PacketBase with its own PACKET_ID
 * and DATA_SIZE. Three requests carry only mUserID and mHorseID; their replies bring back a
 * RaceReviewParam block, a training type with a result, or a GamePoint block. The fourth request
 * adds the int mCommResult, and its reply returns HorseData and GamePoint. Every reply puts
 * mServerResult first after the base part. ToArray writes the base part and then the fields,
 * FromBR reads them in the same order and widths, and FromArray only wraps the bytes in a reader
 * for FromBR.
 */
using System.IO;

namespace _NetTask
{
	//================================================
	//	パケットクラス								//
    //================================================
	//----------------------------------------------//
	//	競走馬　評価前パラメータ取得
	//----------------------------------------------//
	public class FetchRaceReviewParamReqPacket : PacketBase
	{
		/// <summary>
		/// Handed to PacketBase with the packet ID and used below as the MemoryStream's starting
		/// capacity; the stream grows as needed, so the array's length is set by what is written,
		/// here the base part plus 12 bytes.
		/// </summary>
		public	const int			DATA_SIZE = 36;
		public	uint				mUserID;
		public	ulong				mHorseID;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public FetchRaceReviewParamReqPacket():base(PACKET_ID.PACKET_ID_FETCH_RACE_REVIEW_PARAM_REQ, DATA_SIZE)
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
			// mUserID is written as 4 little-endian bytes and then mHorseID as 8; FromBR reads
			// ReadUInt32 then ReadUInt64 to match.
			bw.Write( mUserID );
			bw.Write( mHorseID );

			return ms.ToArray();
		}
		
		//-------------------------------------
		// 配列からクラスへの取得
		//-------------------------------------
		public override void	FromArray(byte[] data)
		{
			// Disposing the reader also closes the MemoryStream over data; since FromBR calls
			// base.FromBR first, data must begin with what base.ToArray writes.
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
			// Nothing checks the array length, so a shorter array makes these reads throw
			// EndOfStreamException.
			mHorseID = br.ReadUInt64();
		}
	};	//	PACKET_FETCH_RACE_REVIEW_PARAM_REQ
	
	//----------------------------------------------//
	//	競走馬　評価前パラメータ取得
	//----------------------------------------------//
	public class FetchRaceReviewParamRepPacket : PacketBase
	{
		/// <summary>
		/// Passed to PacketBase like each class's DATA_SIZE; the bytes actually written depend on
		/// the two nested blocks.
		/// </summary>
		public	const int			DATA_SIZE = 47;
		public	PacketResult		mServerResult = new PacketResult() ;
		/// <summary>
		/// Both fields are nested objects that write and read themselves, so their lengths come
		/// from PacketResult's and RaceReviewParam's own ToArray and FromBR.
		/// </summary>
		public	RaceReviewParam		mReviewParam = new RaceReviewParam() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public FetchRaceReviewParamRepPacket():base(PACKET_ID.PACKET_ID_FETCH_RACE_REVIEW_PARAM_REP, DATA_SIZE)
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
			// The result goes before the payload, as in every reply here; FromBR reads
			// mServerResult first and then mReviewParam.
			bw.Write( mServerResult.ToArray() );
			bw.Write( mReviewParam.ToArray() );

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
			mReviewParam.FromBR(br);
		}
	};	//	PACKET_FETCH_RACE_REVIEW_PARAM_REP
	
	//----------------------------------------------//
	//	競走馬　餌予約パラメータ取得
	//----------------------------------------------//
	public class FetchFeedParamReqPacket : PacketBase
	{
		public	const int			DATA_SIZE = 36;
		public	uint				mUserID;
		/// <summary>
		/// The bytes after the base part match FetchRaceReviewParamReqPacket's exactly; the only
		/// difference is the packet ID handed to PacketBase.
		/// </summary>
		public	ulong				mHorseID;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public FetchFeedParamReqPacket():base(PACKET_ID.PACKET_ID_FETCH_FEED_PARAM_REQ, DATA_SIZE)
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
			bw.Write( mHorseID );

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
		}
	};	//	PACKET_FETCH_FEED_PARAM_REQ
	
	//----------------------------------------------//
	//	競走馬　餌予約パラメータ取得
	//----------------------------------------------//
	public class FetchFeedParamRepPacket : PacketBase
	{
		public	const int			DATA_SIZE = 38;
		/// <summary>
		/// The declared order is not the wire order. ToArray and FromBR put mServerResult first,
		/// then mTrainingFacType and mTrainingResult, which take 6 bytes after the result.
		/// </summary>
		public	ushort				mTrainingFacType;
		public	uint				mTrainingResult;
		public	PacketResult		mServerResult = new PacketResult() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public FetchFeedParamRepPacket():base(PACKET_ID.PACKET_ID_FETCH_FEED_PARAM_REP, DATA_SIZE)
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
			// mTrainingFacType is a ushort, so it takes 2 bytes and ReadUInt16 reads it back;
			// changing its type in one method only would shift mTrainingResult.
			bw.Write( mTrainingFacType );
			bw.Write( mTrainingResult );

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
			mTrainingFacType = br.ReadUInt16();
			mTrainingResult = br.ReadUInt32();
		}
	};	//	PACKET_FETCH_FEED_PARAM_REP
	
	//----------------------------------------------//
	//	仔馬　交流パラメータ取得
	//----------------------------------------------//
	public class FetchCommunicationParamReqPacket : PacketBase
	{
		public	const int			DATA_SIZE = 36;
		public	uint				mUserID;
		/// <summary>
		/// Same 4 + 8 byte layout as the other two requests here; only the packet ID differs.
		/// </summary>
		public	ulong				mHorseID;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public FetchCommunicationParamReqPacket():base(PACKET_ID.PACKET_ID_FETCH_COMMUNICATION_PARAM_REQ, DATA_SIZE)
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
			bw.Write( mHorseID );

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
		}
	};	//	PACKET_FETCH_COMMUNICATION_PARAM_REQ
	
	//----------------------------------------------//
	//	仔馬　交流パラメータ取得
	//----------------------------------------------//
	public class FetchCommunicationParamRepPacket : PacketBase
	{
		public	const int			DATA_SIZE = 76;
		public	PacketResult		mServerResult = new PacketResult() ;
		/// <summary>
		/// This reply carries only the result and a GamePoint block, written and read in that
		/// order.
		/// </summary>
		public	GamePoint			mGamePoint = new GamePoint() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public FetchCommunicationParamRepPacket():base(PACKET_ID.PACKET_ID_FETCH_COMMUNICATION_PARAM_REP, DATA_SIZE)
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
			// base.FromBR consumes its part first, leaving the reader at mServerResult.
			base.FromBR(br);
			mServerResult.FromBR(br);
			mGamePoint.FromBR(br);
		}
	};	//	PACKET_FETCH_COMMUNICATION_PARAM_REP
	
	//----------------------------------------------//
	//	成長シミュレーション処理
	//----------------------------------------------//
	public class HorseCommunicationReqPacket : PacketBase
	{
		public	const int			DATA_SIZE = 40;
		public	uint				mUserID;
		public	ulong				mHorseID;
		/// <summary>
		/// mCommResult is a signed 4-byte int written after the horse ID, so the fields after the
		/// base part take 4 + 8 + 4 = 16 bytes; the reply has no field echoing it.
		/// </summary>
		public	int					mCommResult;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public HorseCommunicationReqPacket():base(PACKET_ID.PACKET_ID_HORSE_COMMUNICATION_REQ, DATA_SIZE)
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
			bw.Write( mHorseID );
			bw.Write( mCommResult );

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
			// ReadInt32 keeps the sign that Write(int) stored, so a negative mCommResult survives
			// the round trip.
			mCommResult = br.ReadInt32();
		}
	};	//	PACKET_HORSE_COMMUNICATION_REQ
	
	//----------------------------------------------//
	//	成長シミュレーション処理
	//----------------------------------------------//
	public class HorseCommunicationRepPacket : PacketBase
	{
		/// <summary>
		/// Passed to PacketBase like the others; this reply adds a HorseData between the result and
		/// the GamePoint, and each block's length comes from its own serializer.
		/// </summary>
		public	const int			DATA_SIZE = 321;
		public	PacketResult		mServerResult = new PacketResult() ;
		public	HorseData			mHorseData = new HorseData() ;
		public	GamePoint			mGamePoint = new GamePoint() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public HorseCommunicationRepPacket():base(PACKET_ID.PACKET_ID_HORSE_COMMUNICATION_REP, DATA_SIZE)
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
			// GamePoint is written last, after HorseData, so FromBR must read mHorseData in full
			// before mGamePoint, or every later byte is read from the wrong place.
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
			mHorseData.FromBR(br);
			mGamePoint.FromBR(br);
		}
	};	//	PACKET_HORSE_COMMUNICATION_REP
}// <<-- namespace _NetTask
