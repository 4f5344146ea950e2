/*
 * Writes a 12-byte record, a 32-bit category, one rarity byte, the nested ObjectData block and one
 * final byte, and reads it back in the same order.
 */
using System.IO;

namespace _NetTask
{
	public class GatchaObjMenu
	{
		public uint mCategory;
		public byte mRarity;
		public ObjectData mObjectData = new ObjectData();
		public byte mGetPer;

		public const int DATA_SIZE = 12;

		public GatchaObjMenu() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mCategory);
					bw.Write(this.mRarity);
					bw.Write(this.mObjectData.ToArray());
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
			mRarity = br.ReadByte();
			// The nested block reads from the same reader, advancing it past its own bytes before
			// mGetPer is read.
			mObjectData.FromBR(br);
			mGetPer = br.ReadByte();
		}
	}
}
