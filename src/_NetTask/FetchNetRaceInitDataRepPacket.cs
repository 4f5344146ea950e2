/*
 * Turns the reply that sets up a network race into bytes and back. It holds a server result, a
 * 64-bit race data ID, a raw block of 18047 init bytes, 16 player type bytes, target and own
 * record figures, a fixed-width horse name, two records, an average time and sixteen user data
 * entries. ToArray and FromBR walk these in the same order. Every array has a fixed length, so the
 * reply has one layout.
 */
using System.IO;
using System.Text;
namespace _NetTask {
public	class	FetchNetRaceInitDataRepPacket : PacketBase
{
	public PacketResult	mServerResult = new PacketResult();
	public ulong mRaceDataID;
	/// <summary>
	/// Both byte arrays are copied one byte at a time up to a fixed count. If either is replaced
	/// with a shorter array, the loops throw IndexOutOfRangeException.
	/// </summary>
	public byte[]				mRaceInitData = new byte[18047];
	public byte[]				mPlayerType = new byte[16];
	public uint mTargetTime;
	public uint mTargetUserID;
	public uint mTargetRank;
	public uint mMyRecord;
	public const int mMyRecordHorseNameLen = 32;
	public string mMyRecordHorseName = string.Empty;
	public RaceRecord mFriendRecord = new RaceRecord();
	public RaceRecord mNationalRecord = new RaceRecord();
	public uint mAverageTime;
	public	RaceUserData[]				mRaceUserData = new RaceUserData[16];
	public const int DATA_SIZE = 27149;
	public FetchNetRaceInitDataRepPacket() : base( PACKET_ID.PACKET_ID_FETCH_NET_RACE_INIT_DATA_REP, DATA_SIZE ) {
		// All sixteen entries are created up front, because FromBR fills them in place and ToArray
		// calls ToArray on each one.
		for (int i = 0; i < 16; i++) {
			mRaceUserData[i] = new RaceUserData();
		}
	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mServerResult.ToArray() );
			bw.Write( mRaceDataID );
			for (int i = 0; i < 18047; i++) {
				bw.Write( mRaceInitData[i] );
			}for (int i = 0; i < 16; i++) {
				bw.Write( mPlayerType[i] );
			}
			bw.Write( mTargetTime );
			bw.Write( mTargetUserID );
			bw.Write( mTargetRank );
			bw.Write( mMyRecord );
			// The name width comes from mMyRecordHorseNameLen, passed to StringToByte here and to
			// GetString in FromBR, so writer and reader agree on it.
			bw.Write( ConvUtil.Conv.StringToByte( mMyRecordHorseName, mMyRecordHorseNameLen ) );
			bw.Write( mFriendRecord.ToArray() );
			bw.Write( mNationalRecord.ToArray() );
			bw.Write( mAverageTime );
			for (int i = 0; i < 16; i++) {
				bw.Write( mRaceUserData[i].ToArray() );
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

		mServerResult.FromBR(br);
		mRaceDataID = br.ReadUInt64();
		for (int i = 0; i < 18047; i++) {
			mRaceInitData[i] = br.ReadByte();
		}
		for (int i = 0; i < 16; i++) {
			mPlayerType[i] = br.ReadByte();
		}
		mTargetTime = br.ReadUInt32();
		mTargetUserID = br.ReadUInt32();
		mTargetRank = br.ReadUInt32();
		mMyRecord = br.ReadUInt32();
		mMyRecordHorseName = ConvUtil.Conv.GetString(br,mMyRecordHorseNameLen);
		mFriendRecord.FromBR(br);
		mNationalRecord.FromBR(br);
		mAverageTime = br.ReadUInt32();
		for (int i = 0; i < 16; i++) {
			mRaceUserData[i].FromBR(br);
		}
	}
}
}
