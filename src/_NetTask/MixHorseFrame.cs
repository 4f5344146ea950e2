/*
 * Describes one selection frame of a mix horse recipe and serializes it in this order: a frame
 * number byte, a required count, four 16-bit object-type slots and four nested horse entries.
 * MixHorseReceipe embeds two of these and calls their ToArray and FromBR, so this layout is part
 * of the recipe's stream.
 */
using System.IO;
using _NetTask;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// ミックス馬レシート構成枠データ
	/// </summary>
	public class MixHorseFrame
	{
		public const int	DATA_SIZE		= 993;	// データサイズ

		public	byte		mFrameNo;			// 枠No（0始まりの数値を入れてください）
		public	uint		mNeedNum;			// 選択必要数
		/// <summary>
		/// The ushort slots are values and need no construction. The mHorseType elements, however,
		/// are filled in place by FromBR, so the constructor must create all four before any read.
		/// </summary>
		public	ushort[]	mObjectType	= new ushort[4];			// 対象品目枠（MIXHORSE_FRAME_OBJECT_TYPE_MINで初期化）
		public	HorseData[]	mHorseType	= new HorseData[4];			// 対象馬枠



		public MixHorseFrame()
		{
			for(int i = 0; i < 4; ++i)
			{
				mHorseType[i] = new HorseData();
			}
		}

		public virtual byte[]	ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE))	// メモリストリームに書き込む（DataSizeはおおよそで大丈夫とのこと）
			{
				using(BinaryWriter bw = new BinaryWriter(ms))	// メモリストリームを利用しバイナリを読むのを簡潔に行える
				{
					bw			.Write(	mFrameNo												);
					bw			.Write(	mNeedNum												);
					for(int		i = 0; i < 4; ++i)
					{
						bw		.Write(	mObjectType[i]											);
					}
					for(int		i = 0; i < 4; ++i)
					{
						bw		.Write(	mHorseType[i]			.ToArray()						);
					}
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
			mFrameNo		= br.ReadByte();	// 枠No（0始まりの数値を入れてください）
			mNeedNum		= br.ReadUInt32();	// 選択必要数
			for(int i = 0; i < 4; ++i)
			{
				mObjectType[i]		= br.ReadUInt16();	// 対象品目枠（MIXHORSE_FRAME_OBJECT_TYPE_MINで初期化）
			}
			for(int i = 0; i < 4; ++i)
			{
				mHorseType[i]		.FromBR(br);	// 対象馬枠
			}
		}
	}
}
