/*
 * Builds and parses the request and reply for selling horses. The request carries a user ID and
 * always exactly 32 box IDs. The reply carries a result block, a game point block, 32 sold box IDs
 * and the remaining mileage. The mileage is declared first but written and read last, so the wire
 * order follows ToArray and FromBR, not the field list.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>馬売却要求</summary>
	public  class  SellHorseReqPacket : PacketBase
	{
		public const int    DATA_SIZE       = 284;
		public uint         mUserID;
		
		/// <summary>
		/// Thirty-two slots, all sent every time. Slots never set go out as 0, since a new ulong
		/// array starts zeroed.
		/// </summary>
		public ulong[]      mBoxID = new ulong[32];

		public SellHorseReqPacket() : base( (int)PACKET_ID.PACKET_ID_SELL_HORSE_REQ, DATA_SIZE ) {}
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mUserID);
			
			// The body after the header is 4 + 32 × 8 = 260 bytes.
			for ( int i=0; i<32; i++ )
			{
				_bw.Write(mBoxID[i]);
			}
			
			return _ms.ToArray();
		}
		
		public override void FromArray(byte[] data)
		{
			using(System.IO.BinaryReader _br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(_br);
			}
		}
		
		public override void FromBR(System.IO.BinaryReader br)
		{
			base.FromBR(br);
			mUserID	            = br.ReadUInt32();
			
			for ( int i=0; i<32; i++ )
			{
				// Fills the existing array in place, slot by slot.
				mBoxID[i]	    = br.ReadUInt64();
			}
		}
	}

	/// <summary>馬売却要答</summary>
	public  class  SellHorseRepPacket : PacketBase
	{
		public const int    DATA_SIZE       = (12+256+68);
		/// <summary>
		/// Declared first, but it is the last field on the wire in both ToArray and FromBR.
		/// </summary>
		public uint         mMileageNum;					//増減後の残マイレージ
		public PacketResult mServerResult	= new PacketResult();
		public GamePoint    mGamePoint		= new GamePoint();
		/// <summary>
		/// Thirty-two slots, written and read with a literal bound of 32.
		/// </summary>
		public ulong[]      mSoldBoxID	    = new ulong[32];			//売却した馬ID一覧
		
		public SellHorseRepPacket() : base( (int)PACKET_ID.PACKET_ID_SELL_HORSE_REP, DATA_SIZE ) {}
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mServerResult.ToArray());
			// The game point block follows the result block, before the sold IDs.
			_bw.Write(mGamePoint.ToArray());
			
			for ( int i=0; i<32; i++ )
			{
				_bw.Write(mSoldBoxID[i]);
			}
			
			// Written after the 32 sold IDs, so it is the final 4 bytes of the body.
			_bw.Write(mMileageNum);
			
			return _ms.ToArray();
		}
		
		public override void FromArray(byte[] data)
		{
			using(System.IO.BinaryReader _br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(_br);
			}
		}
		
		public override void FromBR(System.IO.BinaryReader br)
		{
			base.FromBR(br);
			
			mServerResult.FromBR(br);
			mGamePoint.FromBR(br);
			
			for ( int i=0; i<32; i++ )
			{
				mSoldBoxID[i]	    = br.ReadUInt64();
			}
			
			// The last read, which matches its position in ToArray.
			mMileageNum	            = br.ReadUInt32();
		}
	}
}
