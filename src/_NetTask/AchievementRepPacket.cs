/*
 * Carries the server's answer to an achievement reward claim: a result block, four reward objects,
 * four horse items and 34 flag integers, in that fixed order after the PacketBase header. ToArray
 * writes the blocks in order and FromBR reads them back in the same order, so both methods and
 * DATA_SIZE must change together.
 */
using System.IO;

/// <summary>
/// アチーブメント（実績系）の報酬受け取り レスポンスパケット
/// PACKET_ID_ACHIEVEMENT_REP
/// </summary>
namespace _NetTask
{
	public class AchievementRepPacket : PacketBase
	{
		/// <summary>
		/// Total byte length: the 24-byte header, one result block, four ObjectData and four
		/// ItemHorseData blocks, and 34 four-byte ints (136 bytes) for the flags.
		/// </summary>
		public new const int		DATA_SIZE		= 24									// ヘッダ
																+ PacketResult.DATA_SIZE			// データ
																+ ObjectData.DATA_SIZE * 4			// データ
																+ ItemHorseData.DATA_SIZE * 4		// データ
																+ 4 * 34;							// データ

		public PacketResult	mServerResult					= new PacketResult();			// リザルト
		public ObjectData[]	mReward							= new ObjectData[4];			// アイテム報酬のリスト
		public ItemHorseData[] mItemHorse					= new ItemHorseData[4];			// 獲得したアイテム(馬)
		public int[]		mAchievementFlag				= new int[34];					// アチーブメントフラグ配列

		// コンストラクタ
		public AchievementRepPacket() : base(PACKET_ID.PACKET_ID_ACHIEVEMENT_REP, DATA_SIZE)
		{
			// Fills every slot so ToArray and FromBR can call each element without a null check;
			// FromBR then overwrites these same objects in place.
			for(int i = 0;i < 4;i++)
			{
				mReward[i] = new ObjectData();
			}
			for(int i = 0;i < 4;i++)
			{
				mItemHorse[i] = new ItemHorseData();
			}
		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			for(int i = 0;i < 4;i++)
			{
				bw.Write(mReward[i].ToArray());
			}
			for(int i = 0;i < 4;i++)
			{
				bw.Write(mItemHorse[i].ToArray());
			}
			for(int i = 0;i < 34;i++)
			{
				bw.Write(mAchievementFlag[i]);
			}

			return ms.ToArray();
		}

		// データからパケットに読み込む
		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			for(int i = 0;i < 4;i++)
			{
				mReward[i].FromBR(br);
			}
			for(int i = 0;i < 4;i++)
			{
				mItemHorse[i].FromBR(br);
			}
			for(int i = 0;i < 34;i++)
			{
				mAchievementFlag[i] = br.ReadInt32();
			}
		}
	}
}
