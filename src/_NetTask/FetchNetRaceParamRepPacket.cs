/*
 * Turns the reply carrying race settings into bytes and back. It holds a server result, race info
 * lists for four race kinds, and three sets of own record, fixed-width horse name and national
 * record. These are followed by sixteen matching values, a run of tuning values of mixed widths, a
 * fixed-width log URL, two byte settings and the server time. The constructor creates every race
 * info entry so both directions can call into them. ToArray and FromBR must match field for field:
 * byte-sized and 4-byte values alternate, so one mismatch shifts every later read.
 */
using System.IO;
using System.Text;
namespace _NetTask {
public	class	FetchNetRaceParamRepPacket : PacketBase
{
	public PacketResult	mServerResult = new PacketResult();
	/// <summary>
	/// The lengths 8, 2, 2 and 2 are repeated as literals in the constructor, ToArray and FromBR,
	/// so changing a size means changing all three places.
	/// </summary>
	public	RaceInformation[]				mCvCRace = new RaceInformation[8];
	public	RaceInformation[]				mRankRace = new RaceInformation[2];
	public	RaceInformation[]				mGrowRace = new RaceInformation[2];
	public	RaceInformation[]				mPrivateRace = new RaceInformation[2];
	public uint mRankMyRecord;
	/// <summary>
	/// Each name length constant is passed both to StringToByte and to GetString, so writer and
	/// reader agree on the field's width.
	/// </summary>
	public const int mRankMyRecordHorseNameLen = 32;
	public string mRankMyRecordHorseName = string.Empty;
	public RaceRecord mRankNationalRecord = new RaceRecord();
	public uint mPrivateMyRecord;
	public const int mPrivateMyRecordHorseNameLen = 32;
	public string mPrivateMyRecordHorseName = string.Empty;
	public RaceRecord mPrivateNationalRecord = new RaceRecord();
	public uint mCvcMyRecord;
	public const int mCvcMyRecordHorseNameLen = 32;
	public string mCvcMyRecordHorseName = string.Empty;
	public RaceRecord mCvcNationalRecord = new RaceRecord();
	public	int[]				mMatchingParam = new int[16];
	/// <summary>
	/// These settings mix byte and uint fields, and each type sets its width on the wire, 1 or 4
	/// bytes. Changing a type shifts every field after it.
	/// </summary>
	public byte mParamInterporationRate;
	public uint mParamReplacePosMagnitude;
	public byte mParamJumpFrameLimit;
	public byte mParamExpectFrameLimit;
	public byte mParamExpectFrameBase;
	public byte mParamUseLocalTime;
	public byte mParamLagSlotNum;
	public uint mParamLagThreshold;
	public byte mParamLagDisplayFrame;
	public byte mParamLagBlinkFrame;
	public uint mParamPhotoReplayThreshold;
	public const int mParamClientLogURLLen = 255;
	public string mParamClientLogURL = string.Empty;
	public byte mParamPhotonProtocol;
	public byte mParamPhotonNetRaceObservedOption;
	public ulong mServerTime;
	public const int DATA_SIZE = 3882;
	public FetchNetRaceParamRepPacket() : base( PACKET_ID.PACKET_ID_FETCH_NET_RACE_PARAM_REP, DATA_SIZE ) {
		for (int i = 0; i < 8; i++) {
			mCvCRace[i] = new RaceInformation();
		}for (int i = 0; i < 2; i++) {
			mRankRace[i] = new RaceInformation();
		}for (int i = 0; i < 2; i++) {
			mGrowRace[i] = new RaceInformation();
		}for (int i = 0; i < 2; i++) {
			mPrivateRace[i] = new RaceInformation();
		}
	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mServerResult.ToArray() );
			// The race info is grouped by kind: all eight entries of the first list are written
			// before any entry of the next.
			for (int j = 0; j < 8; j++) {
				bw.Write( mCvCRace[j].ToArray() );
			}for (int j = 0; j < 2; j++) {
				bw.Write( mRankRace[j].ToArray() );
			}for (int j = 0; j < 2; j++) {
				bw.Write( mGrowRace[j].ToArray() );
			}for (int j = 0; j < 2; j++) {
				bw.Write( mPrivateRace[j].ToArray() );
			}
			bw.Write( mRankMyRecord );
			bw.Write( ConvUtil.Conv.StringToByte( mRankMyRecordHorseName, mRankMyRecordHorseNameLen ) );
			bw.Write( mRankNationalRecord.ToArray() );
			bw.Write( mPrivateMyRecord );
			bw.Write( ConvUtil.Conv.StringToByte( mPrivateMyRecordHorseName, mPrivateMyRecordHorseNameLen ) );
			bw.Write( mPrivateNationalRecord.ToArray() );
			bw.Write( mCvcMyRecord );
			bw.Write( ConvUtil.Conv.StringToByte( mCvcMyRecordHorseName, mCvcMyRecordHorseNameLen ) );
			bw.Write( mCvcNationalRecord.ToArray() );
			// Sixteen signed ints, 64 bytes in total.
			for (int k = 0; k < 16; k++) {
				bw.Write( mMatchingParam[k] );
			}
			// From here the tuning values take 1 + 4 + 1 + 1 + 1 + 1 + 1 + 4 + 1 + 1 + 4 = 20
			// bytes before the URL field.
			bw.Write( mParamInterporationRate );
			bw.Write( mParamReplacePosMagnitude );
			bw.Write( mParamJumpFrameLimit );
			bw.Write( mParamExpectFrameLimit );
			bw.Write( mParamExpectFrameBase );
			bw.Write( mParamUseLocalTime );
			bw.Write( mParamLagSlotNum );
			bw.Write( mParamLagThreshold );
			bw.Write( mParamLagDisplayFrame );
			bw.Write( mParamLagBlinkFrame );
			bw.Write( mParamPhotoReplayThreshold );
			// The URL width comes from mParamClientLogURLLen, 255, which FromBR also passes to
			// GetString.
			bw.Write( ConvUtil.Conv.StringToByte( mParamClientLogURL, mParamClientLogURLLen ) );
			bw.Write( mParamPhotonProtocol );
			bw.Write( mParamPhotonNetRaceObservedOption );
			// The 64-bit server time is the last field, and FromBR reads it last.
			bw.Write( mServerTime );
			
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
		for (int i = 0; i < 8; i++) {
			mCvCRace[i].FromBR(br);
		}
		for (int i = 0; i < 2; i++) {
			mRankRace[i].FromBR(br);
		}
		for (int i = 0; i < 2; i++) {
			mGrowRace[i].FromBR(br);
		}
		for (int i = 0; i < 2; i++) {
			mPrivateRace[i].FromBR(br);
		}
		mRankMyRecord = br.ReadUInt32();
		mRankMyRecordHorseName = ConvUtil.Conv.GetString(br,mRankMyRecordHorseNameLen);
		mRankNationalRecord.FromBR(br);
		mPrivateMyRecord = br.ReadUInt32();
		mPrivateMyRecordHorseName = ConvUtil.Conv.GetString(br,mPrivateMyRecordHorseNameLen);
		mPrivateNationalRecord.FromBR(br);
		mCvcMyRecord = br.ReadUInt32();
		mCvcMyRecordHorseName = ConvUtil.Conv.GetString(br,mCvcMyRecordHorseNameLen);
		mCvcNationalRecord.FromBR(br);
		for (int i = 0; i < 16; i++) {
			mMatchingParam[i] = br.ReadInt32();
		}
		mParamInterporationRate = br.ReadByte();
		mParamReplacePosMagnitude = br.ReadUInt32();
		mParamJumpFrameLimit = br.ReadByte();
		mParamExpectFrameLimit = br.ReadByte();
		mParamExpectFrameBase = br.ReadByte();
		mParamUseLocalTime = br.ReadByte();
		mParamLagSlotNum = br.ReadByte();
		mParamLagThreshold = br.ReadUInt32();
		mParamLagDisplayFrame = br.ReadByte();
		mParamLagBlinkFrame = br.ReadByte();
		mParamPhotoReplayThreshold = br.ReadUInt32();
		mParamClientLogURL = ConvUtil.Conv.GetString(br,mParamClientLogURLLen);
		mParamPhotonProtocol = br.ReadByte();
		mParamPhotonNetRaceObservedOption = br.ReadByte();
		mServerTime = br.ReadUInt64();
	}
}
}
