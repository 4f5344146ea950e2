/*
 * Carries one login bonus period and serializes it in this order: its ID, start and end values as
 * 64-bit integers, a fixed-width title, a type byte and an interval byte. FromBR decodes the same
 * order, so any reordering must be mirrored in ToArray and FromBR together.
 */
using System.IO;
using _NetTask;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// ログインボーナス情報
	/// </summary>
	public class LoginBonusInfo
	{
		public const int	DATA_SIZE			= 288;	// データサイズ

		public	uint		mBonusID;					// 開催ボーナスID（90040000+mBonusIDでボーナスIDとなる）
		public	ulong		mDateFrom;					// 開催開始日時
		public	ulong		mDateTwrd;					// 開催終了日時
		public	const int	mTitleLen	= 256;			// ここ変えるならC++側も変えなくちゃダメだし、DATA_SIZEも変えマス
		public	string		mTitle		= string.Empty;			// タイトル（UTF-8）
		public	byte		mBonusType;					// ボーナス種別（LOGIN_BONUS_TYPE_ELE）
		public	byte		mLapDays;					// 何日置きに有効になるか



		public LoginBonusInfo()
		{
		}

		public virtual byte[]	ToArray()
		{
			// DATA_SIZE only sets the stream's initial capacity. The returned array's length is
			// what was actually written, because MemoryStream.ToArray copies only the stream's
			// content.
			using(MemoryStream ms = new MemoryStream(DATA_SIZE))	// メモリストリームに書き込む（DataSizeはおおよそで大丈夫とのこと）
			{
				using(BinaryWriter bw = new BinaryWriter(ms))	// メモリストリームを利用しバイナリを読むのを簡潔に行える
				{
					bw			.Write(	mBonusID												);
					bw			.Write(	mDateFrom												);
					bw			.Write(	mDateTwrd												);
					bw			.Write(	Conv.StringToByte( mTitle, mTitleLen )			);
					bw			.Write(	mBonusType												);
					bw			.Write(	mLapDays												);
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
			mBonusID		= br.ReadUInt32();	// 開催ボーナスID（90040000+mBonusIDでボーナスIDとなる）
			mDateFrom		= br.ReadUInt64();	// 開催開始日時
			mDateTwrd		= br.ReadUInt64();	// 開催終了日時
			mTitle			= Conv.GetString( br, mTitleLen );	// タイトル（UTF-8）
			mBonusType		= br.ReadByte();	// ボーナス種別（LOGIN_BONUS_TYPE_ELE）
			mLapDays		= br.ReadByte();	// 何日置きに有効になるか
		}
	}
}
