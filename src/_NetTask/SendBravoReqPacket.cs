/*
 * Sends a bravo from one user to another with a fixed-length comment, and parses the reply of a
 * result and game points. DATA_SIZE 160 equals the 32 of the two-uint requests plus the 128
 * comment bytes.
 */
using System.IO;

using ConvUtil;

namespace _NetTask
{
	public class SendBravoReqPacket : PacketBase
	{
		public const int	DATA_SIZE	= 160;

		public uint			mUserSend;						// ブラボー送信するユーザーId
		public uint			mUserRecv;						// ブラボー受信するユーザーId
		public const int	mCommentLen	= 128;
		public string		mComment	= string.Empty;			// ブラボーコメント

		public SendBravoReqPacket() : base(PACKET_ID.PACKET_ID_SEND_BRAVO_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mUserSend);
				bw.Write(mUserRecv);

				// mCommentLen fixes the comment's slot on the wire. FromBR passes the same
				// constant to Conv.GetString, so both sides stay aligned.
				bw.Write(Conv.StringToByte(mComment, mCommentLen));

				return ms.ToArray();
			}
		}

		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserSend = br.ReadUInt32();
			mUserRecv = br.ReadUInt32();

			mComment = Conv.GetString(br, mCommentLen);
		}
	}

	public class SendBravoRepPacket : PacketBase
	{
		/// <summary>
		/// 76 is 44 more than the 32 of the result-only replies. It is the same total as
		/// UpdateGamePointRepPacket, which has identical fields.
		/// </summary>
		public const int	DATA_SIZE	= 76;

		public PacketResult	mServerResult	= new PacketResult();		// サーバーリザルト
		public GamePoint	mGamePoint		= new GamePoint();			// ゲームポイント

		public SendBravoRepPacket() : base(PACKET_ID.PACKET_ID_SEND_BRAVO_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mServerResult.ToArray());
				bw.Write(mGamePoint.ToArray());

				return ms.ToArray();
			}
		}

		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			// GamePoint is read after the result, matching the write order.
			mGamePoint.FromBR(br);
		}
	}
}
