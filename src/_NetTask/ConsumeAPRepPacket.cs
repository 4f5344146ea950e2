/*
 * Serializes and parses the PACKET_ID_CONSUME_AP_REP reply. ToArray writes the base header, then
 * the result, game point and owner grade blocks, and FromBR reads the same blocks back in the same
 * order.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class ConsumeAPRepPacket : PacketBase
	{
		public ConsumeAPRepPacket()
			: base( PACKET_ID.PACKET_ID_CONSUME_AP_REP, DATA_SIZE )
		{
		}

		public const int DATA_SIZE = 112;
		public PacketResult mServerResult = new PacketResult();
		public GamePoint mGamePoint = new GamePoint();
		public OwnerGradeInfo mOwnerGradeInfo = new OwnerGradeInfo();
		public override byte[] ToArray()
		{
			// DATA_SIZE only sets the stream's starting capacity, and ms.ToArray returns just the
			// bytes actually written.
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mServerResult.ToArray());
			bw.Write(mGamePoint.ToArray());
			bw.Write(mOwnerGradeInfo.ToArray());

			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using( System.IO.MemoryStream ms = new System.IO.MemoryStream( data ) )
			using( System.IO.BinaryReader br = new System.IO.BinaryReader( ms ) ){
				FromBR( br );
			}
		}

		public override void FromBR( System.IO.BinaryReader br )
		{
			base.FromBR( br );
			
			mServerResult.FromBR(br);
			mGamePoint.FromBR(br);
			mOwnerGradeInfo.FromBR(br);
		}
	}
}
