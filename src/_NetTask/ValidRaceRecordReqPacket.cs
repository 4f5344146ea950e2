/*
 * Builds and parses the PACKET_ID_VALID_RACE_RECORD_REQ request: the user ID, horse ID, race ID
 * and 32-bit mValid value after the base header.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class ValidRaceRecordReqPacket : PacketBase
	{
		public ValidRaceRecordReqPacket()
			: base( PACKET_ID.PACKET_ID_VALID_RACE_RECORD_REQ, DATA_SIZE )
		{
		}

		public const int DATA_SIZE = 42;
		public uint mUserID;
		public ulong mHorseID;
		public ushort mRaceID;
		public uint mValid;
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mUserID);
			bw.Write(mHorseID);
			// mRaceID is 2 bytes and mValid is 4, so the payload is 4 + 8 + 2 + 4 = 18 bytes; the
			// ReadUInt16 in FromBR must match this to keep mValid aligned.
			bw.Write(mRaceID);
			bw.Write(mValid);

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
			
			mUserID = br.ReadUInt32();
			mHorseID = br.ReadUInt64();
			mRaceID = br.ReadUInt16();
			mValid = br.ReadUInt32();
		}
	}
}
