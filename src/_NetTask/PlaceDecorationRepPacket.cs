/*
 * Holds the server's answer after a decoration item is placed: a result block, the updated
 * facility data and the GamePoint data, serialized in that order after the header.
 */
using System.IO;

/// <summary>
/// 洋館配置アイテムの設置 レスポンスパケット
/// PACKET_ID_PLACE_DECORATION_REP
/// </summary>
namespace _NetTask
{
	public class PlaceDecorationRepPacket : PacketBase
	{
		/// <summary>
		/// 24 header bytes plus the sizes of the three nested blocks; each nested type's DATA_SIZE
		/// must match what its ToArray writes, or the later blocks shift.
		/// </summary>
		public new const int		DATA_SIZE		= 24				// ヘッダ
																+ PacketResult.DATA_SIZE	// データ
																+ FacilityData.DATA_SIZE	// データ
																+ GamePoint.DATA_SIZE;		// データ

		public PacketResult	mServerResult						= new PacketResult();		// リザルト
		public FacilityData	mFacilityData						= new FacilityData();		// 施設情報
		public GamePoint	mGamePoint							= new GamePoint();			// GamePointデータ


		// コンストラクタ
		public PlaceDecorationRepPacket() : base(PACKET_ID.PACKET_ID_PLACE_DECORATION_REP, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(mFacilityData.ToArray());
			bw.Write(mGamePoint.ToArray());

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

			// Must keep the same order as ToArray: result, facility, points.
			mServerResult.FromBR(br);
			mFacilityData.FromBR(br);
			mGamePoint.FromBR(br);
		}
	}
}
