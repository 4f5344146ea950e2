/*
 * Holds one mix horse recipe and serializes it as a header followed by nested records. The header
 * holds the IDs, group, frame count, three rate values and two 64-bit dates. The nested records
 * are the success and failure objects, two frames, three horses and a success reward object. Each
 * nested FromBR leaves the reader where the next record begins, so the order in FromBR must match
 * ToArray exactly, or every later field is misread.
 */
using System.IO;
using _NetTask;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// ミックス馬レシートデータ
	/// </summary>
	public class MixHorseReceipe
	{
		public const int	DATA_SIZE			= 2776;	// データサイズ

		public	uint		mMixHorseID;					// ミックス馬ID
		public	uint		mGroup;							// グループ値
		public	byte		mFrameCount;					// 枠数（０始まりの最大数）
		public	uint		mRatio;							// 成功率
		public	uint		mRatioLimit;					// 成功率上限
		public	uint		mRatioAdjustment;				// 成功率調整値
		public	ulong		mDateFrom;						// 開始日時
		public	ulong		mDateTwrd;						// 終了日時
		public ObjectData		mSuccessObj = new ObjectData();				// 成功報酬品目
		public ObjectData		mFailureObj = new ObjectData();				// 失敗報酬品目
		/// <summary>
		/// Exactly two frames are always written and read, whatever mFrameCount holds. mFrameCount
		/// is only another byte in the header.
		/// </summary>
		public MixHorseFrame[]	mFrame = new MixHorseFrame[2];					// 枠データ
		public HorseData		mOriginalHorse = new HorseData();			// 対象馬
		public HorseData		mSuccessHorse = new HorseData();			// 成功報酬馬
		public HorseData		mFailureHorse = new HorseData();			// 失敗報酬馬
		public ObjectData		mSuccessRewardObj = new ObjectData();			// 対象馬成功報酬品目



		/// <summary>
		/// Only mFrame needs filling here. The single nested objects are created by their field
		/// initializers, and FromBR writes into all of them in place.
		/// </summary>
		public MixHorseReceipe()
		{
			for(int i = 0; i < 2; ++i)
			{
				mFrame[i] = new MixHorseFrame();
			}
		}

		public virtual byte[]	ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE))	// メモリストリームに書き込む（DataSizeはおおよそで大丈夫とのこと）
			{
				using(BinaryWriter bw = new BinaryWriter(ms))	// メモリストリームを利用しバイナリを読むのを簡潔に行える
				{
					bw			.Write(	mMixHorseID								);
					bw			.Write(	mGroup									);
					bw			.Write(	mFrameCount								);
					bw			.Write(	mRatio									);
					bw			.Write(	mRatioLimit								);
					bw			.Write(	mRatioAdjustment						);
					bw			.Write(	mDateFrom								);
					bw			.Write(	mDateTwrd								);
					bw			.Write(	mSuccessObj				.ToArray()		);
					bw			.Write(	mFailureObj				.ToArray()		);
					for(int		i = 0; i < 2; ++i)
					{
						bw		.Write(	mFrame[i]				.ToArray()		);
					}
					bw			.Write(	mOriginalHorse			.ToArray()		);
					bw			.Write(	mSuccessHorse			.ToArray()		);
					bw			.Write(	mFailureHorse			.ToArray()		);
					bw			.Write(	mSuccessRewardObj		.ToArray()		);
					return ms.ToArray();
				}
			}
		}
		public virtual void			FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data)))	// よくあるストリームを読む前のおまじない
			{
				FromBR(br);	// バイナリを読む
			}
		}

		public virtual void			FromBR(BinaryReader br)
		{
			mMixHorseID				= br.ReadUInt32();	// ミックス馬ID
			mGroup					= br.ReadUInt32();	// グループ値
			// This single byte sits between 4-byte fields, so mRatio starts at byte offset 9 (4 +
			// 4 + 1). BinaryWriter adds no padding.
			mFrameCount				= br.ReadByte();		// 枠数（０始まりの最大数）
			mRatio					= br.ReadUInt32();	// 成功率
			mRatioLimit				= br.ReadUInt32();	// 成功率上限
			mRatioAdjustment		= br.ReadUInt32();	// 成功率調整値
			mDateFrom				= br.ReadUInt64();	// 開始日時
			mDateTwrd				= br.ReadUInt64();	// 終了日時
			mSuccessObj				.FromBR(br);			// 成功報酬品目
			mFailureObj				.FromBR(br);			// 失敗報酬品目
			for(int i = 0; i < 2; ++i)
			{
				mFrame[i]			.FromBR(br);			// 枠データ
			}
			mOriginalHorse			.FromBR(br);			// 対象馬
			mSuccessHorse			.FromBR(br);			// 成功報酬馬
			mFailureHorse			.FromBR(br);			// 失敗報酬馬
			mSuccessRewardObj		.FromBR(br);			// 対象馬成功報酬品目
		}
	}
}
