/*
 * Serializes the reply to an operation request, which holds only a server result after the
 * PacketBase part. FromBR reads it back in that same order.
 */
using System.IO;

namespace _NetTask
{
	public class OperationRepPacket : PacketBase
	{
		public const int	DATA_SIZE	= 32;

		public PacketResult	mServerResult	= new PacketResult();		// サーバーリザルト

		public OperationRepPacket() : base(PACKET_ID.PACKET_ID_OPERATION_REP, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				// DATA_SIZE 32 matches MultiLogRepPacket, which has the same single PacketResult
				// field.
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
