/*
 * Wraps a single unsigned 64-bit reward threshold as an 8-byte little-endian record. ToArray
 * writes it, and FromBR reads it back, whether called directly or through FromArray.
 */
using System.IO;
using _NetTask;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// イベント指定期間OverAll報酬データ
	/// </summary>
	public class EventOverAllRewardData
	{
		public const int	DATA_SIZE	= 8;	// データサイズ

		public ulong	mOverAllRewardPoint;				// 報酬閾値数（単位：兆）



		public EventOverAllRewardData()
		{
		}

		public virtual byte[]	ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE))	// メモリストリームに書き込む（DataSizeはおおよそで大丈夫とのこと）
			{
				using(BinaryWriter bw = new BinaryWriter(ms))	// メモリストリームを利用しバイナリを読むのを簡潔に行える
				{
					bw			.Write(	mOverAllRewardPoint						);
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

		/// <summary>
		/// Needs 8 unread bytes in the reader. Otherwise ReadUInt64 throws EndOfStreamException
		/// before the assignment, and the field keeps its old value.
		/// </summary>
		public virtual void			FromBR(BinaryReader br)
		{
			mOverAllRewardPoint		= br.ReadUInt64();	// 報酬閾値数（単位：兆）
		}
	}
}
