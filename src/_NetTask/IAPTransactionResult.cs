/*
 * Holds the outcome of an in-app purchase and moves it through a binary layout: a 4-byte result
 * code, a fixed-width transaction ID, four object entries, four item horse entries, then three
 * 32-bit values for the menu ID and the stock counts. Each nested entry serializes itself through
 * its own ToArray and FromBR, so this class only fixes their order.
 */
using System.IO;
using _NetTask;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// アプリ内課金の購入結果
	/// </summary>
	public class IAPTransactionResult
	{
		public const int	DATA_SIZE			= 120;	// データサイズ

		public	IAPTRANSACTION_RESULT	mResult;					// 購入結果
		public	const int				mTransactionIDLen	= 32;
		public	string					mTransactionID		= string.Empty;		// 取引ID
		/// <summary>
		/// FromBR fills these elements in place rather than replacing them, so both arrays must
		/// keep four non-null entries, which the constructor creates. A shorter array makes the
		/// fixed loops throw IndexOutOfRangeException.
		/// </summary>
		public	ObjectData[]			mObjectData = new ObjectData[4];			// 受取品目データ
		public	ItemHorseData[]			mItemHorse = new ItemHorseData[4];				// アイテム馬情報
		public	uint					mShoppingMenuID;				// ショッピングメニューID
		public	uint					mUserStock;				// ユーザーストック数
		public	uint					mTotalStock;				// 全体ストック数



		public IAPTransactionResult()
		{
			for(int i = 0; i < 4; ++i)
			{
				mObjectData[i] = new ObjectData();
			}
			for(int i = 0; i < 4; ++i)
			{
				mItemHorse[i] = new ItemHorseData();
			}
		}

		public virtual byte[]	ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE))	// メモリストリームに書き込む（DataSizeはおおよそで大丈夫とのこと）
			{
				using(BinaryWriter bw = new BinaryWriter(ms))	// メモリストリームを利用しバイナリを読むのを簡潔に行える
				{
					bw			.Write(	(int)mResult											);
					bw			.Write(	Conv.StringToByte( mTransactionID, mTransactionIDLen )	);
					for(int i = 0; i < 4; ++i)
					{
						bw		.Write(	mObjectData[i]			.ToArray()						);
					}
					for(int i = 0; i < 4; ++i)
					{
						bw		.Write(	mItemHorse[i]			.ToArray()						);
					}
					bw			.Write(	mShoppingMenuID											);
					bw			.Write(	mUserStock												);
					bw			.Write(	mTotalStock												);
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
			// The 4-byte int is cast without validation, so a code the enum does not define is
			// kept as its raw numeric value.
			mResult			= (IAPTRANSACTION_RESULT)br.ReadInt32();	// 購入結果
			mTransactionID	= Conv.GetString( br, mTransactionIDLen );	// 取引ID
			for(int i = 0; i < 4; ++i)
			{
				mObjectData[i]	.FromBR(br);	// 受取品目データ
			}
			for(int i = 0; i < 4; ++i)
			{
				mItemHorse[i]	.FromBR(br);	// アイテム馬情報
			}
			mShoppingMenuID		= br.ReadUInt32();	// ショッピングメニューID
			mUserStock			= br.ReadUInt32();	// ユーザーストック数
			mTotalStock			= br.ReadUInt32();	// 全体ストック数
		}
	}
}
