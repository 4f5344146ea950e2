/*
 * Holds the server's answer to a campaign-code redemption: a result block, one reward object, a
 * message field of mMessageLen bytes and the count of stored presents, in that order after the
 * header.
 */
using System.Text;
using System.IO;

/// <summary>
/// キャンペーンコードによる報酬を受け取る レスポンスパケット
/// PACKET_ID_RECEIVE_CAMPAIGN_REWARD_REP
/// </summary>
namespace _NetTask
{
	public class ReceiveCampaignRewardRepPacket : PacketBase
	{
		/// <summary>
		/// With mMessageLen = 2 * 256 = 512, the body is the result and reward sizes plus 512
		/// message bytes plus 4 for mPresentBoxNum.
		/// </summary>
		public new const int		DATA_SIZE		= 24										// ヘッダ
																+ PacketResult.DATA_SIZE								// データ
																+ ObjectData.DATA_SIZE									// データ
																+ mMessageLen + 4;											// データ

		public PacketResult	mServerResult							= new PacketResult();		// リザルト
		public ObjectData	mReward									= new ObjectData();			// 報酬
		public const int	mMessageLen								= 2 * 256;					// メッセージ最大長
		public string		mMessage								= string.Empty;				// メッセージ

		public	uint		mPresentBoxNum							= 0;						// 保存中のプレゼント数

		// コンストラクタ
		public ReceiveCampaignRewardRepPacket() : base(PACKET_ID.PACKET_ID_RECEIVE_CAMPAIGN_REWARD_REP, DATA_SIZE)
		{
			
		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			bw.Write(mReward.ToArray());
			bw.Write(ConvUtil.Conv.StringToByte(mMessage, mMessageLen));
			bw.Write(mPresentBoxNum);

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
			mReward.FromBR(br);
			// The message is read with the same mMessageLen passed to StringToByte when writing,
			// so both sides stay aligned on the 4-byte count that follows.
			mMessage		= ConvUtil.Conv.GetString(br, mMessageLen);
			mPresentBoxNum	= br.ReadUInt32();
		}
	}
}
