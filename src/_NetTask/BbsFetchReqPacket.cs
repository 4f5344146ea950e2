/*
 * Builds and reads a request holding a user ID, a board ID and a 64-bit date, placed after the
 * base bytes. ToArray and FromBR use the same field order, so a new field has to be added to both
 * at the same position.
 */
using System.IO;
namespace _NetTask {
public	class	BbsFetchReqPacket : PacketBase
{
	public uint mUserID;
	public uint mBbsID;
	public ulong mDate;
	public const int DATA_SIZE = 40;
	public BbsFetchReqPacket() : base( PACKET_ID.PACKET_ID_BBS_FETCH_REQ, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			// These three fields add 16 bytes (4 + 4 + 8), written little-endian by BinaryWriter.
			bw.Write( mUserID );
			bw.Write( mBbsID );
			bw.Write( mDate );
			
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
		mBbsID = br.ReadUInt32();
		mDate = br.ReadUInt64();
	}
}
}
