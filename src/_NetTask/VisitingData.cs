/*
 * Serializes three request/reply pairs: fetching a friend's visiting data, sending a helping hand
 * to a friend's facility, and receiving helping hands. Requests carry user, friend or facility IDs
 * as 4-byte values. Replies open with a PacketResult and then carry nested data blocks whose own
 * ToArray and FromBR set their lengths. In each class FromBR reads the PacketBase header and then
 * the fields in exactly the order ToArray writes them. A new or moved field must therefore change
 * both methods, or every later byte is read from the wrong offset.
 */
using System.IO;

namespace _NetTask
{
	//================================================
	//	パケットクラス								//
    //================================================
	//----------------------------------------------//
	//	訪問
	//----------------------------------------------//
	public class FetchVisitingDataReqPacket : PacketBase
	{
		public	const int			DATA_SIZE = 32;
		public	uint				mUserID;
		/// <summary>
		/// The request body is 4 + 4 = 8 bytes: the visiting user first, then the friend being
		/// visited.
		/// </summary>
		public	uint				mFriendID;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public FetchVisitingDataReqPacket():base(PACKET_ID.PACKET_ID_FETCH_VISITING_DATA_REQ, DATA_SIZE)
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
			bw.Write( mFriendID );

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
			mFriendID = br.ReadUInt32();
		}
	};	//	PACKET_FETCH_VISITING_DATA_REQ
	
	public class FetchVisitingDataRepPacket : PacketBase
	{
		/// <summary>
		/// The largest packet here. The size is only the MemoryStream's starting capacity in
		/// ToArray, so a larger VisitingData still serializes in full.
		/// </summary>
		public	const int			DATA_SIZE = 8987;
		public	PacketResult		mServerResult = new PacketResult() ;
		public	VisitingData		mVisitingData = new VisitingData() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public FetchVisitingDataRepPacket()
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
			// The visiting data follows the result directly, and FromBR reads the two in the same
			// order.
			bw.Write( mVisitingData.ToArray() );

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
			// The whole friend view comes from this single nested read, so a truncated packet
			// throws EndOfStreamException inside VisitingData.FromBR.
			mVisitingData.FromBR(br);
		}
	};	//	PACKET_FETCH_VISITING_DATA_REP
	
	public class SendHelpingHandReqPacket : PacketBase
	{
		public	const int			DATA_SIZE = 36;
		/// <summary>
		/// The helper is the player sending help and the helped is the friend receiving it. Both
		/// are 4-byte IDs written in that order.
		/// </summary>
		public	uint				mHelperID;
		public	uint				mHelpedID;
		public	uint				mFacID;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public SendHelpingHandReqPacket():base(PACKET_ID.PACKET_ID_SEND_HELPING_HAND_REQ, DATA_SIZE)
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
			bw.Write( mHelperID );
			bw.Write( mHelpedID );
			// The facility ID goes last, making the body 4 + 4 + 4 = 12 bytes.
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

			mHelperID = br.ReadUInt32();
			mHelpedID = br.ReadUInt32();
			mFacID = br.ReadUInt32();
		}
	};	//	PACKET_SEND_HELPING_HAND_REQ

	public class SendHelpingHandRepPacket : PacketBase
	{
		public	const int			DATA_SIZE = 58;
		public	PacketResult		mServerResult = new PacketResult() ;
		public	HelpingHand			mHelpingHand = new HelpingHand() ;
		public	ObjectData			mObject = new ObjectData() ;
		public	ItemHorseData		mItemHorse = new ItemHorseData() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public SendHelpingHandRepPacket():base(PACKET_ID.PACKET_ID_SEND_HELPING_HAND_REP, DATA_SIZE)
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
			// The reply writes the result first, then HelpingHand, ObjectData and ItemHorseData;
			// FromBR consumes them in that same order.
			bw.Write( mHelpingHand.ToArray() );
			bw.Write( mObject.ToArray() );
			bw.Write( mItemHorse.ToArray() );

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
			mHelpingHand.FromBR(br);
			mObject.FromBR(br);
			// The item horse block is last, so its layout decides where the reply ends.
			mItemHorse.FromBR(br);
		}
	};	//	PACKET_SEND_HELPING_HAND_REP
	
	public class ReceiveHelpingHandReqPacket : PacketBase
	{
		public	const int			DATA_SIZE = 28;
		/// <summary>
		/// Receiving needs only the user's own ID, a 4-byte body.
		/// </summary>
		public	uint				mUserID;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public ReceiveHelpingHandReqPacket():base(PACKET_ID.PACKET_ID_RECEIVE_HELPING_HAND_REQ, DATA_SIZE)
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
	};	//	PACKET_RECEIVE_HELPING_HAND_REQ
	
	public class ReceiveHelpingHandRepPacket : PacketBase
	{
		public	const int			DATA_SIZE = 66;
		/// <summary>
		/// Both counts are 4-byte values placed between blocks rather than together: the receive
		/// count follows the result, and the length follows the object.
		/// </summary>
		public	uint				mReceiveCount;
		public	uint				mHelpingHandLen;
		public	PacketResult		mServerResult = new PacketResult() ;
		public	ObjectData			mObject = new ObjectData() ;
		public	ItemHorseData		mItemHorse = new ItemHorseData() ;
		public	HelpingHand[]		mHelpingHand = new HelpingHand[1] ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public ReceiveHelpingHandRepPacket()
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
			// The write order is result, receive count, object, helping hand length, then item
			// horse, and FromBR mirrors it.
			bw.Write( mReceiveCount );
			bw.Write( mObject.ToArray() );
			bw.Write( mHelpingHandLen );

			bw.Write( mItemHorse.ToArray() );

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
			mReceiveCount = br.ReadUInt32();
			mObject.FromBR(br);
			// Read after the object and before the item horse, matching the write order.
			mHelpingHandLen = br.ReadUInt32();

			// The item horse is the last block read from this reply.
			mItemHorse.FromBR(br);
		}
	};	//	PACKET_RECEIVE_HELPING_HAND_REP
}// <<-- namespace _NetTask
