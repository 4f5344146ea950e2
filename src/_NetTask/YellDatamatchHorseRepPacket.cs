/*
 * Handles the reply to a yell placed on a data-match horse. After the base header come the server
 * status, the user's yell record and the game points. Each nested object serialises itself, so
 * this class only fixes their order, which ToArray and FromBR share.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
    public class YellDatamatchHorseRepPacket : PacketBase
    {

		// class
		/////////////////// member定義

		public const int DATA_SIZE = 179;														// パケットのサイズ

        public PacketResult		mServerResult = new PacketResult();		//サーバーからの帰り値
		public DMatchUserYell	mUserYell	  = new DMatchUserYell();
		public GamePoint		mGamePoint	  = new GamePoint();		// ゲームポイント情報

		public YellDatamatchHorseRepPacket()
            : base(PACKET_ID.PACKET_ID_YELL_DATAMATCH_HORSE_REP, DATA_SIZE)
        {
		}


        public override byte[] ToArray()
        {
            MemoryStream		ms = new MemoryStream(DATA_SIZE);
            BinaryWriter		bw = new BinaryWriter(ms);

            bw.Write(base.ToArray());
            bw.Write(mServerResult.ToArray());
            bw.Write(mUserYell.ToArray());
            bw.Write(mGamePoint.ToArray());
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
            // If the buffer is short, a nested read throws, and the fields read before it keep
            // their new values. FromArray disposes the reader and stream either way.
            base.FromBR(br);
            mServerResult.FromBR(br);
            mUserYell.FromBR(br);
            mGamePoint.FromBR(br);
        }
    }
}
