/*
 * Builds and reads a request that carries a single user ID after the base bytes.
 */
using System.IO;
namespace _NetTask {
public	class	FetchLeagueRewardReceivedInfoReqPacket : PacketBase
{
	public uint mUserID;
	/// <summary>
	/// The user ID adds 4 bytes after the base bytes. DATA_SIZE, 28, is handed to the base
	/// constructor and also sets the stream's starting capacity.
	/// </summary>
	public const int DATA_SIZE = 28;public FetchLeagueRewardReceivedInfoReqPacket() : base( PACKET_ID.PACKET_ID_FETCH_LEAGUE_REWARD_RECEIVED_INFO_REQ, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mUserID );
			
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
	}
}
}
