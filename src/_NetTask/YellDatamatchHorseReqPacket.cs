/*
 * Builds the request to place a yell on a data-match horse. After the base header it carries the
 * user ID, the program ID, the yell type, an identifier and a medal count. FromBR reads them back
 * in the same order.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
    public class YellDatamatchHorseReqPacket : PacketBase
    {

		// class
		/////////////////// member定義

		public const int DATA_SIZE = 39;														// パケットのサイズ

        public uint		mUserID;						// 送り出したい人の番号
        public uint		mDMatchProgramID;				// 送り出す予定のPID
        public byte		mYellType;						// 送り出した予定のタイプ
        public ushort	mYellIdentifier;				// 禁止or応援ワード
        public uint		mMedalNum;						// 掛けたメダルの数

		public YellDatamatchHorseReqPacket()
            : base(PACKET_ID.PACKET_ID_YELL_DATAMATCH_HORSE_REQ, DATA_SIZE)
        {
		}


        public override byte[] ToArray()
        {
            MemoryStream						ms = new MemoryStream(DATA_SIZE);

            BinaryWriter		bw = new BinaryWriter(ms);

            bw.Write(base.ToArray());
            bw.Write(mUserID);
            bw.Write(mDMatchProgramID);
            // The body mixes widths with no padding: 4 + 4 + 1 + 2 + 4 = 15 bytes. If mYellType or
            // mYellIdentifier changes type, every later field shifts.
            bw.Write(mYellType);
            bw.Write(mYellIdentifier);
            bw.Write(mMedalNum);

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
            mUserID = br.ReadUInt32();
            mDMatchProgramID = br.ReadUInt32();
            mYellType = br.ReadByte();
            mYellIdentifier = br.ReadUInt16();
            mMedalNum = br.ReadUInt32();
        }
    }
}
