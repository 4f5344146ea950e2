/*
 * Handles a reply carrying a server status and the user's game points after the base header. Each
 * nested object serialises itself, so this class only fixes the order: header, status, points.
 * ToArray and FromBR both use that order.
 */
namespace _NetTask
{
    public class GetUserGamePointRepPacket : PacketBase
    {
        public const int DATA_SIZE = 76;
        public PacketResult mServerResult = new PacketResult();
        public GamePoint mGamePoint = new GamePoint();

        public GetUserGamePointRepPacket()
            : base(PACKET_ID.PACKET_ID_GET_USER_GAME_POINT_REP, DATA_SIZE)
        {
        }

        public override byte[] ToArray()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);
            bw.Write(base.ToArray());
            bw.Write(mServerResult.ToArray());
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
            // Each nested FromBR consumes its own bytes from the shared reader, so these calls
            // must keep the order used in ToArray.
            base.FromBR(br);
            mServerResult.FromBR(br);
            mGamePoint.FromBR(br);
        }
    }
}
