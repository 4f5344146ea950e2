/*
 * Holds the server's answer to a log save request, which is only the 24-byte header followed by
 * one PacketResult block.
 */
using System.IO;

/// <summary>
/// ログ保存 レスポンスパケット
/// PACKET_ID_LOG_REP
/// </summary>
namespace _NetTask
{
	public class LogRepPacket : PacketBase
	{
		public new const int		DATA_SIZE		= 24					// ヘッダ
																+ PacketResult.DATA_SIZE;	// データ

		public PacketResult mServerResult					= new PacketResult();			// リザルト

		// コンストラクタ
		public LogRepPacket() : base(PACKET_ID.PACKET_ID_LOG_REP, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());

			return ms.ToArray();
		}

		// データからパケットに読み込む
		public override void FromArray(byte[] data)
		{
			// The reader and its stream are disposed once FromBR has read the header and result;
			// FromBR is public and can also take a reader already positioned inside a larger
			// buffer.
			using(BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
		}
	}
}
