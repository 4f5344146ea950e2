/*
 * Writes a 9-byte record of two 32-bit values followed by one byte, and reads it back in the same
 * order from an array or a shared reader.
 */
using System.IO;

namespace _NetTask
{
	public class GatchaHorseMenu
	{
		public uint mCategory;
		public uint mItemHorseID;
		public byte mGetPer;

		public const int DATA_SIZE = 9;

		public GatchaHorseMenu() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mCategory);
					bw.Write(this.mItemHorseID);
					bw.Write(this.mGetPer);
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
			mCategory = br.ReadUInt32();
			mItemHorseID = br.ReadUInt32();
			// A single byte, so the value read is limited to 0 to 255 and no padding follows it.
			mGetPer = br.ReadByte();
		}
	}
}
