/*
 * Sends a user search request: user ID, a user name in a 32-byte field and the search type, 64
 * bytes with the header.
 */
using System.Text;
using System.IO;

/// <summary>
/// 他人情報検索 リクエストパケット
/// PACKET_ID_SEARCH_USER_REQ
/// </summary>
namespace _NetTask
{
	public class SearchUserReqPacket: PacketBase
	{
		/// <summary>
		/// 24 + 4 + 32 + 4 = 64 bytes.
		/// </summary>
		public new const int		DATA_SIZE		= 24								// ヘッダ
																+ 4 + mUserNameLen + 4;			// データ

		public	uint				mUserID										= 0;						// ユーザーID
		public	const int			mUserNameLen								= 32;						// ユーザーネーム最大長
		public	string				mUserName									= string.Empty;				// ユーザーネーム
		/// <summary>
		/// Written as a 4-byte int; FromBR casts whatever int arrives back to SEARCH_USER_TYPE
		/// without checking that it names a defined member.
		/// </summary>
		public	SEARCH_USER_TYPE	mSearchUserType								= 0;						// 検索方法

		// コンストラクタ
		public SearchUserReqPacket() : base(PACKET_ID.PACKET_ID_SEARCH_USER_REQ, DATA_SIZE)
		{

		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(ConvUtil.Conv.StringToByte(mUserName, mUserNameLen));
			bw.Write((int)mSearchUserType);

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
			// Reads the same 32-byte count the writer uses, so the search type that follows stays
			// aligned.
			mUserName			= ConvUtil.Conv.GetString(br, mUserNameLen);
			mSearchUserType		= (SEARCH_USER_TYPE)br.ReadInt32();
		}
	}
}
