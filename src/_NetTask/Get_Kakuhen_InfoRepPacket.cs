using System.IO;

namespace _NetTask
{
    /// <summary>
    /// Handles a reply carrying a server status and three counts after the base header. ToArray and
    /// FromBR move only the header, the status and the three uint counts, in the order gatcha,
    /// omake, user. Neither method reads or writes the three arrays declared next to those counts.
    /// </summary>
    public class Get_Kakuhen_InfoRepPacket : PacketBase
    {
        public const int DATA_SIZE = 98;
        public uint mGatchaKakuhenInfoLen;
        public uint mKakuhenOmakeInfoLen;
        public uint mUserKakuhenInfoLen;

        public PacketResult mServerResult = new PacketResult();
        public GatchaKakuhenInfo[] mGatchaKakuhenInfo = new GatchaKakuhenInfo[1];
        public KakuhenOmakeInfo[] mKakuhenOmakeInfo = new KakuhenOmakeInfo[1];
        public UserKakuhenInfo[] mUserKakuhenInfo = new UserKakuhenInfo[1];

        /// <summary>
        /// The base's parameterless constructor runs, so no packet ID or size is passed here.
        /// </summary>
        public Get_Kakuhen_InfoRepPacket()
        {
        }

        public override byte[] ToArray()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(base.ToArray());
            bw.Write(mServerResult.ToArray());
            bw.Write(mGatchaKakuhenInfoLen);
            bw.Write(mKakuhenOmakeInfoLen);
            bw.Write(mUserKakuhenInfoLen);

            return ms.ToArray();
        }

        public override void FromArray(byte[] data)
        {
            using (BinaryReader br = new BinaryReader(new System.IO.MemoryStream(data)))
            {
                FromBR(br);
            }
        }

        public override void FromBR(BinaryReader br)
        {
            base.FromBR(br);
            mServerResult.FromBR(br);
            // The three counts are read in a fixed sequence. Each is 4 bytes, so they take 12
            // bytes after the status.
            mGatchaKakuhenInfoLen = br.ReadUInt32();
            mKakuhenOmakeInfoLen = br.ReadUInt32();
            mUserKakuhenInfoLen = br.ReadUInt32();
        }
    }
}
