/*
 * Sends an item sale request: the user ID, 32 object slots and 32 horse item slots, all written
 * every time after the header.
 */
using System.IO;

/// <summary>
/// アイテム（インベントリ内）売却 リクエストパケット
/// PACKET_ID_SELL_ITEM_REQ
/// </summary>
namespace _NetTask
{
	public class SellItemReqPacket : PacketBase
	{
		/// <summary>
		/// 24 + 4 + 32 × ObjectData.DATA_SIZE + 32 × ItemHorseData.DATA_SIZE; the array sizes here,
		/// in the constructor and in both loops must all stay 32.
		/// </summary>
		public new const int		DATA_SIZE		= 24										// ヘッダ
																+ 4										// データ
																+ ObjectData.DATA_SIZE * 32				// データ
																+ ItemHorseData.DATA_SIZE * 32;			// データ
		
		public uint						mUserID											= 0;					// ユーザーID
		public ObjectData[]				mSellObject										= new ObjectData[32];	// 売却アイテム
		public ItemHorseData[]			mItemHorse										= new ItemHorseData[32];	// 売却アイテム(馬)


		// コンストラクタ
		public SellItemReqPacket() : base(PACKET_ID.PACKET_ID_SELL_ITEM_REQ, DATA_SIZE)
		{
			// Pre-fills both arrays so serialization never meets a null slot and FromBR can reuse
			// the objects.
			for(int i = 0;i < 32;i++)
			{
				mSellObject[i] = new ObjectData();
			}
			for(int i = 0;i < 32;i++)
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
			bw.Write(mUserID);
			for(int i = 0;i < 32;i++)
			{
				bw.Write(mSellObject[i].ToArray());
			}
			for(int i = 0;i < 32;i++)
			{
				bw.Write(mItemHorse[i].ToArray());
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

			// Object slots are read before horse slots, mirroring ToArray.
			mUserID				= br.ReadUInt32();
			for(int i = 0;i < 32;i++)
			{
				mSellObject[i].FromBR(br);
			}
			for(int i = 0;i < 32;i++)
			{
				mItemHorse[i].FromBR(br);
			}
		}
	}
}
