/*
 * Builds and parses the request and reply for one page of the horse warehouse list. The request
 * sends a user ID and a page number. The reply always carries a result block and exactly ten
 * entries, each serialized by the entry's own ToArray and FromBR. The ten slots are created in the
 * constructor and walked by index in both directions.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>馬車庫情報取得要求</summary>
	public  class  FetchHorseWarehouseReqPacket : PacketBase
	{
		/// <summary>
		/// Passed to the base constructor and used as the starting stream capacity.
		/// </summary>
		public const int    DATA_SIZE       = 32;
		public uint         mUserID;
        public uint         mPage;              //１ページは10件

		public FetchHorseWarehouseReqPacket() : base( (int)PACKET_ID.PACKET_ID_FETCH_HORSE_WAREHOUSE_REQ, DATA_SIZE ) { }
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mUserID);
			// The page number follows the user ID, so the body is 4 + 4 = 8 bytes after the
			// header.
			_bw.Write(mPage);
			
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
			mPage	            = br.ReadUInt32();
		}
	}

	/// <summary>馬車庫情報取得要答</summary>
    public class FetchHorseWarehouseRepPacket : PacketBase
	{
		public const int        DATA_SIZE       = 232;
		public PacketResult     mServerResult	= new PacketResult();
        /// <summary>
        /// Sized to ten to match the page length in the request's comment. Both loops use the
        /// constant 10, so all ten slots go on the wire even when fewer hold real data.
        /// </summary>
        public HorseWarehouseEntry[] mEntry     = new HorseWarehouseEntry[10];
		
		public FetchHorseWarehouseRepPacket() : base( (int)PACKET_ID.PACKET_ID_FETCH_HORSE_WAREHOUSE_REP, DATA_SIZE )
		{
			// Fills every slot so that FromBR can call FromBR on each entry without a null check.
			for ( int i=0;i<10;i++ )
			{
				mEntry[i] = new HorseWarehouseEntry();
			}
		}
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mServerResult.ToArray());
			
			for ( int i=0;i<10;i++ )
			{
				_bw.Write( mEntry[i].ToArray() );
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
			
			// Reads the entries in the same index order that ToArray writes them.
			for ( int i=0;i<10;i++ )
			{
				mEntry[i].FromBR( br );
			}
		}
	}
}
