/*
 * Builds and parses the request and reply for registering a datamatch deck. The request carries a
 * user ID, a block type, five horse IDs and then a fixed-length deck name. On the wire the name
 * comes after the horse IDs, even though it is declared before them. The reply carries a result
 * block, the new deck ID, a group byte and an 8-byte day value.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>影編成登録要求</summary>
	public  class  RegistDatamatchDeckReqPacket : PacketBase
	{
		/// <summary>
		/// Passed to the base constructor and used as the initial buffer capacity.
		/// </summary>
		public const int    DATA_SIZE       = 102;
		public uint         mUserID;								//ユーザID
		public uint         mBlockType;								//ブロック種別
		public const int    mDeckNameLen    = 30;								//編成名+null
		public string       mDeckName       = string.Empty;			//編成名
		/// <summary>
		/// Always five IDs, written and read by index from 0 to 4. Unset slots stay 0 because a new
		/// ulong array starts zeroed.
		/// </summary>
		public ulong[]      mHorseID        = new ulong[5];					//馬ID

		public RegistDatamatchDeckReqPacket() : base( (int)PACKET_ID.PACKET_ID_REGIST_DATAMATCH_DECK_REQ, DATA_SIZE ) { }
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mUserID);
			_bw.Write(mBlockType);

			// After the two uints, the five IDs take 5 × 8 = 40 bytes. That puts 48 body bytes
			// ahead of the name.
			for ( int i=0; i<5; i++ )
			{
				_bw.Write(mHorseID[i]);
			}
            // The deck name is the last field of the request, whatever the field declaration
            // order.
            _bw.Write(ConvUtil.Conv.StringToByte(mDeckName, mDeckNameLen));
			
			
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
			mBlockType          = br.ReadUInt32();

			for ( int i=0; i<5; i++ )
			{
				mHorseID[i]	    = br.ReadUInt64();
			}

			// Read last, with the same length constant used by the write.
			mDeckName           = ConvUtil.Conv.GetString(br, mDeckNameLen);
		}
	}

	/// <summary>影編成登録要答</summary>
	public  class  RegistDatamatchDeckRepPacket : PacketBase
	{
		public const int    DATA_SIZE       = 45;
		public PacketResult mServerResult	= new PacketResult();
		public uint         mDMatchDeckID;							//編成ID
        /// <summary>
        /// One byte between the 4-byte deck ID and the 8-byte day.
        /// </summary>
        public byte         mGroup;                                 //グループ番好は1から
        public ulong        mDay;                                   //開催日

		public RegistDatamatchDeckRepPacket() : base( (int)PACKET_ID.PACKET_ID_REGIST_DATAMATCH_DECK_REP, DATA_SIZE ) { }
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mServerResult.ToArray());
			_bw.Write(mDMatchDeckID);
			_bw.Write(mGroup);
            _bw.Write(mDay);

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
			mDMatchDeckID	    = br.ReadUInt32();
			mGroup	            = br.ReadByte();
            // The day is the last 8 bytes read, matching its place in ToArray.
            mDay                = br.ReadUInt64();
		}
	}
}
