/*
 * Holds the server's answer to an item sale: a result block, the player's GamePoint data, 32 sold
 * objects, 32 sold horse items and a mileage count, in that order after the header.
 */
using System.IO;

/// <summary>
/// アイテム（インベントリ内）売却 レスポンスパケット
/// PACKET_ID_SELL_ITEM_REP
/// </summary>
namespace _NetTask
{
	public class SellItemRepPacket : PacketBase
	{
		/// <summary>
		/// Body is one result, one GamePoint, 32 ObjectData and 32 ItemHorseData blocks plus 4
		/// bytes for mMileageNum.
		/// </summary>
		public new const int		DATA_SIZE		= 24								// ヘッダ
																+ PacketResult.DATA_SIZE		// データ
																+ GamePoint.DATA_SIZE			// データ
																+ ObjectData.DATA_SIZE * 32		// データ
																+ ItemHorseData.DATA_SIZE * 32	// データ
																+ 4;							// データ

		/// <summary>
		/// Declared first but written and read last, after both 32-element arrays.
		/// </summary>
		public uint			mMileageNum					= 0;					// プレゼントボックスに入ったマイルエア数
		public PacketResult	mServerResult				= new PacketResult();	// リザルト
		public GamePoint	mGamePoint					= new GamePoint();		// GamePoint
		public ObjectData[]	mSoldObject					= new ObjectData[32];	// 売却アイテム
		public ItemHorseData[]	mSoldHorse					= new ItemHorseData[32];	// 売却アイテム(馬)

		// コンストラクタ
		public SellItemRepPacket() : base(PACKET_ID.PACKET_ID_SELL_ITEM_REP, DATA_SIZE)
		{
			// Every slot of both arrays is filled so ToArray and FromBR can call each element's
			// methods; all 32 of each are always sent.
			for(int i = 0;i < 32;i++)
			{
				mSoldObject[i] = new ObjectData();
			}
			for(int i = 0;i < 32;i++)
			{
				mSoldHorse[i] = new ItemHorseData();
			}
		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(mGamePoint.ToArray());
			for(int i = 0;i < 32;i++)
			{
				bw.Write(mSoldObject[i].ToArray());
			}
			for(int i = 0;i < 32;i++)
			{
				bw.Write(mSoldHorse[i].ToArray());
			}
			bw.Write(mMileageNum);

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
			mGamePoint.FromBR(br);
			for(int i = 0;i < 32;i++)
			{
				mSoldObject[i].FromBR(br);
			}
			for(int i = 0;i < 32;i++)
			{
				mSoldHorse[i].FromBR(br);
			}
			mMileageNum	= br.ReadUInt32();
		}
	}
}
