/*
 * Builds and parses the PACKET_ID_CONSUME_AP_REQ request: the user, horse and race data IDs, a
 * needed-object block and a retry flag follow the base header.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class ConsumeAPReqPacket : PacketBase
	{
		public ConsumeAPReqPacket()
			: base( PACKET_ID.PACKET_ID_CONSUME_AP_REQ, DATA_SIZE )
		{
		}

		public const int DATA_SIZE = 54;
		public uint mUserID;
		public ulong mHorseID;
		public ulong mRaceDataID;
		public int mIsRetry;
		public ObjectData mNeedObj = new ObjectData();
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mUserID);
			bw.Write(mHorseID);
			bw.Write(mRaceDataID);
			// On the wire mNeedObj comes before mIsRetry, unlike the field declaration order;
			// FromBR reads in this same order, so any change here must be mirrored there.
			bw.Write(mNeedObj.ToArray());
			bw.Write(mIsRetry);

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
			mRaceDataID = br.ReadUInt64();
			mNeedObj.FromBR(br);
			mIsRetry = br.ReadInt32();
		}
	}
}
