/*
 * Converts a 23-byte packed record, a 16-bit group ID followed by three 32-bit values, one byte
 * and two more 32-bit IDs, to and from bytes in one shared field order.
 */
using System.IO;

namespace _NetTask
{
	public class GatchaKakuhenInfo
	{
		public ushort mGroupID;
		public uint mKakuhenChanceVal;
		public uint mContChanceVal;
		public uint mContCount;
		public byte mOmakeType;
		public uint mNormalGatchaID;
		public uint mKakuhenGatchaID;

		/// <summary>
		/// 23 = 2 + 4 × 3 + 1 + 4 × 2, with no padding after the 16-bit mGroupID or the byte
		/// mOmakeType.
		/// </summary>
		public const int DATA_SIZE = 23;

		public GatchaKakuhenInfo() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mGroupID);
					bw.Write(this.mKakuhenChanceVal);
					bw.Write(this.mContChanceVal);
					bw.Write(this.mContCount);
					bw.Write(this.mOmakeType);
					bw.Write(this.mNormalGatchaID);
					bw.Write(this.mKakuhenGatchaID);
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
			mGroupID = br.ReadUInt16();
			mKakuhenChanceVal = br.ReadUInt32();
			mContChanceVal = br.ReadUInt32();
			mContCount = br.ReadUInt32();
			// Read as one byte; any change to its width must be made in ToArray too, or the two
			// IDs after it shift.
			mOmakeType = br.ReadByte();
			mNormalGatchaID = br.ReadUInt32();
			mKakuhenGatchaID = br.ReadUInt32();
		}
	}
}
