/*
 * Serializes the training boost request and its reply, both built around a fixed 16 horse slots.
 * The request sends the user ID and 16 horse IDs. The reply returns the result, a boost value, 16
 * TrainingBoostData entries and the updated GamePoint. Both sides always write and read all 16
 * slots, so the packet length does not depend on how many horses are used.
 */
using System.IO;

namespace _NetTask
{
	//================================================
	//	パケットクラス								//
    //================================================
	public class TrainingBoostReqPacket : PacketBase
	{
		public	const int			DATA_SIZE = 156;
		public	uint				mUserID;
		/// <summary>
		/// Slots the caller does not set stay 0 and are still sent.
		/// </summary>
		public	ulong[]				mHorseID = new ulong[16] ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public TrainingBoostReqPacket():base(PACKET_ID.PACKET_ID_TRAINING_BOOST_REQ, DATA_SIZE)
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
			 {
				// The request body is 4 + 16 × 8 = 132 bytes, whatever the number of horses.
				for( int i=0; i<16; i++ ){
					bw.Write( mHorseID[i] );
				}
			}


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
			 {
				for( int i=0; i<16; i++ ){
					// The reads fill every slot in place, overwriting any earlier contents of the
					// array.
					mHorseID[i] = br.ReadUInt64();
				}
			}

		}
	};// TrainingBoostReqPacket
	
	public class TrainingBoostRepPacket : PacketBase
	{
		public	const int			DATA_SIZE = 400;
		public	uint				mTrainingBoost;
		public	PacketResult		mServerResult = new PacketResult() ;
		/// <summary>
		/// The reply's 16 entries line up with the request's 16 horse slots by count.
		/// </summary>
		public	TrainingBoostData[]	mTrainingBoostData = new TrainingBoostData[16] ;
		public	GamePoint			mGamePoint = new GamePoint() ;
		
		//*********************************
		//*		コンストラクタ
		//*********************************
		public TrainingBoostRepPacket():base(PACKET_ID.PACKET_ID_TRAINING_BOOST_REP, DATA_SIZE)
		{
			{
				// Every slot is created here because both ToArray and FromBR call into each of the
				// 16 entries.
				for( int i=0; i<16; i++ ){
					mTrainingBoostData[i] = new TrainingBoostData() ;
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
			// The boost value goes between the result and the per-horse entries, and FromBR reads
			// it at the same point.
			bw.Write( mTrainingBoost );
			 {
				for( int i=0; i<16; i++ ){
					bw.Write( mTrainingBoostData[i].ToArray() );
				}
			}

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
			mTrainingBoost = br.ReadUInt32();
			 {
				for( int i=0; i<16; i++ ){
					mTrainingBoostData[i].FromBR(br);
				}
			}

			// GamePoint is read only after all 16 entries have been consumed.
			mGamePoint.FromBR(br);
		}
	};// TrainingBoostRepPacket
}// <<-- namespace _NetTask
