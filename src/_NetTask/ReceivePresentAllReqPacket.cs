/*
 * Builds and parses the PACKET_ID_RECEIVE_PRESENT_ALL_REQ request: a user ID followed by exactly
 * 30 box IDs.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class ReceivePresentAllReqPacket : PacketBase
	{
		public ReceivePresentAllReqPacket()
			: base( PACKET_ID.PACKET_ID_RECEIVE_PRESENT_ALL_REQ, DATA_SIZE )
		{
		}

		public const int DATA_SIZE = 268;
		public uint mUserID;
		public ulong[] mBoxID = new ulong[30];
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mUserID);
			// All 30 slots are always sent, 30 × 8 = 240 bytes, and slots never assigned stay 0,
			// the ulong default. With the 4-byte user ID the payload is 244 bytes, 24 under
			// DATA_SIZE.
			for( uint i = 0; i < 30; ++i ){
				bw.Write(mBoxID[i]);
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
			for( uint i = 0; i < 30; ++i ){
				mBoxID[i] = br.ReadUInt64();
			}
		}
	}
}
