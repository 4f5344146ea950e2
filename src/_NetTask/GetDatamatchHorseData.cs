/*
 * Builds and parses the request and reply for horse data in a datamatch deck. The request sends a
 * user ID and a deck ID. The reply sends a result block, then five HorseData records, then five
 * single bytes. All five records go on the wire before any of the bytes, and they are read back in
 * that order.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>DataMatch出場予定馬情報要求</summary>
	public  class  GetDatamatchHorseDataReqPacket : PacketBase
	{
		/// <summary>
		/// Passed to the base constructor and used as the starting stream capacity.
		/// </summary>
		public const int    DATA_SIZE       = 32;
		public uint         mUserID;
		public uint         mDMatchDeckID;
		
		public GetDatamatchHorseDataReqPacket() : base( (int)PACKET_ID.PACKET_ID_GET_DATAMATCH_HORSE_DATA_REQ, DATA_SIZE ) { }
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mUserID);
			// The deck ID follows the user ID, giving an 8-byte body after the header.
			_bw.Write(mDMatchDeckID);
			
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
			mDMatchDeckID       = br.ReadUInt32();
		}
	}

	/// <summary>DataMatch出場予定馬情報要答</summary>
	public  class  GetDatamatchHorseDataRepPacket : PacketBase
	{
		public const int    DATA_SIZE       = 3332;
		public PacketResult mServerResult = new PacketResult();
		/// <summary>
		/// Five slots, each created in the constructor so that FromBR can fill it in place.
		/// </summary>
		public HorseData[]  mHorseData    = new HorseData[5];
		/// <summary>
		/// Five bytes, one per HorseData slot by index. They travel as a separate run after all the
		/// records, not interleaved with them.
		/// </summary>
		public byte[]       mHorseBin     = new byte[5];
		
		public GetDatamatchHorseDataRepPacket() : base( (int)PACKET_ID.PACKET_ID_GET_DATAMATCH_HORSE_DATA_REP, DATA_SIZE )
		{
			for ( int i=0; i<5; i++ )
			{
				mHorseData[i] = new HorseData();
			}
		}
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mServerResult.ToArray());
			
			for ( int i=0; i<5; i++ )
			{
				_bw.Write( mHorseData[i].ToArray() );
			}
			
			// Written only after the loop over HorseData has finished.
			for ( int i=0; i<5; i++ )
			{
				_bw.Write( mHorseBin[i] );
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
			
			for ( int i=0; i<5; i++ )
			{
				mHorseData[i].FromBR( br );
			}
			
			// Overwrites the existing five-byte array in place.
			for ( int i=0; i<5; i++ )
			{
				mHorseBin[i] = br.ReadByte();
			}
		}
	}
}
