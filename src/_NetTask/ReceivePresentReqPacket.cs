/*
 * Asks to receive one present-box entry and parses the reply, which returns the result plus the
 * received item, object and horse records. The request's fields take 4 + 8 + 4 = 16 bytes, 12 more
 * than the single-uint requests, which matches DATA_SIZE 40 against their 28.
 */
using System.IO;

namespace _NetTask
{
	public class ReceivePresentReqPacket : PacketBase
	{
		public const int	DATA_SIZE	= 40;
		
		public uint			mUserID;				// ユーザーID
		public ulong		mBoxID;					// プレゼントボックスID
		public uint			mDeleteRequest;			// プレゼント受け取り拒否リクエスト
		
		public ReceivePresentReqPacket() : base(PACKET_ID.PACKET_ID_RECEIVE_PRESENT_REQ, DATA_SIZE)
		{
		}
		
		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);
				
				bw.Write(base.ToArray());
				bw.Write(mUserID);
				// BinaryWriter adds no alignment padding, so the 8-byte box ID follows the user ID
				// directly.
				bw.Write(mBoxID);
				// Sent as a full 4-byte uint and read back with ReadUInt32, so the value passes
				// through unchanged.
				bw.Write(mDeleteRequest);
				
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
			mBoxID = br.ReadUInt64();
			mDeleteRequest = br.ReadUInt32();
		}
	}
	
	public class ReceivePresentRepPacket : PacketBase
	{
		public const int	DATA_SIZE	= 295;
		
		public PacketResult	mServerResult	= new PacketResult();		// サーバーリザルト
		public ItemHorseData	mItemHorse	= new ItemHorseData();		// 馬アイテム
		public ObjectData	mObject			= new ObjectData();			// オブジェクト
		public HorseData	mHorseData		= new HorseData();			// 馬
		
		public ReceivePresentRepPacket() : base(PACKET_ID.PACKET_ID_RECEIVE_PRESENT_REP, DATA_SIZE)
		{
		}
		
		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);
				
				bw.Write(base.ToArray());
				bw.Write(mServerResult.ToArray());
				// The three records are written in this fixed order, and FromBR reads them in the
				// same order. Each record's own ToArray decides how many bytes it takes.
				bw.Write(mItemHorse.ToArray());
				bw.Write(mObject.ToArray());
				bw.Write(mHorseData.ToArray());
				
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
			mItemHorse.FromBR(br);
			mObject.FromBR(br);
			mHorseData.FromBR(br);
		}
	}
}
