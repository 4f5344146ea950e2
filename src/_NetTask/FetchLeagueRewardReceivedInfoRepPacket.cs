/*
 * Turns a reply into bytes and back: a server result, the received-reward info and the last reward
 * info. Each part is handled by its own ToArray and FromBR. The layout is those three blocks
 * joined after the base bytes, so both sides must keep the same order.
 */
using System.IO;
namespace _NetTask {
public	class	FetchLeagueRewardReceivedInfoRepPacket : PacketBase
{
	public	PacketResult			mServerResult = new PacketResult();
	public	ClubLeagueRewardReceivedInfo		mClubLeagueRewardReceivedInfo = new ClubLeagueRewardReceivedInfo();public	ClubLegueRewardInfo		mLastClubLeagueRewardInfo = new ClubLegueRewardInfo();
	public const int DATA_SIZE = 676;
	public FetchLeagueRewardReceivedInfoRepPacket() : base( PACKET_ID.PACKET_ID_FETCH_LEAGUE_REWARD_RECEIVED_INFO_REP, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mServerResult.ToArray() );
			// The nested objects are created with the packet and overwritten in place by FromBR,
			// so they are not null here unless they are replaced from outside.
			bw.Write( mClubLeagueRewardReceivedInfo.ToArray() );
			bw.Write( mLastClubLeagueRewardInfo.ToArray() );
			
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
		mClubLeagueRewardReceivedInfo.FromBR(br);
		mLastClubLeagueRewardInfo.FromBR(br);
	}
}
}
