/*
 * Holds the server's answer to using an inventory item: a result block, the updated GamePoint data
 * and the item received, in that order after the header.
 */
using System.IO;

/// <summary>
/// アイテム（インベントリ内）使用 レスポンスパケット
/// PACKET_ID_USE_ITEM_REP
/// </summary>
namespace _NetTask
{
	public class UseItemRepPacket : PacketBase
	{
		/// <summary>
		/// Size is the header plus the three nested blocks' DATA_SIZE values, each of which must
		/// match its own ToArray output.
		/// </summary>
		public new const int		DATA_SIZE		= 24								// ヘッダ
																+ PacketResult.DATA_SIZE		// データ
																+ GamePoint.DATA_SIZE			// データ
																+ ObjectData.DATA_SIZE;			// データ

		public PacketResult	mServerResult					= new PacketResult();			// リザルト
		public	GamePoint	mGamePoint						= new GamePoint();				// GamePoint
		public ObjectData	mReceive						= new ObjectData();				// 受け取ったアイテム

		// コンストラクタ
		public UseItemRepPacket() : base(PACKET_ID.PACKET_ID_USE_ITEM_REP, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(mGamePoint.ToArray());
			bw.Write(mReceive.ToArray());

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
			// Read last, matching its position in ToArray.
			mReceive.FromBR(br);
		}
	}
}
