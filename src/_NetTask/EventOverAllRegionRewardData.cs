/*
 * Converts one region ranking reward entry to and from a fixed byte layout: region ID (4 bytes), a
 * fixed-width name, lower and upper rank bounds (8 bytes each), then a one-byte flag. ToArray and
 * FromBR must list the fields in the same order. FromArray only wraps a buffer for FromBR.
 */
using System.IO;
using _NetTask;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// イベント指定期間リージョンランキング報酬データ
	/// </summary>
	public class EventOverAllRegionRewardData
	{
		public const int	DATA_SIZE			= 31;	// データサイズ

		public	uint		mRegionId;					// リージョンID
		/// <summary>
		/// The same width goes to Conv.StringToByte when writing and Conv.GetString when reading,
		/// so changing it shifts every later field on the wire. If the name fills these 10 bytes,
		/// the layout totals 4 + 10 + 8 + 8 + 1 = 31, matching DATA_SIZE.
		/// </summary>
		public const int	mRegionNameLen		= 10;			// 10
		public	string		mRegionName			= string.Empty;	// リージョン名
		public	ulong		mRankL;						// ランキング下限値
		public	ulong		mRankU;						// ランキング上限値
		public	byte		mPresentFlag;				// 買い物したかのフラグ 0:していない 1:した（重複チェック用）



		public EventOverAllRegionRewardData()
		{
		}

		public virtual byte[]	ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE))	// メモリストリームに書き込む（DataSizeはおおよそで大丈夫とのこと）
			{
				using(BinaryWriter bw = new BinaryWriter(ms))	// メモリストリームを利用しバイナリを読むのを簡潔に行える
				{
					bw			.Write(	mRegionId												);
					bw			.Write(	Conv.StringToByte( mRegionName, mRegionNameLen )	);
					bw			.Write(	mRankL													);
					bw			.Write(	mRankU													);
					bw			.Write(	mPresentFlag											);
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
			mRegionId		= br.ReadUInt32();	// リージョンID
			mRegionName		= Conv.GetString( br, mRegionNameLen );	// リージョン名
			mRankL			= br.ReadUInt64();	// ランキング下限値
			mRankU			= br.ReadUInt64();	// ランキング上限値
			mPresentFlag	= br.ReadByte();	// 買い物したかのフラグ 0:していない 1:した（重複チェック用）
		}
	}
}
