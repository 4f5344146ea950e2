/*
 * Builds and reads a request for results: a user ID, a club ID and a page number after the base
 * bytes, in that order in both ToArray and FromBR.
 */
using System.IO;
namespace _NetTask {
public	class	FetchCvcResultReqPacket : PacketBase
{
	public uint mUserID;
	public uint mClubID;
	public int mPage;
	public const int DATA_SIZE = 36;
	public FetchCvcResultReqPacket() : base( PACKET_ID.PACKET_ID_FETCH_CVC_RESULT_REQ, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mUserID );
			bw.Write( mClubID );
			// The page is a signed int while the IDs are unsigned. All three take 4 bytes, so the
			// fields add 12 bytes.
			bw.Write( mPage );
			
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
		mClubID = br.ReadUInt32();
		mPage = br.ReadInt32();
	}
}
}
