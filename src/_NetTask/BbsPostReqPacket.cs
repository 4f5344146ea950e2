/*
 * Builds and reads a request that posts a board message: a user ID, a board ID and the message,
 * after the base bytes. The message object is created with the packet, so FromBR fills it in place
 * instead of replacing it.
 */
using System.IO;
namespace _NetTask {
public	class	BbsPostReqPacket : PacketBase
{
	public uint mUserID;
	public uint mBbsID;
	public BBSMessage mPost = new BBSMessage();
	public const int DATA_SIZE = 676;
	public BbsPostReqPacket() : base( PACKET_ID.PACKET_ID_BBS_POST_REQ, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mUserID );
			bw.Write( mBbsID );
			// Writes the message's own serialized bytes right after the two 4-byte IDs.
			bw.Write( mPost.ToArray() );
			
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
		mPost.FromBR(br);
	}
}
}
