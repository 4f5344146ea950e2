/*
 * Turns a reply holding only a server result, placed after the base bytes, into bytes and back.
 * FromBR reads from wherever the caller has positioned the reader, so it can read this packet from
 * any point in a stream.
 */
using System.IO;
namespace _NetTask {
public	class	BbsPostRepPacket : PacketBase
{
	public	PacketResult			mServerResult = new PacketResult();
	public const int DATA_SIZE = 32;
	public BbsPostRepPacket() : base( PACKET_ID.PACKET_ID_BBS_POST_REP, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mServerResult.ToArray() );
			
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

		mServerResult.FromBR(br);
	}
}
}
