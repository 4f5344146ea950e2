/*
 * Asks the server to place a decoration item: user ID, item number and a two-coordinate position,
 * packed after the header.
 */
using System.IO;

/// <summary>
/// 洋館配置アイテムの設置 リクエストパケット
/// PACKET_ID_PLACE_DECORATION_REQ
/// </summary>
namespace _NetTask
{
	public class PlaceDecorationReqPacket : PacketBase
	{
		/// <summary>
		/// 24 + 4 (uint) + 2 (ushort) + 1 + 1 (two sbytes) = 32 bytes.
		/// </summary>
		public new const int		DATA_SIZE		= 24			// ヘッダ
																+ 4 + 2		// データ
																+ 1 + 1;	// データ

		public	uint	mUserID									= 0;		// ユーザーID
		public	ushort	mItem									= 0;		// 使用アイテム
		/// <summary>
		/// Signed bytes, so each coordinate ranges from -128 to 127 and takes one byte on the wire.
		/// </summary>
		public	sbyte	mPosX									= 0;		// 洋館配置座標X
		public	sbyte	mPosY									= 0;		// 洋館配置座標Y

		// コンストラクタ
		public PlaceDecorationReqPacket() : base(PACKET_ID.PACKET_ID_PLACE_DECORATION_REQ, DATA_SIZE)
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
			bw.Write(mPosX);
			bw.Write(mPosY);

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
			// Widths must match ToArray: 4, 2, 1 and 1 bytes, read in declaration order.
			mItem				= br.ReadUInt16();
			mPosX				= br.ReadSByte();
			mPosY				= br.ReadSByte();
		}
	}
}
