/*
 * Builds and parses the PACKET_ID_SET_HORSE_MASK_REQ request: the user ID, the horse ID and the
 * 2-byte mMenkoObjID after the base header.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class SetHorseMaskReqPacket : PacketBase
	{
		public SetHorseMaskReqPacket()
			: base( PACKET_ID.PACKET_ID_SET_HORSE_MASK_REQ, DATA_SIZE )
		{
		}

		public const int DATA_SIZE = 38;
		public uint mUserID;
		public ulong mHorseID;
		public ushort mMenkoObjID;
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mUserID);
			bw.Write(mHorseID);
			// mMenkoObjID is a ushort, so it takes 2 bytes and makes the payload 4 + 8 + 2 = 14
			// bytes; FromBR must read it with ReadUInt16.
			bw.Write(mMenkoObjID);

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
			mMenkoObjID = br.ReadUInt16();
		}
	}
}
