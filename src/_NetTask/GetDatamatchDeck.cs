/*
 * Builds and parses the request and reply for the datamatch deck. The request sends a user ID. The
 * reply sends a result block, a reset-count byte and four element counts. The element arrays
 * themselves are not written or read by these ToArray and FromBR methods, so only the counts move
 * through this code.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>影編成情報取得要求</summary>
	public  class  GetDatamatchDeckReqPacket : PacketBase
	{
		public const int    DATA_SIZE       = 28;
		public uint mUserID;

		/// <summary>
		/// The request passes its packet ID and size to the base constructor.
		/// </summary>
		public GetDatamatchDeckReqPacket() : base( (int)PACKET_ID.PACKET_ID_GET_DATAMATCH_DECK_REQ, DATA_SIZE ) { }
		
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

	/// <summary>影編成情報取得要答</summary>
	public  class  GetDatamatchDeckRepPacket : PacketBase
	{
		/// <summary>
		/// The size is written as a sum of two parts, used as the initial capacity in ToArray.
		/// </summary>
		public const int    DATA_SIZE       = (26
                                             + 156);
		public PacketResult mServerResult	= new PacketResult();
		public byte         mDeckResetCount;//編成再試行回数

		/// <summary>
		/// Declared with one slot, and that slot is left null here. ToArray and FromBR never touch
		/// this array.
		/// </summary>
		public DMatchDeck[] mDeck			= new DMatchDeck[1];//編成リスト
		/// <summary>
		/// A 4-byte count written after the reset-count byte.
		/// </summary>
		public uint         mDeckLen;		//編成リストの要素数
		public DMatchEntry[] mEntryInfo		= new DMatchEntry[1];//エントリー情報
		public uint         mEntryInfoLen;	//エントリー情報の要素数
		public DMatchEntryStatus[] mEntryStatus	= new DMatchEntryStatus[1];//レース現在の状況
		public uint         mEntryStatusLen;//レース現在の状況の要素数
		public DMatchLockedHorse[] mLockedHorseID = new DMatchLockedHorse[1];//ロック馬情報
		public uint         mLockedHorseIDLen;//ロック馬情報の要素数

		/// <summary>
		/// Leaves every array slot null, which does no harm because no method here reads the
		/// arrays.
		/// </summary>
		public GetDatamatchDeckRepPacket() { }

		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mServerResult.ToArray());
			_bw.Write(mDeckResetCount);
			// The counts follow in a set order: deck, entry info, entry status, then locked
			// horses. FromBR reads them in that same order.
			_bw.Write(mDeckLen);
			_bw.Write(mEntryInfoLen);
			_bw.Write(mEntryStatusLen);
			_bw.Write(mLockedHorseIDLen);
			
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
			// A single byte, so the first count starts one byte after the result block.
			mDeckResetCount     = br.ReadByte();
			mDeckLen            = br.ReadUInt32();
			mEntryInfoLen       = br.ReadUInt32();
			mEntryStatusLen     = br.ReadUInt32();
			mLockedHorseIDLen   = br.ReadUInt32();
		}
	}
}
