/*
 * Builds and reads a request for race settings: a user ID, a horse ID and a league, after the base
 * bytes. The league enum is sent as a 4-byte int and cast back on read, so the fields add 4 + 8 +
 * 4 = 16 bytes.
 */
using System.IO;
namespace _NetTask {
public	class	FetchNetRaceParamReqPacket : PacketBase
{
	public const int DATA_SIZE = 40;

	public uint mUserID;
	public ulong mHorseID;
	public CLUB_LEAGUE mLeague;
	public FetchNetRaceParamReqPacket() : base( PACKET_ID.PACKET_ID_FETCH_NET_RACE_PARAM_REQ, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mUserID );
			bw.Write( mHorseID );
			bw.Write( (int)mLeague );
			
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
		mLeague = (CLUB_LEAGUE)br.ReadInt32();
	}
}
}
