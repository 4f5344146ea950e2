/*
 * Handles a reply that carries a server status and a count of yell entries after the base header.
 * ToArray and FromBR move only the header, the status and that 4-byte count; neither of them reads
 * or writes the mYell array.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
    public class GetDatamatchYellRepPacket : PacketBase
    {

		// class
		/////////////////// member定義
        
		public const int DATA_SIZE = 5325;													// パケットのサイズ
			
		public PacketResult						mServerResult = new PacketResult();	//サーバーの戻り値
        public uint								mYellLen;
        public DMatchYell[]						mYell = new DMatchYell[1];

		
        /// <summary>
        /// Uses the base class's parameterless constructor, so no packet ID or size is passed from
        /// here.
        /// </summary>
        public GetDatamatchYellRepPacket()
        {
        }


        public override byte[] ToArray()
        {
            MemoryStream		ms = new MemoryStream(DATA_SIZE);
            BinaryWriter		bw = new BinaryWriter(ms);

            bw.Write(base.ToArray());
            bw.Write(mServerResult.ToArray());
            bw.Write(mYellLen);
            return ms.ToArray();
        }


        public override void FromArray(byte[] data)
        {
            using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
            {
                FromBR(br);
            }
        }

        public override void FromBR(BinaryReader br)
        {
            base.FromBR(br);
            mServerResult.FromBR(br);
            mYellLen = br.ReadUInt32();
        }
    }

}
