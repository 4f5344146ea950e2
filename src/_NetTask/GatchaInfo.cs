/*
 * Serializes a gatcha description into a fixed-width binary record and parses it back. Two
 * ObjectData blocks, mPay and mPaySale, are written through their own ToArray and read through
 * their own FromBR at fixed points in the sequence, so their byte counts shape all offsets after
 * them. ToArray and FromBR must list fields in the same order; FromArray only wraps the bytes in a
 * reader for FromBR.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class GatchaInfo
	{
		public uint mCategory;
		public String mComment = String.Empty;
		public const Int32 mCommentLen = 256;
		public ObjectData mPay = new ObjectData();
		public uint mBulkNum;
		public String mBannerURL = String.Empty;
		public const Int32 mBannerURLLen = 128;
		public GATCHA_TYPE mGatchaType;
		public ObjectData mPaySale = new ObjectData();
		public ushort mAllLimitNum;
		public byte mUserLimitNum;
		public byte mOwnerRankLimit;
		public ulong mTimeFrom;
		public ulong mTimeTwrd;
		public uint mIconType;
		public uint mUserDrawCount;
		public uint mAllDrawCount;
		public ushort mMileageNum;
		public ushort mGroupID;
		public uint mStepupID;

		/// <summary>
		/// 448 is 436 bytes for the fields written directly here, counting each string as its Len
		/// constant, plus 12 left for the two ObjectData blocks.
		/// </summary>
		public const int DATA_SIZE = 448;

		public GatchaInfo() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mCategory);
					bw.Write(ConvUtil.Conv.StringToByte(this.mComment, mCommentLen));
					bw.Write(this.mPay.ToArray());
					bw.Write(this.mBulkNum);
					bw.Write(ConvUtil.Conv.StringToByte(this.mBannerURL, mBannerURLLen));
					bw.Write((int)this.mGatchaType);
					bw.Write(this.mPaySale.ToArray());
					bw.Write(this.mAllLimitNum);
					bw.Write(this.mUserLimitNum);
					bw.Write(this.mOwnerRankLimit);
					bw.Write(this.mTimeFrom);
					bw.Write(this.mTimeTwrd);
					bw.Write(this.mIconType);
					bw.Write(this.mUserDrawCount);
					bw.Write(this.mAllDrawCount);
					bw.Write(this.mMileageNum);
					bw.Write(this.mGroupID);
					bw.Write(this.mStepupID);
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
			mComment = ConvUtil.Conv.GetString(br, mCommentLen);
			mPay.FromBR(br);
			mBulkNum = br.ReadUInt32();
			mBannerURL = ConvUtil.Conv.GetString(br, mBannerURLLen);
			mGatchaType = (GATCHA_TYPE)br.ReadInt32();
			mPaySale.FromBR(br);
			// Width matters here: mAllLimitNum is 16-bit while the next two limits are single
			// bytes, so reading them with other sizes would misalign mTimeFrom and everything
			// after it.
			mAllLimitNum = br.ReadUInt16();
			mUserLimitNum = br.ReadByte();
			mOwnerRankLimit = br.ReadByte();
			mTimeFrom = br.ReadUInt64();
			mTimeTwrd = br.ReadUInt64();
			mIconType = br.ReadUInt32();
			mUserDrawCount = br.ReadUInt32();
			mAllDrawCount = br.ReadUInt32();
			mMileageNum = br.ReadUInt16();
			mGroupID = br.ReadUInt16();
			mStepupID = br.ReadUInt32();
		}
	}
}
