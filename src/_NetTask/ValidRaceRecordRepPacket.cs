/*
 * Serializes and parses the PACKET_ID_VALID_RACE_RECORD_REP reply, whose payload after the base
 * header is the result block alone.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class ValidRaceRecordRepPacket : PacketBase
	{
		public ValidRaceRecordRepPacket()
			: base( PACKET_ID.PACKET_ID_VALID_RACE_RECORD_REP, DATA_SIZE )
		{
		}

		public const int DATA_SIZE = 32;
		public PacketResult mServerResult = new PacketResult();
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			// The header bytes from base.ToArray go first, and the result block follows directly
			// with no separator or length prefix.
			bw.Write( base.ToArray() );

			bw.Write(mServerResult.ToArray());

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
		}
	}
}
