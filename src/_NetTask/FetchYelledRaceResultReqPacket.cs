/*
 * Builds the request for a race result: the base header followed by a user ID and a replay race
 * ID, which FromBR reads back in the same order.
 */
namespace _NetTask
{
    public class FetchYelledRaceResultReqPacket : PacketBase
    {
        public const int DATA_SIZE = 36;
        public uint mUserID;
        public ulong mReplayRaceID;

        public FetchYelledRaceResultReqPacket()
            : base(PACKET_ID.PACKET_ID_FETCH_YELLED_RACE_RESULT_REQ, DATA_SIZE)
        {
        }

        public override byte[] ToArray()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);
            bw.Write(base.ToArray());
            bw.Write(mUserID);
            // The body after the header is 12 bytes: a 4-byte uint followed by an 8-byte ulong,
            // both little-endian as BinaryWriter writes them.
            bw.Write(mReplayRaceID);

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
            base.FromBR(br);
            mUserID = br.ReadUInt32();
            mReplayRaceID = br.ReadUInt64();
        }
    }
}
