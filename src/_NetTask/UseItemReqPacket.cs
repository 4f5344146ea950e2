/*
 * Sends a request to use one inventory item: the user ID and a 2-byte item number after the
 * header.
 */
using System.IO;

/// <summary>
/// アイテム（インベントリ内）使用 リクエストパケット
/// PACKET_ID_USE_ITEM_REQ
/// </summary>
namespace _NetTask
{
	public class UseItemReqPacket : PacketBase
	{
		/// <summary>
		/// 24 + 4 + 2 = 30 bytes.
		/// </summary>
		public new const int		DATA_SIZE		= 24			// ヘッダ
																+ 4 + 2;	// データ

		public	uint	mUserID									= 0;		// ユーザーID
		public	ushort	mItem									= 0;		// 使用アイテム

		// コンストラクタ
		public UseItemReqPacket() : base(PACKET_ID.PACKET_ID_USE_ITEM_REQ, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(mItem);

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
			// ReadUInt16 matches the ushort written by ToArray, so item numbers range from 0 to
			// 65535.
			mItem				= br.ReadUInt16();
		}
	}
}
