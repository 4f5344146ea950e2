/*
 * Converts the present-box fetch request and its reply to and from byte arrays, writing the
 * PacketBase part first and then each field in declaration order. FromBR must match ToArray field
 * by field, because BinaryReader has no markers to resync on.
 */
using System.IO;

namespace _NetTask
{
	public class FetchPresentBoxReqPacket : PacketBase
	{
		public const int	DATA_SIZE	= 32;
		
		public uint			mUserID;				// ユーザーID
		public int			mPageNum;				// ページ
		
		public FetchPresentBoxReqPacket() : base(PACKET_ID.PACKET_ID_FETCH_PRESENT_BOX_REQ, DATA_SIZE)
		{
		}
		
		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);
				
				bw.Write(base.ToArray());
				bw.Write(mUserID);
				// Written as a signed 4-byte int and read back with ReadInt32, so a negative page
				// value survives the round trip unchanged.
				bw.Write(mPageNum);
				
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
			mPageNum = br.ReadInt32();
		}
	}
	
	public class FetchPresentBoxRepPacket : PacketBase
	{
		public const int	DATA_SIZE						= 619;
		
		public PacketResult	mServerResult				= new PacketResult();				// サーバーリザルト
		public int			mPageNum;														// ページ
		public uint			mPresentBoxNum;													// 受信ボックス数
		public uint			mPresentBoxLen;													// プレゼントボックス
		public PresentBox[]	mPresentBox					= new PresentBox[1];				// プレゼントボックス
		
		/// <summary>
		/// Passes nothing to the base, unlike the request, so the packet ID and size are whatever
		/// PacketBase's parameterless constructor sets.
		/// </summary>
		public FetchPresentBoxRepPacket()
		{
		}
		
		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);
				
				bw.Write(base.ToArray());
				bw.Write(mServerResult.ToArray());
				bw.Write(mPageNum);
				bw.Write(mPresentBoxNum);
				// mPresentBox is not serialized. Only the page, the box count and the length go
				// out, 12 bytes after the result.
				bw.Write(mPresentBoxLen);
				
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
			mPageNum = br.ReadInt32();
			mPresentBoxNum = br.ReadUInt32();
			mPresentBoxLen = br.ReadUInt32();
		}
	}
}
