/*
 * Turns a reply into bytes and back: a server result and the master league info, each written by
 * its own ToArray and read by its own FromBR after the base bytes.
 */
using System.IO;
namespace _NetTask {
public	class	FetchMasterLeagueInfoRepPacket : PacketBase
{
	public	PacketResult			mServerResult = new PacketResult();
	public	MasterLeagueInfo		mMasterLeagueInfo = new MasterLeagueInfo();
	/// <summary>
	/// This is only the stream's starting capacity; the stream grows if the nested info writes
	/// more.
	/// </summary>
	public const int DATA_SIZE = 3072;public FetchMasterLeagueInfoRepPacket() : base( PACKET_ID.PACKET_ID_FETCH_MASTER_LEAGUE_INFO_REP, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mServerResult.ToArray() );
			bw.Write( mMasterLeagueInfo.ToArray() );
			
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
		mMasterLeagueInfo.FromBR(br);
	}
}
}
