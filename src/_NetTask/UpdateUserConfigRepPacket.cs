/*
 * Holds the server's answer to a user settings update: a result block followed by the Twitter ID
 * and mail address as fixed-size string fields.
 */
using System.Text;
using System.IO;

/// <summary>
/// ユーザー設定更新 レスポンスパケット
/// PACKET_ID_UPDATE_USER_CONFIG_REP
/// </summary>
namespace _NetTask
{
	public class UpdateUserConfigRepPacket : PacketBase
	{
		/// <summary>
		/// 24 header bytes, the result block, 32 bytes for the Twitter ID and 60 for the mail
		/// address.
		/// </summary>
		public new const int		DATA_SIZE		= 24							// ヘッダ
																+ PacketResult.DATA_SIZE + mTwitterIDLen + mMailLen;	// データ

		public PacketResult	mServerResult													= new PacketResult();	// リザルト
		public	const int	mTwitterIDLen												= 32;					// TwitterID最大長
		public	string		mTwitterID													= string.Empty;			// TwitterID
		public	const int	mMailLen													= 60;					// メールアドレス最大長
		public	string		mMail														= string.Empty;			// メールアドレス

		// コンストラクタ
		public UpdateUserConfigRepPacket() : base(PACKET_ID.PACKET_ID_UPDATE_USER_CONFIG_REP, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(ConvUtil.Conv.StringToByte(mTwitterID, mTwitterIDLen));
			bw.Write(ConvUtil.Conv.StringToByte(mMail, mMailLen));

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
			// Each string is read with the same length constant passed to StringToByte in ToArray,
			// so the mail field starts exactly mTwitterIDLen bytes after the result.
			mTwitterID		= ConvUtil.Conv.GetString(br, mTwitterIDLen);
			mMail			= ConvUtil.Conv.GetString(br, mMailLen);
		}
	}
}
