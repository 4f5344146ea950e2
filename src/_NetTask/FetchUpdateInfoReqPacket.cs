/*
 * Sends the client's time to the server in an update-info request: the 24-byte header followed by
 * one 8-byte unsigned value, 32 bytes in all.
 */
using System.IO;

/// <summary>
/// 更新情報取得 リクエストパケット
/// PACKET_ID_FETCH_UPDATE_INFO_REQ
/// </summary>
namespace _NetTask
{
	public class FetchUpdateInfoReqPacket : PacketBase
	{
		public new const int		DATA_SIZE		= 24					// ヘッダ
																+ 8;				// データ

		public ulong		mClientTime				= 0;			// クライアント時間

		// コンストラクタ
		public FetchUpdateInfoReqPacket() : base(PACKET_ID.PACKET_ID_FETCH_UPDATE_INFO_REQ, DATA_SIZE)
		{
			
		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mClientTime);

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

			// Reads the 8 bytes ToArray writes after the header; a shorter buffer makes
			// BinaryReader throw EndOfStreamException.
			mClientTime		= br.ReadUInt64();
		}
	}
}
