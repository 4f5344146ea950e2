/*
 * Builds the client's claim for one achievement reward: the header, then the sender's user ID and
 * the achievement ID, 4 bytes each, read back in the same order.
 */
using System.IO;

/// <summary>
/// アチーブメント（実績系）の報酬受け取り リクエストパケット
/// PACKET_ID_ACHIEVEMENT_REQ
/// </summary>
namespace _NetTask
{
	public class AchievementReqPacket : PacketBase
	{
		/// <summary>
		/// 24 header bytes plus 4 + 4 data bytes, 32 in all.
		/// </summary>
		public new const int		DATA_SIZE		= 24					// ヘッダ
																+ 4 + 4;			// データ

		public uint			mUserID						= 0;				// 送信ユーザーID
		public ACHIEVEMENT_ID	mAchievementID				= 0;				// アチーブメントID

		// コンストラクタ
		public AchievementReqPacket() : base(PACKET_ID.PACKET_ID_ACHIEVEMENT_REQ, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write((int)mAchievementID);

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

			mUserID					= br.ReadUInt32();
			// The enum travels as a 4-byte int, matching DATA_SIZE; any int that arrives is cast
			// back without checking that it names a defined member.
			mAchievementID			= (ACHIEVEMENT_ID)br.ReadInt32();
		}
	}
}
