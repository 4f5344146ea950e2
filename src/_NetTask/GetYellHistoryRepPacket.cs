/*
 * Handles a reply carrying a server status and a count of user yell entries after the base header.
 * ToArray and FromBR move only the header, the status and that 4-byte count; neither of them
 * touches the mUserYell array.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
    public class GetYellHistoryRepPacket : PacketBase
    {
        public const int DATA_SIZE = 139;
        public uint mUserYellLen;
        public PacketResult mServerResult = new PacketResult();
        public DMatchUserYell[] mUserYell = new DMatchUserYell[1];

        /// <summary>
        /// The base's parameterless constructor runs; no packet ID or size is passed from here.
        /// </summary>
        public GetYellHistoryRepPacket()
        {
        }

        public override byte[] ToArray()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);
            bw.Write(base.ToArray());
            bw.Write(mServerResult.ToArray());
            bw.Write(mUserYellLen);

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
            mUserYellLen = br.ReadUInt32();
        }
    }
}
