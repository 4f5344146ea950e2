/*
 * Asks the server for the in-app purchase identifier; the packet is only the 24-byte PacketBase
 * header, with no body.
 */
using System.IO;

/// <summary>
/// IAP識別子取得 リクエストパケット
/// PACKET_ID_FETCH_IAP_ID_REQ
/// </summary>
namespace _NetTask
{
	public class FetchIapIDReqPacket : PacketBase
	{
		public new const int		DATA_SIZE		= 24;			// ヘッダ

		// コンストラクタ
		public FetchIapIDReqPacket() : base(PACKET_ID.PACKET_ID_FETCH_IAP_ID_REQ, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			// The literal 24 equals DATA_SIZE here and is only the stream's starting capacity; a
			// MemoryStream grows if more is written.
			MemoryStream		ms			= new MemoryStream(24);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());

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
		}
	}
}
