/*
 * Encodes a user's per-group counters as a 19-byte record and decodes it in the same order: a
 * 32-bit user ID, a 16-bit group ID, a status byte and three 32-bit counts.
 */
using System.IO;

namespace _NetTask
{
	public class UserKakuhenInfo
	{
		public uint mUserID;
		public ushort mGroupID;
		public byte mStatus;
		public uint mContCount;
		public uint mRenchanCount;
		public uint mMaxRenchanCount;

		/// <summary>
		/// 19 = 4 + 2 + 1 + 4 × 3, packed without padding.
		/// </summary>
		public const int DATA_SIZE = 19;

		public UserKakuhenInfo() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mUserID);
					bw.Write(this.mGroupID);
					bw.Write(this.mStatus);
					bw.Write(this.mContCount);
					bw.Write(this.mRenchanCount);
					bw.Write(this.mMaxRenchanCount);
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
			mUserID = br.ReadUInt32();
			mGroupID = br.ReadUInt16();
			// mStatus is one byte, so the three counts after it start at offset 7.
			mStatus = br.ReadByte();
			mContCount = br.ReadUInt32();
			mRenchanCount = br.ReadUInt32();
			mMaxRenchanCount = br.ReadUInt32();
		}
	}
}
