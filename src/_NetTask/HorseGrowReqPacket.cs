/*
 * Builds and parses the PACKET_ID_HORSE_GROW_REQ request: user and horse IDs, 40 object records,
 * 150 item horse records, and two 32-bit values, mFinishNow and mIsFirstTime, after the base
 * header. All 40 and all 150 entries are always written and read, whether or not a caller fills
 * them.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class HorseGrowReqPacket : PacketBase
	{
		public HorseGrowReqPacket()
			: base( PACKET_ID.PACKET_ID_HORSE_GROW_REQ, DATA_SIZE )
		{
			// Pre-filling the arrays keeps ToArray from hitting null elements; if an array is
			// swapped for a shorter one, the loops throw IndexOutOfRangeException.
			for( uint i = 0; i < 40; ++i ){
				mPayObject[i] = new ObjectData();
			}
			for( uint i = 0; i < 150; ++i ){
				mItemHorse[i] = new ItemHorseData();
			}
		}

		public const int DATA_SIZE = 2084;
		public uint mUserID;
		public ulong mHorseID;
		public ObjectData[] mPayObject = new ObjectData[40];
		public ItemHorseData[] mItemHorse = new ItemHorseData[150];
		public uint mFinishNow;
		public uint mIsFirstTime;
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mUserID);
			bw.Write(mHorseID);
			for( uint i = 0; i < 40; ++i ){
				bw.Write(mPayObject[i].ToArray());
			}
			for( uint i = 0; i < 150; ++i ){
				bw.Write(mItemHorse[i].ToArray());
			}
			// Both trailing values follow the 190 records, so FromBR reads them only after all the
			// records are consumed.
			bw.Write(mFinishNow);
			bw.Write(mIsFirstTime);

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
			for( uint i = 0; i < 40; ++i ){
				mPayObject[i].FromBR(br);
			}
			for( uint i = 0; i < 150; ++i ){
				mItemHorse[i].FromBR(br);
			}
			mFinishNow = br.ReadUInt32();
			mIsFirstTime = br.ReadUInt32();
		}
	}
}
