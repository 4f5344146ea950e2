/*
 * Records the outcome of one data match and serializes it in this order: race data ID, a 16-bit
 * horse value, a fixed-width horse name, points, finishing rank, deck ID, a fixed-width deck name,
 * then a nested race program record. ToArray and FromBR walk these fields in one order. The nested
 * DMatchProgram serializes itself and comes last in both.
 */
using System.IO;
using _NetTask;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// 対戦データ結果
	/// </summary>
	public class VsDataResult
	{
		public const int	DATA_SIZE		= 331;	// データサイズ

		public	ulong			mRaceDataID;				// データマッチ時のレースデータ
		public	ushort			mHorsePower;				// データマッチ時の馬稼働値
		/// <summary>
		/// Both name widths, 32 and 30, go to Conv in ToArray and FromBR alike. If each name fills
		/// its width, the fixed fields before the nested record add up to 8 + 2 + 32 + 4 + 1 + 4 +
		/// 30 = 81 bytes.
		/// </summary>
		public	const int		mHorseNameLen	= 32;
		public	string			mHorseName		= string.Empty;				// データマッチ時の馬名
		public	uint			mAddPoint;				// 獲得データマッチポイント
		public	byte			mRank;				// データマッチの着順
		public	uint			mDMatchDeckID;				// マイデッキのデッキID
		public	const int		mDeckNameLen	= 30;
		public	string			mDeckName="";				// データマッチ時のマイデッキ名
		public	DMatchProgram	mRaceInformation = new DMatchProgram();		// 対戦レース情報



		public VsDataResult()
		{
		}

		public virtual byte[]	ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE))	// メモリストリームに書き込む（DataSizeはおおよそで大丈夫とのこと）
			{
				using(BinaryWriter bw = new BinaryWriter(ms))	// メモリストリームを利用しバイナリを読むのを簡潔に行える
				{
					bw			.Write(	mRaceDataID												);
					bw			.Write(	mHorsePower												);
					bw			.Write(	Conv.StringToByte( mHorseName, mHorseNameLen )	);
					bw			.Write(	mAddPoint												);
					bw			.Write(	mRank													);
					bw			.Write(	mDMatchDeckID											);
					bw			.Write(	Conv.StringToByte( mDeckName, mDeckNameLen )		);
					bw			.Write(	mRaceInformation		.ToArray()						);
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
			mRaceDataID		= br.ReadUInt64();	// データマッチ時のレースデータ
			mHorsePower		= br.ReadUInt16();	// データマッチ時の馬力
			mHorseName		= Conv.GetString( br, mHorseNameLen );	// データマッチ時の馬名
			mAddPoint		= br.ReadUInt32();	// 獲得データマッチポイント
			mRank			= br.ReadByte();	// データマッチの着順
			mDMatchDeckID	= br.ReadUInt32();	// マイデッキのデッキID
			mDeckName		= Conv.GetString( br, mDeckNameLen );	// データマッチ時のマイデッキ名
			mRaceInformation.FromBR(br);	// 対戦レース情報
		}
	}
}
