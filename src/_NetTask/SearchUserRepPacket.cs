/*
 * Holds the result of a user search: a result block followed by FriendData records, always exactly
 * 100 of them, serialized and parsed as a fixed array.
 */
using System.IO;

/// <summary>
/// 他人情報検索 レスポンスパケット
/// PACKET_ID_SEARCH_USER_REP
/// </summary>
namespace _NetTask
{
	public class SearchUserRepPacket : PacketBase
	{
		/// <summary>
		/// Fixed size: 24 + PacketResult.DATA_SIZE + 100 × FriendData.DATA_SIZE, since ToArray
		/// writes all 100 slots.
		/// </summary>
		public new const int		DATA_SIZE		= 24										// ヘッダ
																+ PacketResult.DATA_SIZE								// データ
																+ FriendData.DATA_SIZE * 100;							// データ

		public PacketResult				mServerResult									= new PacketResult();			// リザルト
		public FriendData[]				mFriendData										= new FriendData[100];			// フレンドリスト（100人）

		// コンストラクタ
		public SearchUserRepPacket() : base(PACKET_ID.PACKET_ID_SEARCH_USER_REP, DATA_SIZE)
		{
			// Creates all 100 entries up front; FromBR fills these objects in place rather than
			// allocating new ones.
			for(int i = 0;i < 100;i++)
			{
				mFriendData[i] = new FriendData();
			}
		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			for(int i = 0;i < 100;i++)
			{
				bw.Write(mFriendData[i].ToArray());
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
			for(int i = 0;i < 100;i++)
			{
				mFriendData[i].FromBR(br);
			}
		}
	}
}
