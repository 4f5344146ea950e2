/*
 * Carries the server's answer to an update-info request: a result block followed by the server's
 * current time as an 8-byte unsigned value.
 */
using System.IO;

/// <summary>
/// 更新情報取得 レスポンスパケット
/// PACKET_ID_FETCH_UPDATE_INFO_REP
/// </summary>
namespace _NetTask
{
	public class FetchUpdateInfoRepPacket : PacketBase
	{
		public new const int		DATA_SIZE		= 24					// ヘッダ
																+ PacketResult.DATA_SIZE	// データ
																+ 8;						// データ

		/// <summary>
		/// Declared before mServerResult, but on the wire the result comes first and this time
		/// second; ToArray and FromBR set the order, not the field order.
		/// </summary>
		public ulong		mServerTime					= 0;			// サーバー現在時刻
		public PacketResult mServerResult				= new PacketResult();			// リザルト

		// コンストラクタ
		public FetchUpdateInfoRepPacket() : base(PACKET_ID.PACKET_ID_FETCH_UPDATE_INFO_REP, DATA_SIZE)
		{
			
		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(mServerTime);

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
			// Reads the 8 little-endian bytes counted last in DATA_SIZE.
			mServerTime		= br.ReadUInt64();
		}
	}
}
