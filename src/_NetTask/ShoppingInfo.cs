/*
 * Packs a shop entry into a 397-byte record and reads it back field for field: a leading byte, two
 * fixed-width strings around a 64-bit value, and a closing 32-bit menu ID.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class ShoppingInfo
	{
		public byte mCategory;
		public String mComment = String.Empty;
		public const Int32 mCommentLen = 256;
		public ulong mSalesTime;
		public String mBannerURL = String.Empty;
		public const Int32 mBannerURLLen = 128;
		public uint mShoppingMenuID;

		/// <summary>
		/// 397 = 1 + 256 + 8 + 128 + 4, with the strings counted at their Len widths.
		/// </summary>
		public const int DATA_SIZE = 397;

		public ShoppingInfo() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mCategory);
					bw.Write(ConvUtil.Conv.StringToByte(this.mComment, mCommentLen));
					bw.Write(this.mSalesTime);
					bw.Write(ConvUtil.Conv.StringToByte(this.mBannerURL, mBannerURLLen));
					bw.Write(this.mShoppingMenuID);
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
			// The category is one byte here, unlike the 32-bit categories in the gatcha records,
			// so mComment begins at offset 1.
			mCategory = br.ReadByte();
			mComment = ConvUtil.Conv.GetString(br, mCommentLen);
			mSalesTime = br.ReadUInt64();
			mBannerURL = ConvUtil.Conv.GetString(br, mBannerURLLen);
			mShoppingMenuID = br.ReadUInt32();
		}
	}
}
