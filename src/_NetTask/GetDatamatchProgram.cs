/*
 * Builds and parses the request and reply for the datamatch program. The request carries a user
 * ID. The reply carries a result block, an 8-byte day, a 4-byte count, three block records and a
 * program count. The mProgram array is not written or read by these methods; only its count,
 * mProgramLen, is carried here.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>タイムレースプログラム情報取得要求</summary>
	public  class  GetDatamatchProgramReqPacket : PacketBase
	{
		public const int    DATA_SIZE       = 28;
		public uint mUserID;

		/// <summary>
		/// The request passes its packet ID and size to the base constructor.
		/// </summary>
		public GetDatamatchProgramReqPacket() : base( (int)PACKET_ID.PACKET_ID_GET_DATAMATCH_PROGRAM_REQ, DATA_SIZE ) {}

		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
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

	/// <summary>タイムレースプログラム情報取得要答</summary>
	public  class  GetDatamatchProgramRepPacket : PacketBase
	{
		/// <summary>
		/// Used as the initial stream capacity; the MemoryStream grows if the content exceeds it.
		/// </summary>
		public const int    DATA_SIZE   = 316;		//※可変長：ブロック数分,内容数分
		public PacketResult mServerResult       = new PacketResult();
		public ulong        mDay;																		//市場集計が行われた日(YYYYMMDD)
		public uint         mSemifinalistNum;  														//第2回戦出場枠
		/// <summary>
		/// Always three blocks, created in the constructor and walked with a literal bound of 3
		/// both ways.
		/// </summary>
		public DMatchBlock[] mBlock             = new DMatchBlock[3];									//プログラムブロックリスト
		public uint         mProgramLen;																	//プログラムブロックリストの要素数
		/// <summary>
		/// Declared with one null slot and not touched by ToArray or FromBR.
		/// </summary>
		public DMatchProgram[] mProgram         = new DMatchProgram[1];
		
		public GetDatamatchProgramRepPacket()
		{
			for ( int i=0; i<3; i++ )
			{
				mBlock[i] = new DMatchBlock();
			}
		}
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mServerResult.ToArray());
			_bw.Write(mDay);
			// Written as 4 bytes between the 8-byte day and the first block.
			_bw.Write(mSemifinalistNum);
			
			for ( int i=0; i<3; i++ )
			{
				_bw.Write( mBlock[i].ToArray() );
			}
			
			// The count is written after all three blocks, so it is the last field of the body.
			_bw.Write(mProgramLen);
			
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
			mSemifinalistNum    = br.ReadUInt32();
			
			for ( int i=0; i<3; i++ )
			{
				mBlock[i].FromBR( br );
			}
			
			// The last field read, which matches its place in ToArray.
			mProgramLen         = br.ReadUInt32();
		}
	}
}
