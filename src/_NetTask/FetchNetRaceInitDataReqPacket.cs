/*
 * Builds and reads the request for race init data: the player's user ID, a race data ID and a
 * program ID, then three parallel arrays of 16 horse IDs, user IDs and GUIDs, then a special race
 * ID, a category and two member counts. Each array is written whole before the next one starts;
 * entries are not interleaved by entrant.
 */
using System.IO;
namespace _NetTask {
public	class	FetchNetRaceInitDataReqPacket : PacketBase
{
	public uint mPlayerUserID;
	public ulong mRaceDataID;
	public ushort mProgramID;
	public	ulong[]				mHorseID = new ulong[16];
	public	uint[]				mUserID = new uint[16];
	public	ulong[]				mGuid = new ulong[16];
	public uint mSpRaceID;
	public RaceCategory mCategory;
	public	int[]				mMemberNum = new int[2];
	public const int DATA_SIZE = 374;
	public FetchNetRaceInitDataReqPacket() : base( PACKET_ID.PACKET_ID_FETCH_NET_RACE_INIT_DATA_REQ, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mPlayerUserID );
			bw.Write( mRaceDataID );
			bw.Write( mProgramID );
			// The fields add 350 bytes: 4 + 8 + 2 + 16×8 + 16×4 + 16×8 + 4 + 4 + 2×4.
			for (int i = 0; i < 16; i++) {
				bw.Write( mHorseID[i] );
			}for (int i = 0; i < 16; i++) {
				bw.Write( mUserID[i] );
			}for (int i = 0; i < 16; i++) {
				bw.Write( mGuid[i] );
			}
			bw.Write( mSpRaceID );
			// The enum goes on the wire as a 4-byte int and is cast back in FromBR. A number that
			// matches no member still casts without error.
			bw.Write( (int)mCategory );
			for (int i = 0; i < 2; i++) {
				bw.Write( mMemberNum[i] );
			}
			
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

		mPlayerUserID = br.ReadUInt32();
		mRaceDataID = br.ReadUInt64();
		mProgramID = br.ReadUInt16();
		for (int i = 0; i < 16; i++) {
			mHorseID[i] = br.ReadUInt64();
		}
		for (int i = 0; i < 16; i++) {
			mUserID[i] = br.ReadUInt32();
		}
		for (int i = 0; i < 16; i++) {
			mGuid[i] = br.ReadUInt64();
		}
		mSpRaceID = br.ReadUInt32();
		mCategory = (RaceCategory)br.ReadInt32();
		for (int i = 0; i < 2; i++) {
			mMemberNum[i] = br.ReadInt32();
		}
	}
}
}
