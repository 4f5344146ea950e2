/*
 * Holds two parallel arrays of 16 unsigned 16-bit values and converts them to and from bytes. All
 * 16 mCount values are written first, then all 16 mSec values, each 2 bytes little-endian, for 16
 * * 2 + 16 * 2 = 64 bytes, matching DATA_SIZE. FromBR reads in the same grouped order and can run
 * on a shared reader inside a larger record.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
    public class SequenctLogInfo
    {
        public const int DATA_SIZE = 64;
        public ushort[] mCount = new ushort[16];
        public ushort[] mSec = new ushort[16];

        public SequenctLogInfo()
        {
        }

        public virtual byte[] ToArray()
        {
            MemoryStream ms = new MemoryStream(SequenctLogInfo.DATA_SIZE);
            BinaryWriter bw = new BinaryWriter(ms);
            for (int i = 0; i < 16; i++)
            {
                bw.Write(mCount[i]);
            }
            for (int i = 0; i < 16; i++)
            {
                bw.Write(mSec[i]);
            }

            return ms.ToArray();
        }

        public virtual void FromArray(byte[] data)
        {
            using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
            {
                FromBR(br);
            }
        }

        public virtual void FromBR(BinaryReader br)
        {
            for (int i = 0; i < 16; i++)
            {
                this.mCount[i] = br.ReadUInt16();
            }
            for (int i = 0; i < 16; i++)
            {
                this.mSec[i] = br.ReadUInt16();
            }
        }
    }
}
