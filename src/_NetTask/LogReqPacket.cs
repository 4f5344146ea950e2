/*
 * Sends one play log record to be saved: the header followed by the bytes PlayLog writes, read
 * back through PlayLog.FromBR.
 */
using System.IO;

/// <summary>
/// ログ保存 リクエストパケット
/// PACKET_ID_LOG_REQ
/// </summary>
namespace _NetTask
{
	public class LogReqPacket : PacketBase
	{
		/// <summary>
		/// Size depends on PlayLog.DATA_SIZE, so changing PlayLog's layout changes this packet's
		/// length without any edit here.
		/// </summary>
		public new const int		DATA_SIZE		= 24					// ヘッダ
																+ PlayLog.DATA_SIZE;// データ

		public PlayLog		mLog						= new PlayLog();			// プレイログ


		// コンストラクタ
		public LogReqPacket() : base(PACKET_ID.PACKET_ID_LOG_REQ, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mLog.ToArray());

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

			mLog.FromBR(br);
		}
	}
}
