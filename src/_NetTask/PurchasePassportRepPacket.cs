/*
 * Handles a passport purchase reply. After the base header it carries the server status, the
 * user's passport info, three item entries and game points. Each nested object serialises itself;
 * this class fixes their order and count in ToArray and FromBR.
 */
namespace _NetTask
{
    public class PurchasePassportRepPacket : PacketBase
    {
        public const int DATA_SIZE = 159;			// パケットサイズ
        public PacketResult mServerResult = new PacketResult();
        public UserPassportInfo mUserPassportInfo = new UserPassportInfo();
        public ObjectData[] mItems = new ObjectData[3];
        public GamePoint mGamePoint = new GamePoint();

        public PurchasePassportRepPacket()
            : base(PACKET_ID.PACKET_ID_PURCHASE_PASSPORT_REP, DATA_SIZE)
        {
            // All three item slots are created up front because the loops in ToArray and FromBR
            // call into each one without a null check.
            for (int i = 0; i < 3; i++)
            {
                mItems[i] = new ObjectData();
            }
        }

        public override byte[] ToArray()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);
            bw.Write(base.ToArray());
            bw.Write(mServerResult.ToArray());
            bw.Write(mUserPassportInfo.ToArray());
            for (int i = 0; i < 3; i++)
            {
                bw.Write(mItems[i].ToArray());
            }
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
            base.FromBR(br);
            mServerResult.FromBR(br);
            mUserPassportInfo.FromBR(br);
            // This count of 3 must match both the array length and the count written by ToArray;
            // otherwise the reader drifts into the game-point bytes.
            for (int i = 0; i < 3; i++)
            {
                mItems[i].FromBR(br);
            }
            mGamePoint.FromBR(br);
        }
    }
}
