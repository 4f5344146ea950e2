/*
 * Builds and reads a request to use an item on a horse: a user ID, a horse ID, an item and an item
 * count after the base bytes, in the same order in ToArray and FromBR.
 */
using System.IO;
namespace _NetTask {
public	class	UseItemForHorseReqPacket : PacketBase
{
	public uint mUserID;
	public ulong mHorseID;
	public ushort mItem;
	public uint mItemNum;
	public const int DATA_SIZE = 42;
	public UseItemForHorseReqPacket() : base( PACKET_ID.PACKET_ID_USE_ITEM_FOR_HORSE_REQ, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mUserID );
			bw.Write( mHorseID );
			// The item is a 2-byte ushort, so the fields add 4 + 8 + 2 + 4 = 18 bytes.
			// BinaryWriter writes each value packed, with no alignment padding.
			bw.Write( mItem );
			bw.Write( mItemNum );
			
			return stream.ToArray();
		}
	}

	public override	void	FromArray( byte[] data )
	{
		using ( BinaryReader br = new BinaryReader( new MemoryStream(data) ) ) {
			FromBR(br);
		}
	}
	public override	void	FromBR( BinaryReader br ) {
		base.FromBR(br);

		mUserID = br.ReadUInt32();
		mHorseID = br.ReadUInt64();
		mItem = br.ReadUInt16();
		mItemNum = br.ReadUInt32();
	}
}
}
