/*
 * Carries a race-result reply. After the base header it holds a status, a race number, a raw
 * 18047-byte block, 16 player-type bytes, a horse name, 16 user records, race information, a medal
 * count and game points. ToArray writes these in that order, and FromBR reads them back in the
 * same order. FromArray only wraps a byte array in a reader for FromBR.
 */
using ConvUtil;

namespace _NetTask
{
    public class FetchYelledRaceResultRepPacket : PacketBase
    {
        public const int DATA_SIZE = 27240;
        public ulong mUniqueRaceNumber;
        public const int mMyRecordHorseNameLen = 32;
        public uint mRewardMedalNum;
        public PacketResult mServerResult = new PacketResult();
        public byte[] mRaceInitData = new byte[18047];
        public byte[] mPlayerType = new byte[16];
        public string mMyRecordHorseName = string.Empty;
        public RaceUserData[] mRaceUserData = new RaceUserData[16];
        public RaceInformation mRaceProgram = new RaceInformation();
        public GamePoint mGamePoint = new GamePoint();

        public FetchYelledRaceResultRepPacket()
            : base(PACKET_ID.PACKET_ID_FETCH_YELLED_RACE_RESULT_REP, DATA_SIZE)
        {
            // All 16 user slots are created up front because the ToArray and FromBR loops call
            // into each element without a null check.
            for (int i = 0; i < 16; i++)
            {
                mRaceUserData[i] = new RaceUserData();
            }
        }

        public override byte[] ToArray()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);
            bw.Write(base.ToArray());
            bw.Write(mServerResult.ToArray());
            bw.Write(mUniqueRaceNumber);
            // The bound is fixed at 18047, so assigning a shorter array makes this loop throw
            // IndexOutOfRangeException, and assigning a longer one leaves its extra bytes
            // unwritten.
            for (int i = 0; i < 18047; i++)
            {
                bw.Write(mRaceInitData[i]);
            }
            for (int i = 0; i < 16; i++)
            {
                bw.Write(mPlayerType[i]);
            }
            bw.Write(Conv.StringToByte(mMyRecordHorseName, mMyRecordHorseNameLen));
            for (int i = 0; i < 16; i++)
            {
                bw.Write(mRaceUserData[i].ToArray());
            }
            bw.Write(mRaceProgram.ToArray());
            bw.Write(mRewardMedalNum);
            bw.Write(mGamePoint.ToArray());
            return ms.ToArray();
        }

        public override void FromArray(byte[] data)
        {
            using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
            {
                FromBR(br);
            }
        }

        public override void FromBR(System.IO.BinaryReader br)
        {
            // The header and status come first, as in ToArray. If the data runs short,
            // BinaryReader throws EndOfStreamException, and fields read before that point keep
            // their new values.
            base.FromBR(br);
            mServerResult.FromBR(br);
            mUniqueRaceNumber = br.ReadUInt64();
            for (int i = 0; i < 18047; i++)
            {
                mRaceInitData[i] = br.ReadByte();
            }
            for (int i = 0; i < 16; i++)
            {
                mPlayerType[i] = br.ReadByte();
            }
            mMyRecordHorseName = Conv.GetString(br, mMyRecordHorseNameLen);
            for (int i = 0; i < 16; i++)
            {
                mRaceUserData[i].FromBR(br);
            }
            mRaceProgram.FromBR(br);
            mRewardMedalNum = br.ReadUInt32();
            mGamePoint.FromBR(br);
        }
    }
}
