/*
 * Sends an in-app purchase receipt for verification: the user ID and the receipt string in a fixed
 * field of mReceiptLen bytes.
 */
using System.Text;
using System.IO;

/// <summary>
/// IAPレシート検証 リクエストパケット
/// PACKET_ID_VERIFY_IAP_RECIEPT_REQ
/// </summary>
namespace _NetTask
{
	public class VerifyIapRecieptReqPacket : PacketBase
	{
		/// <summary>
		/// 1024 × 12 = 12288 bytes, declared before DATA_SIZE, which uses it; the packet totals 24
		/// + 4 + 12288 = 12316 bytes.
		/// </summary>
		public const int	mReceiptLen						= 1024 * 12;										// レシートの最大長
		public new const int		DATA_SIZE		= 24												// ヘッダ
																+ 4 + mReceiptLen;									// データ

		public	uint		mUserID													= 0;								// ユーザーID
		public	string		mReceipt												= string.Empty;						// レシート


		// コンストラクタ
		public VerifyIapRecieptReqPacket() : base(PACKET_ID.PACKET_ID_VERIFY_IAP_RECIEPT_REQ, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			// Initial capacity is the full 12316-byte packet size, the largest in this group
			// because of the receipt field.
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(ConvUtil.Conv.StringToByte(mReceipt, mReceiptLen));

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

			mUserID				= br.ReadUInt32();
			mReceipt			= ConvUtil.Conv.GetString(br, mReceiptLen);
		}
	}
}
