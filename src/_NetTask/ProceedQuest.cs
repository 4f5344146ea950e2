/*
 * Serializes the quest-progress request and its reply. The request carries a user ID, a
 * QUEST_PROCEEDING value and one QuestData. The reply carries a PacketResult, four ObjectData
 * entries, a present box count and a quest data length. Each ToArray writes the PacketBase header
 * first and then the fields, and FromBR reads them back in that same order. Any field that is
 * added or moved must therefore change both methods together.
 */
using System.IO;

namespace _NetTask
{
	//================================================
	//	パケットクラス								//
    //================================================
	public class ProceedQuestReqPacket : PacketBase
	{
		/// <summary>
		/// The request body written after the header is 4 + 4 bytes plus whatever QuestData.ToArray
		/// writes.
		/// </summary>
		public	const int			DATA_SIZE = 92;
		public	uint				mUserID;
		public	QUEST_PROCEEDING	mProceeding;
		public	QuestData			mQuestData = new QuestData() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public ProceedQuestReqPacket():base(PACKET_ID.PACKET_ID_PROCEED_QUEST_REQ, DATA_SIZE)
		{
		}
		
		//-------------------------------------
		// 配列に変換
		//-------------------------------------
		public	override byte[]		ToArray()
		{
			// DATA_SIZE only sets the stream's initial capacity; ms.ToArray returns exactly the
			// bytes written, so a size mismatch neither pads nor cuts the packet.
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter( ms );

			bw.Write( base.ToArray() );
			bw.Write( mUserID );
			// The enum goes out as a 4-byte int and comes back through ReadInt32, so both sides
			// must keep the int width.
			bw.Write( (int)mProceeding );
			bw.Write( mQuestData.ToArray() );

			return ms.ToArray();
		}
		
		//-------------------------------------
		// 配列からクラスへの取得
		//-------------------------------------
		public override void	FromArray(byte[] data)
		{
			// Disposing the reader also closes the MemoryStream. Data shorter than the fields
			// makes the reader throw EndOfStreamException.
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
			// The cast does not check the number, so a value the server sends that is missing from
			// QUEST_PROCEEDING is stored as is.
			mProceeding = (QUEST_PROCEEDING)br.ReadInt32();
			mQuestData.FromBR(br);
		}
	};	//	PACKET_PROCEED_QUEST_REQ
	
	public class ProceedQuestRepPacket : PacketBase
	{
		public	const int			DATA_SIZE = 124;
		public	uint				mPresentBoxNum;
		public	uint				mQuestDataLen;
		public	PacketResult		mServerResult = new PacketResult() ;
		/// <summary>
		/// The reply always holds exactly four objects, and both directions walk all four.
		/// </summary>
		public	ObjectData[]		mReceiveObject = new ObjectData[4] ;
		public	QuestData[]			mQuestData = new QuestData[1] ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public ProceedQuestRepPacket()
		{
			{
				// Every slot is filled here so that FromBR can call into each entry without a null
				// check.
				for( int i=0; i<4; i++ ){
					mReceiveObject[i] = new ObjectData() ;
				}
			}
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
			 {
				for( int i=0; i<4; i++ ){
					bw.Write( mReceiveObject[i].ToArray() );
				}
			}

			// The two counts go after the four objects, not in declaration order; FromBR reads
			// them at the same place.
			bw.Write( mPresentBoxNum );
			bw.Write( mQuestDataLen );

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
			 {
				for( int i=0; i<4; i++ ){
					mReceiveObject[i].FromBR(br);
				}
			}

			mPresentBoxNum = br.ReadUInt32();
			// Only the length value is read here, as a plain uint after the present box count.
			mQuestDataLen = br.ReadUInt32();
		}
	};	//	PACKET_PROCEED_QUEST_REP
}// <<-- namespace _NetTask
