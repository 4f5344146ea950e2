/*
 * Sends a campaign code redemption: the user ID, a password field and a campaign code field, each
 * string taking a fixed 64-byte slot in DATA_SIZE.
 */
using System.Text;
using System.IO;

/// <summary>
/// キャンペーンコードによる報酬を受け取る リクエストパケット
/// PACKET_ID_RECEIVE_CAMPAIGN_REWARD_REQ
/// </summary>
namespace _NetTask
{
	public class ReceiveCampaignRewardReqPacket : PacketBase
	{
		/// <summary>
		/// 24 + 4 + 64 + 64 = 156 bytes.
		/// </summary>
		public new const int		DATA_SIZE		= 24									// ヘッダ
																+ 4 + mPasswordLen + mCampaignCodeLen;		// データ

		public	uint		mUserID											= 0;					// ユーザーID
		public	const int	mPasswordLen									= 64;					// パスワード最大長
		public	string		mPassword										= string.Empty;			// パスワード
		public	const int	mCampaignCodeLen								= 64;					// キャンペーンコード最大長
		public	string		mCampaignCode									= string.Empty;			// キャンペーンコード


		// コンストラクタ
		public ReceiveCampaignRewardReqPacket() : base(PACKET_ID.PACKET_ID_RECEIVE_CAMPAIGN_REWARD_REQ, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			// Strings are converted with their length constants so that FromBR, which reads the
			// same counts, finds the campaign code right after the password.
			bw.Write(ConvUtil.Conv.StringToByte(mPassword, mPasswordLen));
			bw.Write(ConvUtil.Conv.StringToByte(mCampaignCode, mCampaignCodeLen));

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

			// Reading order mirrors ToArray: user ID, password, campaign code.
			mUserID				= br.ReadUInt32();
			mPassword			= ConvUtil.Conv.GetString(br, mPasswordLen);
			mCampaignCode		= ConvUtil.Conv.GetString(br, mCampaignCodeLen);
		}
	}
}
