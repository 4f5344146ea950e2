/*
 * Serializes one card hit record as a 32-bit horse ID followed by one-byte icon and card IDs,
 * giving a 6-byte little-endian array. FromArray wraps a standalone buffer and hands it to FromBR,
 * which a containing record can also call on a shared reader.
 */
using System.IO;
using _NetTask;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// 奮起度に当たったカードデータ
	/// </summary>
	public class ArousalCardData
	{
		public const int	DATA_SIZE			= 6;	// データサイズ

		public uint			mHorseId;					// 馬ID
		public byte			mIconId;					// アイコンID
		public byte			mCardId;					// カードID



		public ArousalCardData()
		{
		}

		public virtual byte[]	ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE))	// メモリストリームに書き込む（DataSizeはおおよそで大丈夫とのこと）
			{
				using(BinaryWriter bw = new BinaryWriter(ms))	// メモリストリームを利用しバイナリを読むのを簡潔に行える
				{
					bw			.Write(	mHorseId												);
					bw			.Write(	mIconId													);
					bw			.Write(	mCardId													);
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
		/// Reads in the same order ToArray writes. If fewer than 6 bytes remain,
		/// EndOfStreamException is thrown partway through.
		/// </summary>
		public virtual void			FromBR(BinaryReader br)
		{
			mHorseId		= br.ReadUInt32();	// 馬ID
			mIconId			= br.ReadByte();	// アイコンID
			mCardId			= br.ReadByte();	// カードID
		}
	}
}
