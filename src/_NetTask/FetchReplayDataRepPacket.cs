/*
 * Serializes and parses a large replay data reply. After the base header come the result, game
 * point, object and race information blocks, 16 racer records, 18047 raw init bytes, the league as
 * a 4-byte int, two club IDs, two fixed-width club names, 16 reward point values, and finally the
 * winner's reward and club ID. ToArray and FromBR walk this layout in one order, and every array
 * length comes from a loop constant rather than from the array itself.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class FetchReplayDataRepPacket : PacketBase
	{
		public FetchReplayDataRepPacket()
			: base( PACKET_ID.PACKET_ID_FETCH_REPLAY_DATA_REP, DATA_SIZE )
		{
			// Fills all 16 slots because ToArray and FromBR call methods on each element, which
			// would throw on the null entries that a new array holds.
			for( uint i = 0; i < 16; ++i ){
				mRaceUserData[i] = new RaceUserData();
			}
		}

		public const int DATA_SIZE = 27398;
		public PacketResult mServerResult = new PacketResult();
		public GamePoint mGamePoint = new GamePoint();
		public ObjectData mDecObject = new ObjectData();
		public RaceInformation mRaceProgram = new RaceInformation();
		public RaceUserData[] mRaceUserData = new RaceUserData[16];
		public byte[] mRaceInitData = new byte[18047];
		public CLUB_LEAGUE mLeague;
		public uint mClub0;
		public uint mClub1;
		public const int mClubName0Len = 64;
		public string mClubName0 = string.Empty;
		public const int mClubName1Len = 64;
		public string mClubName1 = string.Empty;
		public uint[] mRewardClubPoint = new uint[16];
		public uint mWinRewardClubPoint;
		public uint mWinClubID;

		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mServerResult.ToArray());
			bw.Write(mGamePoint.ToArray());
			bw.Write(mDecObject.ToArray());
			bw.Write(mRaceProgram.ToArray());
			for( uint i = 0; i < 16; ++i ){
				bw.Write(mRaceUserData[i].ToArray());
			}
			// Writes byte by byte up to the constant 18047, so replacing mRaceInitData with a
			// shorter array makes this loop throw IndexOutOfRangeException.
			for( uint i = 0; i < 18047; ++i ){
				bw.Write(mRaceInitData[i]);
			}
			// The enum goes out as a 4-byte int and is cast back in FromBR with no range check.
			bw.Write((int)mLeague);
			bw.Write(mClub0);
			bw.Write(mClub1);
			// The same length constant is passed on write and on read, so both sides use one width
			// for each name field.
			bw.Write(Conv.StringToByte(mClubName0, mClubName0Len));
			bw.Write(Conv.StringToByte(mClubName1, mClubName1Len));
			for( uint i = 0; i < 16; ++i ){
				bw.Write(mRewardClubPoint[i]);
			}
			bw.Write(mWinRewardClubPoint);
			bw.Write(mWinClubID);

			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using( System.IO.MemoryStream ms = new System.IO.MemoryStream( data ) )
			using( System.IO.BinaryReader br = new System.IO.BinaryReader( ms ) ){
				FromBR( br );
			}
		}

		public override void FromBR( System.IO.BinaryReader br )
		{
			base.FromBR( br );
			
			mServerResult.FromBR(br);
			mGamePoint.FromBR(br);
			mDecObject.FromBR(br);
			mRaceProgram.FromBR(br);
			for( uint i = 0; i < 16; ++i ){
				mRaceUserData[i].FromBR(br);
			}
			for( uint i = 0; i < 18047; ++i ){
				mRaceInitData[i] = br.ReadByte();
			}
			mLeague = (CLUB_LEAGUE)br.ReadInt32();
			mClub0 = br.ReadUInt32();
			mClub1 = br.ReadUInt32();
			mClubName0 = Conv.GetString(br, mClubName0Len);
			mClubName1 = Conv.GetString(br, mClubName1Len);
			for( uint i = 0; i < 16; ++i ){
				mRewardClubPoint[i] = br.ReadUInt32();
			}
			mWinRewardClubPoint = br.ReadUInt32();
			mWinClubID = br.ReadUInt32();
		}
	}
}
