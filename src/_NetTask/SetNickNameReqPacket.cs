/*
 * Builds and parses the PACKET_ID_SET_NICK_NAME_REQ request: a user ID followed by mNickName, a
 * fixed two-element array of 16-bit values.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class SetNickNameReqPacket : PacketBase
	{
		public SetNickNameReqPacket()
			: base( PACKET_ID.PACKET_ID_SET_NICK_NAME_REQ, DATA_SIZE )
		{
		}

		public const int DATA_SIZE = 32;
		public uint mUserID;
		public ushort[] mNickName = new ushort[2];
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mUserID);
			// Both elements are always written, 2 × 2 = 4 bytes, even when unset. The loop uses
			// the constant 2, so only the first two entries of a longer array are sent, and a
			// shorter array throws.
			for( uint i = 0; i < 2; ++i ){
				bw.Write(mNickName[i]);
			}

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
			for( uint i = 0; i < 2; ++i ){
				mNickName[i] = br.ReadUInt16();
			}
		}
	}
}
