/*
 * Builds and parses the request and reply packets for fetching datamatch points. The request
 * carries only a user ID after the base header. The reply carries a result block, an 8-byte day
 * value and exactly five point records, written and read one after another in the same order.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>DataMatch影獲得ポイント情報取得要求</summary>
	public  class  GetDatamatchPointReqPacket : PacketBase
	{
		/// <summary>
		/// Handed to the base constructor as the packet size, and used as the initial buffer
		/// capacity.
		/// </summary>
		public const int    DATA_SIZE       = 28;
		public uint mUserID;

		public GetDatamatchPointReqPacket() : base( (int)PACKET_ID.PACKET_ID_GET_DATAMATCH_POINT_REQ, DATA_SIZE ) {}
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			// The only body field: 4 bytes after the header.
			_bw.Write(mUserID);
			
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
		}
	}

	/// <summary>DataMatch影獲得ポイント情報取得要答</summary>
	public  class  GetDatamatchPointRepPacket : PacketBase
	{
		public const int    DATA_SIZE   = 270;
		public PacketResult mServerResult	= new PacketResult();
		public ulong        mDay;									//市場集計が行われた日(YYYYMMDD)
		/// <summary>
		/// Always five slots. The constructor fills each one, and both loops walk indexes 0 to 4,
		/// so a different array length needs the loop bounds changed too.
		/// </summary>
		public DMatchPointInfo[] mPointInfo	= new DMatchPointInfo[5];				//影獲得ポイント
		
		public GetDatamatchPointRepPacket() : base( (int)PACKET_ID.PACKET_ID_GET_DATAMATCH_POINT_REP, DATA_SIZE )
		{
			// Each slot must hold an object before FromBR runs, because FromBR calls FromBR on the
			// existing element instead of creating one.
			for ( int i=0; i<5; i++ )
			{
				mPointInfo[i] = new DMatchPointInfo();
			}
		}
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mServerResult.ToArray());
			// Written as 8 bytes directly after the result block.
			_bw.Write(mDay);
			
			for ( int i=0; i<5; i++ )
			{
				_bw.Write( mPointInfo[i].ToArray() );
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
			
			mServerResult.FromBR(br);
			mDay	            = br.ReadUInt64();
			
			// Reads the five records in index order, the same order ToArray wrote them.
			for ( int i=0; i<5; i++ )
			{
				mPointInfo[i].FromBR( br );
			}
		}
	}
}
