/*
 * Holds the server's answer to a password reset: a result block, then the new password and the
 * address the reissued password was sent to, in fixed-size string fields.
 */
using System.Text;
using System.IO;

/// <summary>
/// パスワードリセット レスポンスパケット
/// PACKET_ID_RESET_PASSWORD_REP
/// </summary>
namespace _NetTask
{
	public class ResetPasswordRepPacket : PacketBase
	{
		/// <summary>
		/// 24 header bytes, the result block, 12 bytes for the new password and 60 for the address.
		/// </summary>
		public new const int		DATA_SIZE		= 24							// ヘッダ
																+ PacketResult.DATA_SIZE + mNewPasswordLen + mSendMailAddrLen;	// データ

		public PacketResult	mServerResult					= new PacketResult();			// リザルト
		public const int	mNewPasswordLen					= 12;							// 新パスワード最大長
		public string		mNewPassword					= string.Empty;					// 新パスワード
		public const int	mSendMailAddrLen				= 60;							// 再発行したパスワードの送付先アドレス最大長
		public string		mSendMailAddr					= string.Empty;					// 再発行したパスワードの送付先アドレス

		// コンストラクタ
		public ResetPasswordRepPacket() : base(PACKET_ID.PACKET_ID_RESET_PASSWORD_REP, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(ConvUtil.Conv.StringToByte(mNewPassword, mNewPasswordLen));
			bw.Write(ConvUtil.Conv.StringToByte(mSendMailAddr, mSendMailAddrLen));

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
			// The new password is read with a 12-byte count and the address with 60, matching
			// ToArray; changing either constant alters DATA_SIZE and the wire layout for both
			// sides.
			mNewPassword		= ConvUtil.Conv.GetString(br, mNewPasswordLen);
			mSendMailAddr		= ConvUtil.Conv.GetString(br, mSendMailAddrLen);
		}
	}
}
