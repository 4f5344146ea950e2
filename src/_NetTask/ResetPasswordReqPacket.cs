/*
 * Sends a password change or reissue request: user name, old password, new password, a reissue
 * flag and a mail address, serialized in that order after the header.
 */
using System.Text;
using System.IO;

/// <summary>
/// パスワードリセット リクエストパケット
/// PACKET_ID_RESET_PASSWORD_REQ
/// </summary>
namespace _NetTask
{
	public class ResetPasswordReqPacket : PacketBase
	{
		/// <summary>
		/// Counts the two password fields with literal 12s rather than mOldPasswordLen and
		/// mNewPasswordLen; they agree now, giving 24 + 32 + 12 + 12 + 4 + 60 = 144 bytes, but must
		/// be kept equal if either constant changes.
		/// </summary>
		public new const int		DATA_SIZE		= 24					// ヘッダ
																+ mUserNameLen + 12 + 12 + 4 + mSendMailAddrLen;	// データ

		public	const int	mUserNameLen				= 32;						// ユーザーネーム最大長
		public	string		mUserName					= string.Empty;				// ユーザーネーム
		public	const int	mOldPasswordLen				= 12;						// 旧パスワード最大長
		public	string		mOldPassword				= string.Empty;				// 旧パスワード
		public	const int	mNewPasswordLen				= 12;						// 新パスワード最大長
		public	string		mNewPassword				= string.Empty;				// 新パスワード
		/// <summary>
		/// A 4-byte unsigned flag written between the new password and the mail address.
		/// </summary>
		public	uint		mRenewPass					= 0;						// パスワード再発行フラグ
		public	const int	mSendMailAddrLen			= 60;						// 再発行したパスワードの送付先アドレス最大長
		public	string		mSendMailAddr				=  string.Empty;			// 再発行したパスワードの送付先アドレス

		// コンストラクタ
		public ResetPasswordReqPacket() : base(PACKET_ID.PACKET_ID_RESET_PASSWORD_REQ, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(ConvUtil.Conv.StringToByte(mUserName, mUserNameLen));
			bw.Write(ConvUtil.Conv.StringToByte(mOldPassword, mOldPasswordLen));
			bw.Write(ConvUtil.Conv.StringToByte(mNewPassword, mNewPasswordLen));
			bw.Write(mRenewPass);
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

			// Reads the five fields in the same order and with the same lengths ToArray uses; a
			// wrong length on any string shifts every field after it.
			mUserName			= ConvUtil.Conv.GetString(br, mUserNameLen);
			mOldPassword		= ConvUtil.Conv.GetString(br, mOldPasswordLen);
			mNewPassword		= ConvUtil.Conv.GetString(br, mNewPasswordLen);
			mRenewPass			= br.ReadUInt32();
			mSendMailAddr		= ConvUtil.Conv.GetString(br, mSendMailAddrLen);
		}
	}
}
