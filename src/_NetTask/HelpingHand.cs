/*
 * Round-trips a pair of 32-bit IDs as an 8-byte record, helper first and facility second, through
 * a byte array or a shared BinaryReader.
 */
using System.IO;

namespace _NetTask
{
	public class HelpingHand
	{
		public uint mHelperID;
		public uint mFacID;

		public const int DATA_SIZE = 8;

		public HelpingHand() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mHelperID);
					bw.Write(this.mFacID);
				}
				return ms.ToArray();
			}
		}

		// 配列からメンバに値を読み込み
		public virtual void FromArray(byte[] data)
		{
			using(MemoryStream ms = new MemoryStream(data)) {
				using(BinaryReader br = new BinaryReader(ms)) {
					FromBR(br);
				}
			}
		}

		// BinaryReaderから直接メンバに値を読み込み
		public virtual void FromBR(BinaryReader br)
		{
			// Reads consume exactly eight bytes, leaving the reader at the next record.
			mHelperID = br.ReadUInt32();
			mFacID = br.ReadUInt32();
		}
	}
}
