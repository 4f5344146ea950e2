/*
 * Encodes a memo update for one horse and the server's reply. The request carries the memo text in
 * a field sized by mMemoLen, followed by a one-byte flag. The reply carries only a PacketResult.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	public class HorseMemoReqPacket : PacketBase
	{
		public const int DATA_SIZE = 4 + 8 + 480 + 1 + 24; // 517
		
		public uint		mUserID;	// u32
		public ulong	mHorseID;	// u64
		public const int mMemoLen = 480;
		public string	mMemo = string.Empty; // ゴーストのﾒﾓ. u8[]	

		public byte		mGrowLock;	// u8. 成長の上限を外す[true:上限を外す][false:ノーマルモード]

		public HorseMemoReqPacket()
		: base((uint)PACKET_ID.PACKET_ID_HORSE_MEMO_REQ, DATA_SIZE)
		{

		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mUserID);
			bw.Write(mHorseID);
			// Conv.StringToByte and Conv.GetString both receive mMemoLen, which keeps the field
			// width equal on both sides; changing it shifts every later offset, including
			// mGrowLock.
			bw.Write(Conv.StringToByte(mMemo, mMemoLen));
			bw.Write(mGrowLock);

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID		= br.ReadUInt32();
			mHorseID	= br.ReadUInt64();
			mMemo		= Conv.GetString(br, mMemoLen);
			// The flag is read as a raw byte, so any value from 0 to 255 is kept as it arrives.
			mGrowLock	= br.ReadByte();
		}
	}

	public class HorseMemoRepPacket : PacketBase
	{
		public const int DATA_SIZE = 32;
		
		public PacketResult			mServerResult;		// PacketResult
		
		public HorseMemoRepPacket()
		: base((uint)PACKET_ID.PACKET_ID_HORSE_MEMO_REP, DATA_SIZE)
		{
			mServerResult = new PacketResult();
		}

		public override byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream(DATA_SIZE);
			BinaryWriter	bw = new BinaryWriter(ms);

			bw.Write(base.ToArray());
			// The reply has no payload beyond the PacketResult, which FromBR reads directly after
			// the base part.
			bw.Write(mServerResult.ToArray());

			return ms.ToArray();
		}

		public override void	FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void	FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
		}
	}
}
