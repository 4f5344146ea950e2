/*
 * Holds the server's reply carrying an in-app purchase product identifier: the header, a result
 * block, then the identifier in a field of mProductIDLen bytes, read back in the same order.
 */
using System.Text;
using System.IO;

/// <summary>
/// IAP識別子取得 レスポンスパケット
/// PACKET_ID_FETCH_IAP_ID_REP
/// </summary>
namespace _NetTask
{
	public class FetchIapIDRepPacket : PacketBase
	{
		public new const int		DATA_SIZE		= 24									// ヘッダ
																+ PacketResult.DATA_SIZE + mProductIDLen;	// データ

		public PacketResult	mServerResult					= new PacketResult();					// リザルト
		/// <summary>
		/// 256 * 3 = 768 bytes reserved for the identifier; DATA_SIZE adds this count, so the bytes
		/// written for mProductID need to take exactly this many to keep the layout.
		/// </summary>
		public const int	mProductIDLen					= 256 * 3;								// 識別子最大長
		public string		mProductID						= string.Empty;							// 識別子

		// コンストラクタ
		public FetchIapIDRepPacket() : base(PACKET_ID.PACKET_ID_FETCH_IAP_ID_REP, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(ConvUtil.Conv.StringToByte(mProductID, mProductIDLen));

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
			mProductID			= ConvUtil.Conv.GetString(br, mProductIDLen);
		}
	}
}
