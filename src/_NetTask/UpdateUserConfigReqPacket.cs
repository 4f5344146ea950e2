/*
 * Sends updated user settings: the user ID, then the Twitter ID, mail address and comment as
 * fixed-size string fields, read back in the same order.
 */
using System.Text;
using System.IO;

/// <summary>
/// ユーザー設定更新 リクエストパケット
/// PACKET_ID_UPDATE_USER_CONFIG_REQ
/// </summary>
namespace _NetTask
{
	public class UpdateUserConfigReqPacket : PacketBase
	{
		/// <summary>
		/// 24 + 4 + 32 + 60 + 300 = 420 bytes.
		/// </summary>
		public new const int		DATA_SIZE		= 24							// ヘッダ
																+ 4 + mTwitterIDLen + mMailLen + mUserCommentLen;	// データ

		/// <summary>
		/// Sender's user ID, the first 4 bytes of the body.
		/// </summary>
		public	uint		mUserID														= 0;
		public	const int	mTwitterIDLen												= 32;								// TwitterID最大長
		public	string		mTwitterID													= string.Empty;						// TwitterID
		public	const int	mMailLen													= 60;								// メールアドレス最大長
		public	string		mMail														= string.Empty;						// メールアドレス
		/// <summary>
		/// The largest field at 300 bytes; changing it changes DATA_SIZE and must be matched by the
		/// receiving side's layout.
		/// </summary>
		public	const int	mUserCommentLen												= 300;								// コメント最大長
		public	string		mUserComment												= string.Empty;						// コメント

		// コンストラクタ
		public UpdateUserConfigReqPacket() : base(PACKET_ID.PACKET_ID_UPDATE_USER_CONFIG_REQ, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(ConvUtil.Conv.StringToByte(mTwitterID, mTwitterIDLen));
			bw.Write(ConvUtil.Conv.StringToByte(mMail, mMailLen));
			bw.Write(ConvUtil.Conv.StringToByte(mUserComment, mUserCommentLen));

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

			mUserID			= br.ReadUInt32();
			// Reads strings in writing order with the same lengths; a mismatch on the Twitter ID
			// length would misplace both later strings.
			mTwitterID		= ConvUtil.Conv.GetString(br, mTwitterIDLen);
			mMail			= ConvUtil.Conv.GetString(br, mMailLen);
			mUserComment	= ConvUtil.Conv.GetString(br, mUserCommentLen);
		}
	}
}
