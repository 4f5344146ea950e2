/*
 * Builds and parses the request and reply for a versus race replay. The request sends a user ID
 * and an 8-byte replay race ID. The reply is a long, fixed-layout block: result, race number, a
 * raw init-data buffer, per-player type bytes, a fixed-length horse name, sixteen user records and
 * the race program. Each part is written and read in exactly that order. The loops use literal
 * bounds that match the array sizes set at declaration.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>対戦リプレイ情報取得要求</summary>
	public  class  FetchReplayVsDataReqPacket : PacketBase
	{
		public const int    DATA_SIZE       = 36;
		public uint         mUserID;
		public ulong        mReplayRaceID;

		/// <summary>
		/// The request body is 4 + 8 = 12 bytes after the header.
		/// </summary>
		public FetchReplayVsDataReqPacket() : base( (int)PACKET_ID.PACKET_ID_FETCH_REPLAY_VS_DATA_REQ, DATA_SIZE ) {}

		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write( base.ToArray() );

			_bw.Write( mUserID );
			_bw.Write( mReplayRaceID );
			
			return _ms.ToArray();
		}
		
		public override void FromArray( byte[] data )
		{
			using ( System.IO.BinaryReader _br = new System.IO.BinaryReader( new System.IO.MemoryStream( data ) ) )
			{
				FromBR( _br );
			}
		}

		public override void FromBR( System.IO.BinaryReader br )
		{
			base.FromBR( br );

			mUserID               = br.ReadUInt32();
			mReplayRaceID         = br.ReadUInt64();
		}
	}

	/// <summary>対戦リプレイ情報取得要答</summary>
	public  class  FetchReplayVsDataRepPacket : PacketBase
	{
		/// <summary>
		/// Handed to the base constructor and used as the initial stream capacity.
		/// </summary>
		public const int    DATA_SIZE               = 27192;
		public PacketResult mServerResult           = new PacketResult();
		public ulong        mUniqueRaceNumber;
		/// <summary>
		/// The loops in ToArray and FromBR index this buffer from 0 to 18046. If a shorter array is
		/// assigned here, those loops throw IndexOutOfRangeException.
		/// </summary>
		public byte[]       mRaceInitData           = new byte[ 18047 ];
		/// <summary>
		/// One byte per slot for sixteen slots, matching the sixteen RaceUserData records.
		/// </summary>
		public byte[]       mPlayerType             = new byte[ 16 ];
		/// <summary>
		/// Length argument passed both when the name is written and when it is read. Both calls
		/// must use the same value, or every field after the name shifts.
		/// </summary>
		public const int    mMyRecordHorseNameLen   = 32;
		public string       mMyRecordHorseName      = string.Empty;
		public RaceUserData[] mRaceUserData         = new RaceUserData[ 16 ];
		public RaceInformation mRaceProgram         = new RaceInformation() ;

		public FetchReplayVsDataRepPacket() : base( (int)PACKET_ID.PACKET_ID_FETCH_REPLAY_VS_DATA_REP, DATA_SIZE )
		{
			//必ずnewが必要
			for ( int i=0; i<16; i++ )
			{
				mRaceUserData[i] = new RaceUserData();
			}
		}

		public override byte[] ToArray()
		{
			System.IO.MemoryStream _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write( base.ToArray() );

			_bw.Write( mServerResult            .ToArray() );
			_bw.Write( mUniqueRaceNumber );
			
			// Copies the buffer byte by byte, so the bytes start right after the 8-byte race
			// number.
			for ( int i=0; i<18047; i++ )
			{
				_bw.Write( mRaceInitData[i] );
			}
			
			for ( int i=0; i<16; i++ )
			{
				_bw.Write( mPlayerType[i] );
			}
			
			// The name goes on the wire after the 18047 + 16 raw bytes and before the user
			// records.
			_bw.Write( ConvUtil.Conv.StringToByte( this.mMyRecordHorseName, mMyRecordHorseNameLen ) );
			
			for ( int i=0; i<16; i++ )
			{
				_bw.Write( mRaceUserData[i].ToArray() );
			}
			
			// The race program is always the last block, read last in FromBR.
			_bw.Write( mRaceProgram     .ToArray() );

			return _ms.ToArray();
		}

		public override void FromArray( byte[] data )
		{
			using ( System.IO.BinaryReader _br = new System.IO.BinaryReader( new System.IO.MemoryStream( data ) ) )
			{
				FromBR( _br );
			}
		}

		public override void FromBR( System.IO.BinaryReader br )
		{
			base.FromBR( br );

			mServerResult         .FromBR( br );
			mUniqueRaceNumber               = br.ReadUInt64();

			// Overwrites the existing buffer in place instead of allocating a new one.
			for ( int i=0; i<18047; i++ )
			{
				mRaceInitData[i] = br.ReadByte();
			}
			
			for ( int i=0; i<16; i++ )
			{
				mPlayerType[i] = br.ReadByte();
			}
			
			// Reads the name with the same length constant that ToArray uses when writing it.
			mMyRecordHorseName = ConvUtil.Conv.GetString( br, mMyRecordHorseNameLen );

			for ( int i=0; i<16; i++ )
			{
				mRaceUserData[i].FromBR( br );
			}

			mRaceProgram        .FromBR( br );
		}
	}
}
