/*
 * Builds the yell-history request: the base header followed by a user ID and mNum, both 4-byte
 * uints.
 */
namespace _NetTask
{
    public class GetYellHistoryReqPacket : PacketBase
    {
        public const int DATA_SIZE = 32;
        public uint mUserID;
        public uint mNum;

        public GetYellHistoryReqPacket()
            : base(PACKET_ID.PACKET_ID_GET_YELL_HISTORY_REQ, DATA_SIZE)
        {
        }

        public override byte[] ToArray()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);
            bw.Write(base.ToArray());
            bw.Write(mUserID);
            // FromBR reads mUserID before mNum. Because both are uints, swapping either side would
            // swap the two values without any error.
            bw.Write(mNum);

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
            mNum = br.ReadUInt32();
        }
    }
}
