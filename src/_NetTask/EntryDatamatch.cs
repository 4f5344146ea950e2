/*
 * Builds and parses the request and reply packets for a datamatch entry. Each class writes the
 * base header first and then its own fields in a set order with a BinaryWriter, and reads them
 * back in the same order with a BinaryReader. FromArray only wraps the bytes in a reader and hands
 * off to FromBR, so FromBR alone holds the read order. ToArray and FromBR must agree on order and
 * width field by field; if one field drifts, every later field on the wire is misread.
 */
using System.IO;

namespace _NetTask
{
	/// <summary>影エントリー要求</summary>
	public class EntryDatamatchReqPacket : PacketBase
	{
		/// <summary>
		/// Passed to the base constructor with the packet ID, and used as the stream's starting
		/// capacity. A MemoryStream grows past that capacity if more bytes are written, so this
		/// value does not cap the output.
		/// </summary>
		public const int    DATA_SIZE       = 41+10;
		public uint         mUserID;
		public uint         mDMatchDeckID;
		public ulong        mHorseID;
		public uint         mDMatchProgramID;
		public byte         mAtNum;
		/// <summary>
		/// Created at construction so that FromBR can fill it in place, and its own ToArray
		/// supplies its bytes.
		/// </summary>
		public ObjectData   mHelperItem = new ObjectData();

		public EntryDatamatchReqPacket() : base((int)PACKET_ID.PACKET_ID_ENTRY_DATAMATCH_REQ, DATA_SIZE) { }

		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter(_ms);
			
			// The base header always comes first, matching base.FromBR being the first read in
			// FromBR.
			_bw.Write(base.ToArray());

			_bw.Write(mUserID);
			_bw.Write(mDMatchDeckID);
			// Written as 8 little-endian bytes, between two 4-byte uints.
			_bw.Write(mHorseID);
			_bw.Write(mDMatchProgramID);
			// Takes one byte, so the nested item's bytes start directly after it with no padding.
			_bw.Write(mAtNum);
			_bw.Write(mHelperItem.ToArray());
			
			return _ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			// Disposing the reader also closes the wrapped stream. If the array is too short, a
			// read throws EndOfStreamException partway, and the fields read before it keep their
			// new values.
			using(System.IO.BinaryReader _br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(_br);
			}
		}

		public override void FromBR(System.IO.BinaryReader br)
		{
			base.FromBR(br);
			mUserID                   = br.ReadUInt32();
			mDMatchDeckID             = br.ReadUInt32();
			mHorseID                  = br.ReadUInt64();
			mDMatchProgramID          = br.ReadUInt32();
			mAtNum                    = br.ReadByte();
			mHelperItem.FromBR(br);

		}
	}

	/// <summary>影エントリー要答</summary>
	public class EntryDatamatchRepPacket : PacketBase
	{
		public const int DATA_SIZE = 69+7;
		public PacketResult mServerResult = new PacketResult();
		public GamePoint    mGamePoint    = new GamePoint();

		public EntryDatamatchRepPacket() : base((int)PACKET_ID.PACKET_ID_ENTRY_DATAMATCH_REP, DATA_SIZE) { }

		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter(_ms);
			
			_bw.Write(base.ToArray());
			
			// The result block is written before the game point; FromBR reads them in that same
			// order.
			_bw.Write(mServerResult.ToArray());
			_bw.Write(mGamePoint.ToArray());
			
			return _ms.ToArray();
		}

		public override void FromArray( byte[] data )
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
		}
	}
}
