/*
 * Serializes a shop menu line as a 37-byte record and reads it back in the same order: a menu ID,
 * two ObjectData blocks for mPay and mBuy, a category byte, limit fields and two 64-bit values.
 */
using System.IO;

namespace _NetTask
{
	public class ShoppingMenu
	{
		public uint mShoppingMenuID;
		public ObjectData mPay = new ObjectData();
		public ObjectData mBuy = new ObjectData();
		public byte mCategory;
		public ushort mAllLimitNum;
		public byte mUserLimitNum;
		public byte mOwnerRankLimit;
		public ulong mTimeFrom;
		public ulong mTimeTwrd;

		/// <summary>
		/// 37 = 4 + 6 + 6 + 1 + 2 + 1 + 1 + 8 + 8, allowing 6 bytes per ObjectData block.
		/// </summary>
		public const int DATA_SIZE = 37;

		public ShoppingMenu() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mShoppingMenuID);
					bw.Write(this.mPay.ToArray());
					bw.Write(this.mBuy.ToArray());
					bw.Write(this.mCategory);
					bw.Write(this.mAllLimitNum);
					bw.Write(this.mUserLimitNum);
					bw.Write(this.mOwnerRankLimit);
					bw.Write(this.mTimeFrom);
					bw.Write(this.mTimeTwrd);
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
			mShoppingMenuID = br.ReadUInt32();
			// mPay is read before mBuy, matching the write order; swapping them would exchange the
			// two blocks silently.
			mPay.FromBR(br);
			mBuy.FromBR(br);
			mCategory = br.ReadByte();
			mAllLimitNum = br.ReadUInt16();
			mUserLimitNum = br.ReadByte();
			mOwnerRankLimit = br.ReadByte();
			mTimeFrom = br.ReadUInt64();
			mTimeTwrd = br.ReadUInt64();
		}
	}
}
