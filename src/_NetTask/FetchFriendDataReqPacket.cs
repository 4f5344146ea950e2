/*
 * Converts the friend-data fetch request and its reply to and from bytes with BinaryWriter and
 * BinaryReader. Each ToArray writes the PacketBase part first and then its own fields. Each FromBR
 * calls base.FromBR and then reads the fields back in that same order, so the two lists must be
 * changed together. FromArray only wraps the byte array in a reader and hands it to FromBR.
 */
using System.IO;

namespace _NetTask
{
	public class FetchFriendDataReqPacket : PacketBase
	{
		public const int	DATA_SIZE	= 28;

		public uint			mUserID;				// ユーザーID

		public FetchFriendDataReqPacket() : base(PACKET_ID.PACKET_ID_FETCH_FRIEND_DATA_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			// DATA_SIZE only sets the stream's starting capacity. ms.ToArray returns just the
			// bytes written, so the result's length follows the fields and not this constant.
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mUserID);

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

			mUserID = br.ReadUInt32();
		}
	}

	public class FetchFriendDataRepPacket : PacketBase
	{
		public const int	DATA_SIZE			= 376;

		public PacketResult	mServerResult		= new PacketResult();		// サーバーリザルト
		public BravoInfo	mBravoInfo			= new BravoInfo();			// Bravo情報
		public GamePoint	mGamePoint			= new GamePoint();			// ゲームポイント
		public uint			mFriendDataLen;									// フレンドデータ
		public FriendData[]	mFriendData			= new FriendData[1];		// フレンドデータ
		public uint			mRecvBravoDataLen;								// 受信Bravoデータ
		public BravoData[]	mRecvBravoData		= new BravoData[1];			// 受信Bravoデータ

		/// <summary>
		/// Nothing is passed to the base, unlike in the request, so the packet ID and size depend
		/// on PacketBase's parameterless constructor.
		/// </summary>
		public FetchFriendDataRepPacket()
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mServerResult.ToArray());
				bw.Write(mBravoInfo.ToArray());
				bw.Write(mGamePoint.ToArray());
				// Only the two counts are serialized. mFriendData and mRecvBravoData are neither
				// written here nor read in FromBR.
				bw.Write(mFriendDataLen);
				bw.Write(mRecvBravoDataLen);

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
			mBravoInfo.FromBR(br);
			mGamePoint.FromBR(br);
			mFriendDataLen = br.ReadUInt32();
			mRecvBravoDataLen = br.ReadUInt32();
		}
	}
}
