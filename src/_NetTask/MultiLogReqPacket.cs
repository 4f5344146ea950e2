/*
 * Packs ten play logs into one request and reads a bare server result as the reply. The request
 * constructor fills every log slot, so ToArray and FromBR can call into each entry without a null
 * check.
 */
using System.IO;

namespace _NetTask
{
	public class MultiLogReqPacket : PacketBase
	{
		public const int	DATA_SIZE	= 4464;

		/// <summary>
		/// The count 10 is repeated in the constructor and in both loops. Changing the array size
		/// means changing all three.
		/// </summary>
		public PlayLog[]	mLogs	= new PlayLog[10];
		
		public MultiLogReqPacket() : base(PACKET_ID.PACKET_ID_MULTI_LOG_REQ, DATA_SIZE)
		{
			for(int i = 0;i < 10;i++){
				mLogs[i] = new PlayLog();
			}
		}
		
		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);
				
				bw.Write(base.ToArray());
				// Every slot is written, used or not, so the request always carries ten logs. A
				// slot set to null from outside makes this throw NullReferenceException.
				for(int i = 0;i < 10;i++){
					bw.Write(mLogs[i].ToArray());
				}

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
			// Reads into the existing PlayLog objects in place rather than allocating new ones.
			for(int i = 0;i < 10;i++){
				mLogs[i].FromBR(br);
			}
		}
	}
	
	public class MultiLogRepPacket : PacketBase
	{
		public const int	DATA_SIZE	= 32;
		
		public PacketResult	mServerResult	= new PacketResult();		// サーバーリザルト
		
		public MultiLogRepPacket() : base(PACKET_ID.PACKET_ID_MULTI_LOG_REP, DATA_SIZE)
		{
		}
		
		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);
				
				bw.Write(base.ToArray());
				bw.Write(mServerResult.ToArray());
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
		}
	}
}
