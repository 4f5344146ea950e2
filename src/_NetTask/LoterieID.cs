/*
 * Wraps a single unsigned 16-bit ID in a 2-byte little-endian record. ToArray writes it, and
 * FromBR reads it back, whether called directly or through FromArray.
 */
using System.IO;
using _NetTask;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// LoterieID
	/// </summary>
	public class LoterieID
	{
		public const int	DATA_SIZE			= 2;	// データサイズ

		public	ushort		mLoterieID;					// ロト1等ID



		public LoterieID()
		{
		}

		public virtual byte[]	ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE))	// メモリストリームに書き込む（DataSizeはおおよそで大丈夫とのこと）
			{
				using(BinaryWriter bw = new BinaryWriter(ms))	// メモリストリームを利用しバイナリを読むのを簡潔に行える
				{
					bw			.Write(	mLoterieID												);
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
			// If fewer than two bytes are left, ReadUInt16 throws EndOfStreamException before the
			// field is assigned.
			mLoterieID		= br.ReadUInt16();	// ロト1等ID
		}
	}
}
